/*
 * On impact, deals the fixed Damage value to the struck object through ApplyDamage, passed as the
 * "amount" entry of a hashtable.
 */
using System.Collections;

namespace ObjectPool.Projectiles.Properties
{
	public class DirectDamage : ProjectilePropertyBase
	{
		public int Damage;

		protected override void SetPropertyInfo()
		{
			InfoString = "DirectDamage: " + Damage;
		}

		protected override void ObjectHitEventHandler(ObjectHitEventArgs e)
		{

			AbstractLevelObject levelObject = e.CollisionReference.gameObject.GetComponent<AbstractLevelObject>();
			// Objects without an AbstractLevelObject component take no damage.
			if (levelObject != null)
			{
				DoDamage(levelObject);
			}
		}

		protected virtual void DoDamage(AbstractLevelObject objectHit)
		{
			var ht_damage = new Hashtable();
			ht_damage["amount"] = Damage;
			objectHit.ApplyDamage(ht_damage);
		}
	}
}
