/*
 * Applies area damage by collecting every collider overlapping a sphere of Radius around the
 * projectile and sending each one carrying an AbstractLevelObject a hashtable with the damage
 * amount and DamageSource.
 */
using System.Collections;
using UnityEngine;

namespace ObjectPool.Projectiles.Properties
{
	public class ExplosiveBase : ProjectilePropertyBase
	{
		public int ExplosionDamage = 1;
		public float Radius = 1;
		public string DamageSource = "";

		protected void DoExplosiveDamage()
		{
			DoExplosiveDamage(null);
		}

		protected void DoExplosiveDamage(AbstractLevelObject objectHit)
		{
			var explosionPosition = transform.position;
			var colliders = Physics.OverlapSphere(explosionPosition, Radius);

			var ht_explosion_damage = new Hashtable { { "amount", ExplosionDamage }, { "source", DamageSource } };

			foreach (var hit in colliders)
			{
				// Skipping only happens when a struck object is given; colliders on it are passed
				// over so the blast adds no damage to it.
				if (objectHit != null)
				{
					if (!hit || hit.gameObject == objectHit.gameObject)
					{
						continue;
					}
				}
				var levelObject = hit.GetComponent<AbstractLevelObject>();
				if (levelObject)
				{
					levelObject.ApplyDamage(ht_explosion_damage);
				}
			}
		}
	}
}
