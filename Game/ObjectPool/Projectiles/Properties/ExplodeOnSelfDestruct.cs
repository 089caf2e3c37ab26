/*
 * When the projectile self-destructs, damages every level object within Radius, with no object
 * excluded from the blast.
 */
namespace ObjectPool.Projectiles.Properties
{
	public class ExplodeOnSelfDestruct : ExplosiveBase
	{
		protected override void SetPropertyInfo()
		{
			InfoString = "Explodes on self destruction.\n Explosive Damage: " + ExplosionDamage + "\n Explosion Radius: " + Radius;
		}

		protected override void SelfDestructEventHandler(SelfDestructEventArgs e)
		{
			DoExplosiveDamage();
		}
	}
}
