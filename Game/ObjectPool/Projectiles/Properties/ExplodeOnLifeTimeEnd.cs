/*
 * When the lifetime ends, damages every level object within Radius; passing no hit object means
 * none is excluded.
 */
namespace ObjectPool.Projectiles.Properties
{
	public class ExplodeOnLifeTimeEnd : ExplosiveBase
	{
		protected override void SetPropertyInfo()
		{
			InfoString = "Explodes on lifetime end.\n Explosive Damage: " + ExplosionDamage + "\n Explosion Radius: " + Radius;
		}

		protected override void LifeTimeEndedEventHandler(LifetimeEndedEventArgs e)
		{
			DoExplosiveDamage();
		}
	}
}
