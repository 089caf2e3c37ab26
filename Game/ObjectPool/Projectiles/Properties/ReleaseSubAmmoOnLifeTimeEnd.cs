/*
 * Releases the sub-ammunition burst when the projectile's lifetime runs out, and reports a fixed
 * info text.
 */
namespace ObjectPool.Projectiles.Properties
{
	public class ReleaseSubAmmoOnLifeTimeEnd : ContainsSubAmmunitionBase
	{
		protected override void SetPropertyInfo()
		{
			InfoString = "Releases Subammo on lifetime end.";
		}

		protected override void LifeTimeEndedEventHandler(LifetimeEndedEventArgs e)
		{
			ReleaseSubAmmunition();
		}
	}
}
