/*
 * Releases the sub-ammunition burst from the projectile's position when it collides with another
 * object.
 */
namespace ObjectPool.Projectiles.Properties
{
	public class ReleaseSubAmmoOnObjectHit : ContainsSubAmmunitionBase
	{
		protected override void SetPropertyInfo()
		{
			InfoString = "Releases Subammo on impact.";
		}

		protected override void ObjectHitEventHandler(ObjectHitEventArgs e)
		{
			ReleaseSubAmmunition();
		}
	}
}
