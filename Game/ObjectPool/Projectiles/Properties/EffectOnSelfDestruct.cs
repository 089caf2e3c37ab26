/*
 * Spawns the Effect prefab at the projectile's position and rotation when the projectile
 * self-destructs.
 */
using UnityEngine;

namespace ObjectPool.Projectiles.Properties
{
	public class EffectOnSelfDestruct : ProjectilePropertyBase
	{
		public Transform Effect;

		protected override void SelfDestructEventHandler(SelfDestructEventArgs e)
		{
			Instantiate(Effect, transform.position, transform.rotation);
		}
	}
}
