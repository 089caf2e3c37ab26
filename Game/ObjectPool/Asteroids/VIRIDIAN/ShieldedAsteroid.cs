using System.Collections;
using System.Linq;
using UnityEngine;
using ObjectPool;
using ObjectPool.Base;

namespace ObjectPool.Asteroids.VIRIDIAN
{
	/// <summary>
	/// Simple asteroid type with a shield. The shield can be activated etc. as defined in the constructor.
	/// It inherits from Asteroid, so if the shield is down you can destroy it, otherwise it will be invincible.
	/// 
	/// Note: The amount of damage done by this asteroid to another asteroid is 0.
	/// </summary>
	public class ShieldedAsteroid : Asteroid
	{
		#region Shield params
		/// <summary>
		/// Asteroid can have e.g. 5  shields. Every impact while the shield is up results in a Shield &lt; MaxShieldStrength event
		/// </summary>		
		public int MaxShieldStrength = 1;

		/// <summary>
		/// Amount of time (in seconds) until the shield is up again.
		/// </summary>		
		public float ShieldReloadTime = 1.0f;

		/// <summary>
		/// Amount of points that the shield regenerates per second.
		/// </summary>
		public int ShieldPointsRegeneratedPerSecond = 1;

		#endregion


		#region Shield GameObjects
		public GameObject ShieldEffect;
		#endregion

		#region events
		/// <summary>
		/// Called when shield is up again after being damaged... or never damaged...
		/// </summary>
		public delegate void ShieldsUpEventHandler(ShieldsUpEventArgs e);
		public event ShieldsUpEventHandler ShieldsUp;

		/// <summary>
		/// Asteroid regained one Shield lifepoint (e.g. GetShieldStrength() &lt; MaxShieldStrength)
		/// </summary>
		public delegate void ShieldLifepointRegeneratedEventHandler(ShieldLifepointRegeneratedEventArgs e);
		public event ShieldLifepointRegeneratedEventHandler ShieldLifepointRegenerated;

		/// <summary>
		/// Shield has been damaged. Event is triggered if the shield was up and the damage was bigger than 0.
		/// </summary>
		public delegate void ShieldsDamagedEventHandler(ShieldsDamagedEventArgs e);
		public event ShieldsDamagedEventHandler ShieldsDamaged;

		/// <summary>
		/// Shield has no lifepoints left. Asteroid and shield are vulnerable.
		/// </summary>
		public delegate void ShieldsDownEventHandler(ShieldsDownEventArgs e);
		public event ShieldsDownEventHandler ShieldsDown;
		#endregion

		#region Effects
		/// <summary>
		/// The effect that should be spawned when the shields are up over the asteroid.
		/// </summary>
		public Transform ShieldsUpEffect;

		/// <summary>
		/// The effect that should be spawned when the shields have been bumped.
		/// </summary>
		public Transform ShieldsDamagedEffect;

		/// <summary>
		/// The effect that should be spawned when the shields have been depleted.
		/// </summary>
		public Transform ShieldsDownEffect;
		#endregion

		/// <summary>
		/// Current strength of the shield, ie. how much damage can it sustain.
		/// </summary>
		public int CurrentShieldStrength
		{
			get { return _currentShieldStrength; }
			private set { _currentShieldStrength = value; }
		}
		private int _currentShieldStrength;

		protected override void Start()
		{
			base.Start();
			// The shield starts full and up, and regenerates from then on.
			this.CurrentShieldStrength = MaxShieldStrength;
			ActivateShields();
		}

		/// <summary>
		/// Regenerates the shield e.g. causes the CurrentShieldStrength to be increased and sends a message
		/// which could be used to create an effect for this event.
		/// </summary>
		protected void RegenerateShield()
		{
			// Each tick (one a second) adds ShieldPointsRegeneratedPerSecond, up to MaxShieldStrength.
			if (CurrentShieldStrength < MaxShieldStrength)
			{
				CurrentShieldStrength = Mathf.Clamp(CurrentShieldStrength + ShieldPointsRegeneratedPerSecond,0,MaxShieldStrength);

				// Throw regenerated ShieldLifepoint event
				if (ShieldLifepointRegenerated != null)
					ShieldLifepointRegenerated(new ShieldLifepointRegeneratedEventArgs());
			}
		}


		/// <summary>
		/// Activates the shields and starts regenerating them every second.
		/// </summary>
		protected void ActivateShields()
		{
			CurrentShieldStrength = MaxShieldStrength;
			// ShieldEffect must be assigned, because it is used here without a null check.
			ShieldEffect.SetActiveRecursively(true);

			if (ShieldsUpEffect)
			{
				Instantiate(ShieldsUpEffect,transform.position,transform.rotation);
			}

			if (ShieldsUp != null)
				ShieldsUp(new ShieldsUpEventArgs());
			// Regeneration ticks first after 1 second and then every second until it is cancelled.
			InvokeRepeating("RegenerateShield",1, 1);
		}


		/// <summary>
		/// Deactivates shields and later activates them after ShieldReloadTime seconds.
		/// </summary>
		protected void DeActivateShields()
		{
			ShieldEffect.SetActiveRecursively(false);

			if (ShieldsDownEffect)
			{
				Instantiate(ShieldsDownEffect,transform.position,transform.rotation);
			}

			if (ShieldsDown != null)
				ShieldsDown(new ShieldsDownEventArgs());
			// Regeneration stops while the shield is down, and ShieldReloadTime later the shield
			// comes back at full strength.
			CancelInvoke("RegenerateShield");
			Invoke("ActivateShields", ShieldReloadTime);
		}

		/// <summary>
		/// Calculate the effective damage based on shield damage.
		/// </summary>
		/// <param name="ht_damage"></param>
		/// <returns></returns>
		protected override int CalculateDamage(Hashtable ht_damage)
		{
			int amount = base.CalculateDamage(ht_damage);

			// While any shield is left, the whole hit is absorbed and lifepoints stay untouched,
			// even when the hit is bigger than the remaining shield. For example, shield 1 with
			// damage 5 gives shield 0 and lifepoint damage 0.
			if (CurrentShieldStrength > 0)
			{
				// Damage tagged "asteroid" is already 0 here, so it neither lowers the shield nor
				// raises ShieldsDamaged.
				CurrentShieldStrength = Mathf.Clamp(CurrentShieldStrength - amount,0,MaxShieldStrength);

				// Only send damage event if amount is > 0
				if (amount > 0)
				{
					if (ShieldsDamaged != null)
						ShieldsDamaged(new ShieldsDamagedEventArgs());
				}

				if (CurrentShieldStrength == 0)
				{
					// The shield breaks on the hit that empties it; only later hits reach the
					// lifepoints.
					DeActivateShields();
				}
				return 0;
			}
			return amount;
		}
	}
}
