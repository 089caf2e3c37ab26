using System.Collections;
using UnityEngine;

namespace ObjectPool
{
	/// <summary>
	/// This object is just a helper for a LevelObject because a clone (with a little difference) of
	/// the LevelObject is needed for collision detection with level bounds.
	/// 
	/// This type of object does not throw UpdatePhysics events, but Collision events.
	/// </summary>
	public class HelperLevelObject : AbstractLevelObject
	{
		public delegate void OnCollisionEventHandler(Collision c);

		/// <summary>
		/// An explicit backing delegate lets OnCollisionEnter raise the event directly.
		/// </summary>
		private OnCollisionEventHandler OnCollisionEnterEvent_;
		public event OnCollisionEventHandler OnCollisionEnterEvent
		{
			add { OnCollisionEnterEvent_ += value; }
			remove { OnCollisionEnterEvent_ -= value; }
		}

		/// <summary>
		/// Collisions on the helper are passed on to the LevelObject that created it.
		/// </summary>
		private void OnCollisionEnter(Collision c)
		{
			// Simply invoke Collision Event so the current LevelObject can receive the message
			if (OnCollisionEnterEvent_ != null)
				OnCollisionEnterEvent_(c);
		}

		private LevelObject BaseLevelObject_;
		/// <summary>
		/// Every ILevelObject member below goes through this reference, so it must be set before
		/// any of them is used.
		/// </summary>
		public LevelObject BaseLevelObject { get { return BaseLevelObject_; } set { BaseLevelObject_ = value; } }

		#region ILevelObject implementation
		public override event LevelObject.ObjectDamagedEventHandler ObjectDamaged
		{
			// Subscribing on the helper actually subscribes on the base object, so the handler
			// receives the base object's events.
			add { BaseLevelObject.ObjectDamaged += value; }
			remove { BaseLevelObject.ObjectDamaged -= value; }
		}

		public override event LevelObject.LifepointsDepletedEventHandler LifepointsDepleted
		{
			add
			{
				BaseLevelObject.LifepointsDepleted += value;
			}
			remove
			{
				BaseLevelObject.LifepointsDepleted -= value;
			}
		}

		public override event LevelObject.ObjectSpawnRequestedEventHandler ObjectSpawnRequested
		{
			add { BaseLevelObject.ObjectSpawnRequested += value; }
			remove { BaseLevelObject.ObjectSpawnRequested -= value; }
		}

		public override event LevelObject.ObjectDestructionRequestedHandler ObjectDestructionRequested
		{
			add { BaseLevelObject.ObjectDestructionRequested += value; }
			remove { BaseLevelObject.ObjectDestructionRequested -= value; }
		}


		public override int CurrentLifepoints
		{
			get
			{
				return BaseLevelObject.CurrentLifepoints;
			}
			// Writes are ignored because only the base object changes its lifepoints.
			protected set
			{
				// Lifepoints are managed by the base level object.
			}
		}

		public override bool IsMissionCritical
		{
			get { return BaseLevelObject.IsMissionCritical; }
		}

		public override int PointsValue
		{
			get { return BaseLevelObject.PointsValue; }
		}

		public override Vector3 LevelBounds
		{
			get
			{
				return BaseLevelObject.LevelBounds;
			}
			set
			{
				BaseLevelObject.LevelBounds = value;
			}
		}

		public override GameObject GameObjectReference()
		{
			return BaseLevelObject.GameObjectReference();
		}

		public override Transform PrefabReference
		{
			get
			{
				return BaseLevelObject.PrefabReference;
			}
			internal set
			{
				BaseLevelObject.PrefabReference = value;
			}
		}

		public override float MaxExtents
		{
			get { return BaseLevelObject.MaxExtents; }
		}


		public override void ApplyDamage(Hashtable ht_damage)
		{
			// Damage dealt to the helper lands on the base object, so a hit across the border
			// still counts.
			BaseLevelObject.ApplyDamage(ht_damage);
		}
		#endregion
	}
}
