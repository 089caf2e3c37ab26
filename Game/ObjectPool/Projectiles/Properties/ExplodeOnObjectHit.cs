/*
 * On impact, damages level objects within Radius, leaving out the struck object when it carries an
 * AbstractLevelObject component.
 */
namespace ObjectPool.Projectiles.Properties
{
	public class ExplodeOnObjectHit : ExplosiveBase
	{
		protected override void SetPropertyInfo()
		{
			InfoString = "Explodes on impact.\n Explosive Damage: " + ExplosionDamage + "\n Explosion Radius: " + Radius;
		}

		protected override void ObjectHitEventHandler(ObjectHitEventArgs e)
		{
			DoExplosiveDamage(e.CollisionReference.gameObject.GetComponent<AbstractLevelObject>());
		}
	}
}
