/*
 * Spawns the Effect prefab at the projectile's position and rotation when its lifetime runs out.
 */
using UnityEngine;

namespace ObjectPool.Projectiles.Properties
{
	public class EffectOnLifeTimeEnd : ProjectilePropertyBase
	{
		public Transform Effect;

		protected override void LifeTimeEndedEventHandler(LifetimeEndedEventArgs e)
		{
			Instantiate(Effect, transform.position, transform.rotation);
		}
	}
}
