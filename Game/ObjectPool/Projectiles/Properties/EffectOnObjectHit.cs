/*
 * Spawns the Effect prefab at the projectile's position and rotation when it collides with
 * something.
 */
using UnityEngine;

namespace ObjectPool.Projectiles.Properties
{
	public class EffectOnObjectHit : ProjectilePropertyBase
	{
		public Transform Effect;

		protected override void ObjectHitEventHandler(ObjectHitEventArgs e)
		{
			Instantiate(Effect, transform.position, transform.rotation);
		}
	}
}
