using UnityEngine;
using System.Collections;
namespace ObjectPool {
	/// <summary>
	/// Eine Basisklasse für die in diesem Spiel benötigten Geschosse.
	/// </summary>
	[System.Obsolete("Use projectiles with properties.")]
	public class Projectile : LevelObject {
		/// <summary>
		/// Damit lässt sich steuern, ob die Effekte gerade laufen dürfen.
		/// </summary>
		private bool _alive = true;
		/// <summary>
		/// Ein Objekt, dass beim Einschlag an dem Ort erscheint.
		/// </summary>
		public Transform OnCollisionEffect;
		/// <summary>
		/// Emitters may be null or destroyed entries; every loop below tests each one before use.
		/// </summary>
		public ParticleEmitter[] EffectParticles;
		/// <summary>
		/// Gibt die Anfangsgeschwindigkeit des Geschosses in lokalen Koordinaten an.
		/// </summary>
		public Vector3 InitialVelocity = Vector3.forward;
		public int Damage = 1;
		/// <summary>
		/// Gibt die Lebenszeit des Geschosses an in Sekunden.
		/// </summary>
		public float LifeTime = 1.0f;
		/// <summary>
		/// Gibt an, wie viel LifeTime maximal zusätzlich an Lebenszeit dazu addiert wird.
		/// </summary>
		public float LifeTimeRandomAmount = 0.0f;
		/// <summary>
		/// Diese Funktion initialisiert das Geschoss.
		/// </summary>
		/// <remarks>
		/// Folgende Aktionen werden durchgeführt:
		///  - Es wird die Geschwindigkeit angepasst.
		///  - Die Destruction Coroutine startet, die das Geschoss nach einiger Zeit löscht.
		///  - Der Interne EventDelegate der LevelObject wird angemeldet, um den Effekt 
		///    abzuschalten, wenn der Level überschritten wird.
		/// </remarks>
		void Start() {
			base.Start();
			
			// Only added when missing, so a prefab's own rigidbody settings are kept; gravity is
			// switched off just for the added one.
			if (!base.rigidbody) {
				gameObject.AddComponent<Rigidbody>();
				rigidbody.useGravity = false;
			}
			// Adds to any existing velocity instead of replacing it, with InitialVelocity turned
			// from local into world direction.
			rigidbody.velocity += transform.TransformDirection(InitialVelocity);
			
			//einen neuen EventDelegate anmelden
			base.LevelBorderPassingImminent += new LevelObject.LevelBorderPassingImminentEventHandler(LevelBorderPassingImminentEventHandler);
			base.LevelBorderPassed += new LevelObject.LevelBorderPassedEventHandler(LevelBorderPassedEventHandler);
			
			// Started last, so the hooks and velocity are in place before the lifetime countdown
			// begins.
			StartCoroutine(LifeTimeEnded());
		} //Start
		
		/// <summary>
		/// Stoppt  die Projektileffekte kurzfristig, wenn man das dahintersteckende 
		/// Levelobjekt über den Rand schießt.
		/// </summary>
		protected void LevelBorderPassingImminentEventHandler() {
			// Unlike ResumeEmitting, this loop has no null check on the array itself and expects
			// EffectParticles to be assigned.
			foreach (ParticleEmitter e in EffectParticles) {
				if (e) {
					e.emit = false;
				}
			}
		}
		
		protected virtual void LevelBorderPassedEventHandler() {
			if (_alive) {
				StartCoroutine(ResumeEmitting());
			}
		}
		
		IEnumerator ResumeEmitting() {
			// Waits one frame so a destruction in the same frame can clear _alive before emitting
			// resumes.
			yield return 0;
			if (_alive) { //if to be sure, that object wasn't destroyed in the meantime
				if (EffectParticles != null) {
					foreach (ParticleEmitter e in EffectParticles) {
						if (e) {
							e.emit = true;
						}
					}
				}
			}
		}
		
		protected override int CalculateDamage(Hashtable ht_damage) {
			return 0;
		} //CalculateDamage
		
		/// <summary>
		/// Die Destruction Coroutine, die auf die LifeTime wartet und danach DestroyProjectile aufruft
		/// </summary>
		IEnumerator LifeTimeEnded() {
			// Lifetime is LifeTime plus a random extra in [0, LifeTimeRandomAmount]; e.g. 1.0 and
			// 0.5 give between 1.0 and 1.5 seconds.
			yield return new WaitForSeconds(LifeTime + Random.Range(0.0f, LifeTimeRandomAmount));
			DestroyProjectile();
		} //LifeTimeEnded
		
		/// <summary>
		/// Wenn das Geschoss mit einem anderen Object kollidiert, dann wird es zerstört.
		/// </summary>
		/// <param name="other">>CollisionInfo über die Kollision</param>
		protected override void OnCollisionEnter(Collision other) {
			// A second collision in the same frame must not deal damage again once the projectile
			// is spent.
			if (!_alive) {
				return;
			}
			
			LevelObject levelObject;
			
			if (levelObject = other.gameObject.GetComponent<LevelObject>()) {
				DoDamage(levelObject);
			}
			
			DestroyProjectile();
		} //OnCollisionEnter
		
		/// <summary>
		/// Fügt dem getroffenen Objekt Schaden zu.
		/// </summary>
		/// <param name="objectHit">Das zu beschädigende Objekt</param>
		protected virtual void DoDamage(LevelObject objectHit) {
			Hashtable damageHash = new Hashtable();
			damageHash["amount"] = Damage;
			objectHit.ApplyDamage(damageHash);
		}
		/// <summary>
		/// Zerstört das Objekt und spielt den Kollisionseffekt.
		/// </summary>
		protected virtual void DestroyProjectile() {
			// Collision and lifetime can both call this; the flag makes the second call do
			// nothing.
			if (!_alive) {
				//damit das Projektil nicht mehrmals zerstört wird, sollte alles stoppen, 
				//wenn es bereits zerstört wurde. Es kam vor, dass die Projektile mehrfach 
				//zerstört wurden, wenn diese Funktion vor den Coroutinen gestartet wurde.
				return;
			}
			_alive = false;
			// Stops the lifetime and resume coroutines so neither acts on an object already being
			// destroyed.
			StopAllCoroutines();
			Instantiate(OnCollisionEffect, transform.position, transform.rotation);
			ParticleAnimator pa;
			foreach (ParticleEmitter e in EffectParticles) {
				if (!e) {
					continue;
				}
				e.emit = false;
				//Partikel-Animator holen, die Partikel selbst sollen nämlich zu ende spielen
				pa = e.gameObject.GetComponent<ParticleAnimator>();
				if (pa) {
					if (pa.autodestruct) {
						//Damit diese Partikel noch weiterlaufen, lösen wir sie vom Projektil ab
						if (e.transform.parent == this.transform) {
							// Detached emitters outlive the projectile and rely on autodestruct to
							// remove themselves.
							e.transform.parent = null;
						}
					}
				}
			}
			// Runs last, after the effect is spawned and the lingering particles are detached.
			DestroyThisObject();
		}//DestroyProjectile
	}
}
