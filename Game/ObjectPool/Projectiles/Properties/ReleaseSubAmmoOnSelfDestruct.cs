/*
 * Releases the sub-ammunition burst only when the projectile self-destructs early, not on timeout
 * or on impact.
 */
namespace ObjectPool.Projectiles.Properties
{
	public class ReleaseSubAmmoOnSelfDestruct : ContainsSubAmmunitionBase
	{
		protected override void SetPropertyInfo()
		{
			InfoString = "Releases Subammo on self destruction of projectile.";
		}

		protected override void SelfDestructEventHandler(SelfDestructEventArgs e)
		{
			ReleaseSubAmmunition();
		}
	}
}
