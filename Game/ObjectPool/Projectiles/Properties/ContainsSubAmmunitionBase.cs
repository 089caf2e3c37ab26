/*
 * Spawns a burst of sub-projectiles from the projectile it is attached to, each inheriting its
 * current velocity; subclasses choose which projectile event triggers the release.
 */
using UnityEngine;

namespace ObjectPool.Projectiles.Properties
{
	public class ContainsSubAmmunitionBase : ProjectilePropertyBase
	{
		public ProjectileBase SubAmmo;
		public Vector3 WeaponSpread;
		public int NumberOfProjectiles;

		private void FireProjectile()
		{
			if (WeaponSpread.magnitude > 0)
			{
				Vector3 directionVector = Tools.Vector3Random.GetRandomizedVector3(WeaponSpread);

				directionVector.z = 1;
				// The integer overload of Random.Range excludes its upper bound, so each factor is
				// -1, 0 or 1, mirroring, dropping or keeping that axis offset.
				directionVector.x = directionVector.x * Random.Range(-1, 2);
				directionVector.y = directionVector.y * Random.Range(-1, 2);
				directionVector = transform.TransformDirection(directionVector);
				Quaternion rotation = Quaternion.LookRotation(directionVector, Vector3.up);

				BaseClass.SpawnObject(SubAmmo, transform.position, rotation, rigidbody.velocity);
			}
			else
			{
				BaseClass.SpawnObject(SubAmmo, transform.position, transform.rotation, rigidbody.velocity);
			}

		}

		protected void ReleaseSubAmmunition()
		{
			// A count of zero or less spawns nothing.
			for (int i = 0; i < NumberOfProjectiles; i++)
			{
				FireProjectile();
			}
		}
	}
}
