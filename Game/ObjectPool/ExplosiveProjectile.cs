using UnityEngine;
using System.Collections;

namespace ObjectPool {
	/// <summary>
	/// Stellt die Art von Geschossen dar, die bei Einschlag Explosionen auslösen.
	/// </summary>
	[System.Obsolete("Use projectiles with properties.")]
	public class ExplosiveProjectile : Projectile {
		/// <summary>
		/// Gibt an, wie stark die Geschosse an Objekten im Umfeld schaden.
		/// </summary>
		public int ExplosionDamage = 1;
		/// <summary>
		/// Gibt den Radius um den Ursprung der Detonation an, innerhalb dessen
		/// andere Objekte Schaden nehmen.
		/// </summary>
		public float Radius = 1.0f;
		public string DamageSource = "";
		
		/// <summary>
		/// Richtet Schaden am getroffenen Objekt und an allen Objekten im Umkreis an.
		/// </summary>
		/// <param name="objectHit">Das direkt getroffene Objekt.</param>
		protected override void DoDamage (LevelObject objectHit) {
			//zuerst macht das Geschoss den gleichen Schaden, wie die einfache Version
			base.DoDamage(objectHit);
			
			//danach gibts aber noch den Schaden im Umfeld:
			Vector3 _pos = transform.position;
			// Centred on the projectile, not on the object hit.
			Collider[] _cols = Physics.OverlapSphere(_pos, Radius);
			// One table is shared by every object in the radius, so ApplyDamage must not change
			// it.
			Hashtable damageHash = new Hashtable();
			damageHash.Add("amount", ExplosionDamage);
			damageHash.Add("source", DamageSource);
			LevelObject lo;
			foreach (Collider c in _cols) {
				// Skips the directly hit object, which already took Damage; each other collider
				// with a LevelObject is damaged once per collider it owns.
				if (!c || c.gameObject == objectHit.gameObject) {
					continue;
				}
				//das getroffene Objekt hat ja schon genug abbekommen
				lo = c.GetComponent<LevelObject>();
				if (lo) {
					lo.ApplyDamage(damageHash);
				}
			}
		}
	}
}
