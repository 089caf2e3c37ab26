/*
 * A Projectile marked obsolete in favour of property components; each call to DestroyProjectile
 * first spawns NumberOfProjectiles copies of SubAmmo, spread around the forward axis by
 * WeaponSpread, and then runs the base destruction.
 */
using UnityEngine;
using ObjectPool.Projectiles;

namespace ObjectPool
{
	[System.Obsolete("Use projectiles with properties.")]
	public class SubAmmoProjectile : Projectile
	{
		public Projectile SubAmmo;
		public Vector3 WeaponSpread; //Areas where this weapon might fire in.
		public int NumberOfProjectiles;

		protected override void DestroyProjectile()
		{
			// The burst is spawned before the base call, while this object and its transform are
			// still in place.
			FireMultipleProjectiles();

			base.DestroyProjectile();
		}

		protected void FireProjectile()
		{
			if (WeaponSpread.magnitude > 0)
			{
				Vector3 directionVector = Tools.Vector3Random.GetRandomizedVector3(WeaponSpread);

				directionVector.z = 1;
				directionVector.x = directionVector.x * Random.Range(-1, 2);
				directionVector.y = directionVector.y * Random.Range(-1, 2);
				directionVector = transform.TransformDirection(directionVector);
				Quaternion rotation = Quaternion.LookRotation(directionVector, Vector3.up);

				// No velocity argument is passed here, unlike the property-based version, which
				// hands on the rigidbody velocity.
				SpawnObject(SubAmmo, transform.position, rotation);
			}
			else
			{
				SpawnObject(SubAmmo, transform.position, transform.rotation);
			}

		}

		protected void FireMultipleProjectiles()
		{
			for (int i = 0; i < NumberOfProjectiles; i++)
			{
				FireProjectile();
			}
		}
	}
}
