/*
 * Adds a regenerating shield to the player ship. While the shields are up, CalculateDamage sends
 * each hull-damaging hit to the shield pool instead, and when the pool reaches zero the shields
 * drop until ActivateShields runs again after ShieldDownRechargeTime, refilling them. While up,
 * ShieldUpRechargeShields adds a fixed gain every interval and reschedules itself. Timing runs
 * through Invoke with method names as strings, so renaming those methods silently breaks the
 * schedule.
 */
using System.Collections;
using UnityEngine;

namespace ObjectPool
{
	public class ShieldedPlayerShip : PlayerShip, IShieldedPlayerShip
	{
		#region EventHandlers
		public delegate void ShieldDownEventHandler();

		/// <summary>
		/// Occurs when the ships shields are down.
		/// </summary>
		public event ShieldDownEventHandler ShieldsDownEvent;

		public delegate void ShieldUpEventHandler();

		/// <summary>
		/// Occurs when the ships shields go up.
		/// </summary>
		public event ShieldUpEventHandler ShieldsUpEvent;

		#endregion

		#region Public Variables
		public GameObject ShieldEffect;
		public Transform ShieldActivationEffect;
		public Transform ShieldDeactivationEffect;
		public Transform ShieldHitEffect;
		public float ShieldDownRechargeTime;
		public float ShieldUpRechargeIntervall;
		public int ShieldUpRechargeIntervallLifepointGain;
		public int ShieldMaxLifepoints;
		#endregion

		#region Private Variables
		private int _shieldLifepoints;
		public int ShieldLifepoints
		{
			get { return _shieldLifepoints; }
			protected set { _shieldLifepoints = value; }
		}

		private bool _shieldsUp;
		public bool ShieldsUp
		{
			get { return _shieldsUp; }
			protected set { _shieldsUp = value; }
		}
		#endregion

		protected override void Start()
		{
			base.Start();
			ActivateShields();
		}

		void ShieldDownRechargeShields()
		{
			Invoke("ActivateShields", ShieldDownRechargeTime);
		}

		void ShieldUpRechargeShields()
		{
			// Returning without rescheduling ends the recharge loop once the shields are down;
			// ActivateShields starts a new one.
			if (!ShieldsUp) return;
			// Gains are capped at the maximum: with a max of 100, 95 left and a gain of 10, the
			// value becomes 100.
			if (ShieldLifepoints + ShieldUpRechargeIntervallLifepointGain > ShieldMaxLifepoints)
			{
				ShieldLifepoints = ShieldMaxLifepoints;
			}
			else
			{
				ShieldLifepoints += ShieldUpRechargeIntervallLifepointGain;
			}
			Invoke("ShieldUpRechargeShields", ShieldUpRechargeIntervall);
		}

		private void ActivateShields()
		{
			ShieldsUp = true;
			// ShieldEffect is used without a check, so it must be assigned; the optional effect
			// transforms are tested first.
			ShieldEffect.SetActiveRecursively(true);
			ShieldLifepoints = ShieldMaxLifepoints;
			Invoke("ShieldUpRechargeShields", ShieldUpRechargeIntervall);

			if (ShieldActivationEffect)
			{
				var effect = Instantiate(ShieldActivationEffect, transform.position, transform.rotation) as Transform;
				effect.parent = transform;
			}
			if (ShieldsUpEvent != null)
			{
				ShieldsUpEvent();
			}
		}

		private void DeactivateShields()
		{
			ShieldsUp = false;
			ShieldEffect.SetActiveRecursively(false);

			if (ShieldDeactivationEffect)
			{
				var effect = Instantiate(ShieldDeactivationEffect, transform.position, transform.rotation) as Transform;
				effect.parent = transform;
			}

			Invoke("ActivateShields", ShieldDownRechargeTime);

			if (ShieldsDownEvent != null)
			{
				ShieldsDownEvent();
			}
		}

		private void ApplyDamageToShields(Hashtable ht_damage)
		{
			int damage = CalculateDamageToShields(ht_damage);
			if (ShieldHitEffect)
			{
				var effect = Instantiate(ShieldHitEffect, transform.position, transform.rotation) as Transform;
				effect.parent = transform;
			}

			// Lifepoints stop at zero: with 30 left, a 50-point hit gives 0 and drops the shields,
			// and the excess never reaches the hull.
			if (ShieldLifepoints - damage < 0)
			{
				ShieldLifepoints = 0;
			}
			else
			{
				ShieldLifepoints -= damage;
			}

			if (ShieldLifepoints == 0)
			{
				DeactivateShields();
			}
		}

		protected virtual int CalculateDamageToShields(Hashtable ht_damage)
		{
			return (int)ht_damage["amount"];
		}

		/// <summary>
		/// While the shields are up they absorb the whole hit and the hull takes 0, even if the hit
		/// was larger than what was left of the shields. A hit the hull ignores (the ship's own,
		/// source "player") leaves the shields too.
		/// </summary>
		protected override int CalculateDamage(Hashtable ht_damage)
		{
			int newDamage = base.CalculateDamage(ht_damage);
			if (ShieldsUp && newDamage > 0)
			{
				// By default the shield loses the raw "amount" from the hashtable rather than
				// newDamage, so a reduction made by the base calculation does not lessen it.
				ApplyDamageToShields(ht_damage);
				newDamage = 0;
			}
			return newDamage;
		}
	}
}
