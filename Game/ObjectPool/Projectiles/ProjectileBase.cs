using System.Collections;
using UnityEngine;
using System.Linq;

namespace ObjectPool.Projectiles
{
	// Requires a Rigidbody because Start adds InitialVelocity to rigidbody.velocity, and property
	// components read that body's velocity when spawning sub-ammo.
	[RequireComponent(typeof(Rigidbody))]
	#region Projectile
	public class ProjectileBase : LevelObject
	{
		public ParticleEmitter[] EffectParticles;
		public delegate void Initialize(InitializeEventArgs e);

		/// <summary>
		/// Occurs when the projectile has been initialized.
		/// </summary>
		public event Initialize Initialization;

		public delegate void LifeTimeEndedEventHandler(LifetimeEndedEventArgs e);

		/// <summary>
		/// Occurs when the projectile's lifetime has ended and it is going to destroy itself.
		/// </summary>
		public event LifeTimeEndedEventHandler LifeTimeEnded;

		public delegate void ObjectHitEventHandler(ObjectHitEventArgs e);

		/// <summary>
		/// Occurs when the projectile has hit another object.
		/// </summary>
		public event ObjectHitEventHandler ObjectHit;

		public delegate void SelfDestructEventHandler(SelfDestructEventArgs e);

		/// <summary>
		/// Occurs when the Projectile destroys itself prematurely.
		/// </summary>
		public event SelfDestructEventHandler SelfDestructed;

		private string _infoString = "";
		private bool _alive = true;
		public Vector3 InitialVelocity = Vector3.forward;
		public float LifeTime = 1;
		public float LifeTimeRandomAmount = 0;

		#region Properties
		/// <summary>
		/// Built lazily on first read and then cached. If every property returns empty text the
		/// result is just two newlines, so it is never rebuilt.
		/// </summary>
		public string Info
		{
			get
			{
				if (_infoString == "")
				{
					GetInfoAboutProjectile();
				}
				return _infoString;
			}
		}
		#endregion

		#region Public methods
		public void SelfDestruct()
		{
			if (SelfDestructed != null)
			{
				SelfDestructed(new SelfDestructEventArgs());
			}
			DestroyProjectile();
		}
		#endregion


		protected override void Start()
		{
			base.Start();
			rigidbody.velocity += transform.TransformDirection(InitialVelocity);

			LevelBorderPassingImminent += LevelBorderPassingImminentEvenHandler;
			LevelBorderPassed += LevelBorderPassedEventHandler;
			StartCoroutine(LifeTimeEndedCoroutine());

			if (Initialization != null)
			{
				Initialization(new InitializeEventArgs(rigidbody.velocity));
			}
		}

		protected virtual void DestroyProjectile()
		{
			// Hit, lifetime end and self-destruct can all reach this method; the flag makes sure
			// cleanup and DestroyThisObject run at most once.
			if (!_alive) return;
			_alive = false;
			// Stops the lifetime timer and any pending ResumeEmitting, so neither can act on a
			// projectile that is already being destroyed.
			StopAllCoroutines();
			foreach (var effect in EffectParticles)
			{
				if (!effect) continue;
				effect.emit = false;
				var animator = effect.gameObject.GetComponent<ParticleAnimator>();
				if (animator)
				{
					if (animator.autodestruct)
					{
						// An emitter whose animator autodestructs is detached so its remaining
						// particles can fade out on their own instead of vanishing with the
						// projectile.
						if (effect.transform.parent == transform)
						{
							effect.transform.parent = null;
						}
					}
				}
			}
			DestroyThisObject();
		}

		protected virtual void LevelBorderPassingImminentEvenHandler()
		{
			// Emission stops before the border is crossed so the jump does not leave a particle
			// trail across the level.
			foreach (ParticleEmitter effect in EffectParticles)
			{
				if (effect)
				{
					effect.emit = false;
				}
			}
		}

		protected virtual void LevelBorderPassedEventHandler()
		{
			if (_alive)
			{
				StartCoroutine(ResumeEmitting());
			}
		}

		private IEnumerator ResumeEmitting()
		{
			// Waits one frame so emission resumes only after the position change has taken effect.
			yield return 0;
			if (_alive)
			{
				// Unlike the other loops over EffectParticles, this one tolerates a null array.
				if (EffectParticles != null)
				{
					foreach (ParticleEmitter effect in EffectParticles)
					{
						if (effect)
						{
							effect.emit = true;
						}
					}
				}
			}
		}

		protected override int CalculateDamage(Hashtable ht_damage)
		{
			return 0;
		}

		// Projectiles are generally destroyed after a certain amount of time or they get destroyed when they hit an object.
		// When deciding to destroy a projectile because its lifetime is at an end, we want to make sure they go through a cleanup
		// process so they look good when they vanish. So a coroutine waits until the lifetime is at an
		// end and then destroys the projectile.

		private IEnumerator LifeTimeEndedCoroutine()
		{
			// Random.Range with floats includes both ends, so with LifeTime 1 and
			// LifeTimeRandomAmount 0.5 the wait falls between 1 and 1.5 seconds.
			yield return new WaitForSeconds(LifeTime + Random.Range(0, LifeTimeRandomAmount));
			if (LifeTimeEnded != null)
			{
				LifeTimeEnded(new LifetimeEndedEventArgs());
			}
			DestroyProjectile();
		}

		protected override void OnCollisionEnter(Collision other)
		{
			// Ignores collisions that arrive after destruction has begun, so ObjectHit fires at
			// most once.
			if (!_alive) return;
			if (ObjectHit != null)
			{
				// Subscribers run before DestroyProjectile, so handlers still see the projectile's
				// transform and velocity.
				ObjectHit(new ObjectHitEventArgs(other));
			}
			DestroyProjectile();
		}

		private void GetInfoAboutProjectile()
		{
			var tempString = "\n\n";
			var properties = gameObject.GetComponents<Properties.ProjectilePropertyBase>();
			// Sorting by type name makes the text the same every time, whatever order the
			// components sit in.
			properties = properties.OrderBy(item => item.GetType().ToString()).ToArray();

			foreach (var item in properties)
			{
				if (item.Info != "")
				{
					tempString = tempString + item.Info + "\n\n";
				}
			}
			_infoString = tempString;
		}
	}
	#endregion

	#region EventArgs
	public class InitializeEventArgs
	{
		public Vector3 Velocity { get; private set; }

		public InitializeEventArgs(Vector3 velocity)
		{
			Velocity = velocity;
		}
	}

	public class ObjectHitEventArgs
	{
		public Collision CollisionReference { get; private set; }

		public ObjectHitEventArgs(Collision collisionReference)
		{
			CollisionReference = collisionReference;
		}
	}

	public class LifetimeEndedEventArgs
	{

	}
	public class SelfDestructEventArgs
	{

	}
	#endregion
}
