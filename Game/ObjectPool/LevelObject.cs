using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObjectPool;

namespace ObjectPool
{
	/// <summary>
	/// Base implementation for a LevelObject.
	/// Allows specification of independently MaxSpeed per object (default: 10) when rigidbody is used.
	/// MaxExtents is calculated from components or children (if they are colliders).
	/// </summary>
    public class LevelObject : AbstractLevelObject
    {

		#region properties
		private bool _maxExtendsInitialized = false;
		private float _maxExtents = 0;

		/// <summary>
		/// The level bounds that should be used.
		/// </summary>
		private static Vector3 _levelBounds;

		// Global variables
		/// <summary>
		/// We usually need to check in every iteration if we need to add an invisible sphere collider to the
		/// associated gameobject for level border crossing detection.
		/// </summary>
		private bool _checkLevelBoundsColliderHelper = false;

		/// <summary>
		/// The helper collider object; it is useful if we want e.g. Asteroids to cross level borders. Because of async calculation
		/// they could be destroyed directly after they are spawned at the border of the level.
		/// </summary>
		private Transform _levelBoundsHelperCollider;

		/// <summary>
		/// We just send the lifepoints depleted event once.
		/// </summary>
		private bool _lifepointsDepletedEventSent = false;
		#endregion

		/// <summary>
		/// Determines if this object is of specific importance in the level and should
		/// be handled by a certain Listener. Make sure that a listener for this event type
		/// is created if you use this variable.
		/// </summary>
		public bool MissionCritical = false;

		/// <summary>
		/// The number of points (score) the player will get for destroying this object.
		/// </summary>
		public int PointsValueWhenDestroyed = 0;

		/// <summary>
		/// Maximum speed of the rigidbody attached to this levelObject. This is not changeable at runtime, change it at the prefab or
		/// package level object to allow various max speeds for different types of level objects.
		/// </summary>
		public float MaxSpeedOfRigidbody = 10.0f;

		/// <summary>
		/// The points of lifepoints specified here are the initial lifepoints which may vary depending on the damage.
		/// If CurrentLifepoints (which is a public property storing the current lifepoints) equals 0 a LifepointsDepleted
		/// event will be sent.
		/// </summary>
		public int MaxLifepoints = 1;


		#region events
		/// <summary>
		/// Lifepoints of object have been depleted. Most likely this object will be destroyed (if not prevented
		/// because of a shield or sth.)
		/// </summary>
		public delegate void LifepointsDepletedEventHandler(ILevelObject sender, LifePointsDepletedEventArgs e);
		public override event LevelObject.LifepointsDepletedEventHandler LifepointsDepleted;


		/// <summary>
		/// The current object takes damage.
		/// </summary>
		public delegate void ObjectDamagedEventHandler(ObjectDamagedEventArgs e);
		public override event LevelObject.ObjectDamagedEventHandler ObjectDamaged;


		/// <summary>
		/// A new object should be spawned.
		/// </summary>
		public delegate void ObjectSpawnRequestedEventHandler(ILevelObject sender, ObjectSpawnRequestedEventArgs e);
		public override event LevelObject.ObjectSpawnRequestedEventHandler ObjectSpawnRequested;


		/// <summary>
		/// The current object is requesting to be destroyed.
		/// A LevelAsteroid listener e.g. will invoke this method for Asteroids that need to be destroyed
		/// </summary>
		public delegate void ObjectDestructionRequestedHandler(ILevelObject sender);
		public override event LevelObject.ObjectDestructionRequestedHandler ObjectDestructionRequested;


		/// <summary>
		/// Local event needed for helper sphere collider for the level object to detect e.g. sun collisions
		/// due to crossing the level borders.
		/// </summary>
		/// <param name="c">The collider object that collided with the helper object(because of the border crossing)</param>
		protected delegate void OnHelperColliderCollisionEventHandler(Collision c);
		protected event OnHelperColliderCollisionEventHandler OnHelperColliderCollision;


		/// <summary>
		/// The level boundary is about to be passed.
		/// </summary>
		protected delegate void LevelBorderPassingImminentEventHandler();
		protected event LevelBorderPassingImminentEventHandler LevelBorderPassingImminent;


		/// <summary>
		/// Object has just passed the level boundaries
		/// </summary>
		protected delegate void LevelBorderPassedEventHandler();
		protected event LevelBorderPassedEventHandler LevelBorderPassed;
		#endregion


		public override int CurrentLifepoints
		{
			get { return CurrentLifepoints_; }
			protected set { CurrentLifepoints_ = value; }
		}
		private int CurrentLifepoints_;

		public override bool IsMissionCritical
		{
			get { return MissionCritical; }
		}

		public override int PointsValue
		{
			get { return PointsValueWhenDestroyed; }
		}

		public override Vector3 LevelBounds
		{
			get { return _levelBounds; }
			set { _levelBounds = value; }
		}


		/// <summary>
		/// Does not have to be called, but we set the max possible LifePoints here.
		/// </summary>
		protected virtual void Start()
		{
			// Every start refills lifepoints to MaxLifepoints, whatever damage the object took
			// before.
			this.CurrentLifepoints = this.MaxLifepoints;

			// Wrapping and the speed limit both need a rigidbody, so one is added with Y frozen to
			// keep the object on the play plane.
			if (!rigidbody)
			{
				gameObject.AddComponent<Rigidbody>();
				rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
			}

			// Calculate MaxExtents for every LevelObject. Explanation: Every level object has an (invisible and physical)
			// sphere collider for collision checking and collider-setup. But we might need another (helper) sphere collider
			// in case the the object is about to cross the level boundaries. Then we have to add the helper collider,
			// so that the object can cross the boundaries and react to e.g. collisions with the sun(when object was crossing level border).

			// Add Components to spawned object. This probably causes a lag when a helper collider is frequently added and again removed...
			_levelBoundsHelperCollider = new GameObject(this.gameObject.name + "_levelBoundsCollisionHelper",
				typeof(SphereCollider), typeof(Rigidbody), typeof(HelperLevelObject)).transform;
			// The helper shares this object's layer so it collides with the same things as the
			// object it stands in for.
			HelperLevelObject levelObjectHelper = _levelBoundsHelperCollider.GetComponent<HelperLevelObject>();
			levelObjectHelper.gameObject.layer = gameObject.layer;
			// Events, lifepoints and damage on the helper are forwarded to this object through
			// this reference.
			levelObjectHelper.BaseLevelObject = this;
			// Delegate collision events
			levelObjectHelper.OnCollisionEnterEvent += OnHelperColliderCollisionEvent;
			(_levelBoundsHelperCollider.collider as SphereCollider).radius = this.MaxExtents;
			// The helper stays inactive until the object's extents reach past a border.
			_levelBoundsHelperCollider.gameObject.active = false;

			// Now check in every iteration if the object is crossing level bounds
			_checkLevelBoundsColliderHelper = true;

		}




		/// <summary>
		/// Sets the max extents value.
		/// </summary>
		protected virtual void SetMaxExtents()
		{
			// With a collider on the object itself, the prefab's collider is measured rather than
			// this instance's, so PrefabReference must be set before MaxExtents is first read.
			if (this.collider != null)
			{
				List<float> extents = new List<float>();
				extents.Add(PrefabReference.collider.bounds.extents.x);
				extents.Add(PrefabReference.collider.bounds.extents.y);
				extents.Add(PrefabReference.collider.bounds.extents.z);
				// Takes the largest half-size over the three axes, e.g. extents (1.5, 0.5, 2) give
				// 2.
				_maxExtents = extents.Max();
			} else {
				// With no collider on the object itself, the largest extent among direct children
				// that have colliders is used; with none, it stays 0.
				float largestExtent = 0f;
				foreach (Transform t in this.transform)
				{
					if (t.collider != null)
					{
						List<float> extents = new List<float>();
						extents.Add(t.collider.bounds.extents.x);
						extents.Add(t.collider.bounds.extents.y);
						extents.Add(t.collider.bounds.extents.z);
						float childExtent = extents.Max();
						if (childExtent > largestExtent)
							largestExtent = childExtent;
					}
				}
				_maxExtents = largestExtent;
			}
		}


		/// <summary>
		/// The GameObject that represents the current object.
		/// </summary>
		public override GameObject GameObjectReference()
		{
			return gameObject;
		}


		/// <summary>
		/// Internal reference of the prefab. This is just used in the "LevelPool" to save the
		/// prefab with an object. Not used elsewhere :)
		/// </summary>
		public Transform LevelObjectPrefabReference;
		public override Transform PrefabReference
		{
			get { return LevelObjectPrefabReference; }
			internal set { LevelObjectPrefabReference = value; }
		}

		public override float MaxExtents
		{
			get
			{
				// Computed once on first read and cached; later changes to collider size are not
				// picked up.
				if (!_maxExtendsInitialized)
				{
					SetMaxExtents();
					_maxExtendsInitialized = true;
				}
				return _maxExtents;
			}
		}

		/// <summary>
		/// Make sure the rigidbody attached doesn't move with a higher velocity than allowed.
		/// </summary>
		private void FixedUpdate()
		{
			// This method prevents the objects from exceeding the allowed max speed (if a rigidbody is attached)
			if (!rigidbody)
				return;
			// Speed is clamped before the wrap check, so the position that gets wrapped comes from
			// the limited velocity.
			EnforceSpeedLimit();
			// Check if object is crossing level bounds.
			CheckCurrentPosition();
		}

		/// <summary>
		/// Prevents the ship from exceeding Max Speed.
		/// </summary>
		private void EnforceSpeedLimit()
		{
			// Clamping to 0.1 below the limit keeps the next step from landing exactly on the
			// limit, e.g. limit 10 clamps 12 down to 9.9.
			if (rigidbody.velocity.magnitude > MaxSpeedOfRigidbody)
			{
				// "Brake" the ship so that it goes not faster than MaxSpeed
				rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, MaxSpeedOfRigidbody - 0.1f);
			}
		}

		/// <summary>
		/// Check current position of object and make sure it is translated to the other side
		/// of the level border. It is translated if the border is crossed.
		/// </summary>
		private void CheckCurrentPosition()
		{
			// The level spans from 0 to LevelBounds on x and z; y is never wrapped.
			Vector3 pos = rigidbody.position;
			Vector3 newPos = rigidbody.position;
			bool changePosition = false;

			// Check if level border has been crossed
			if (pos.x > LevelBounds.x)
			{
				// An object leaving one side reappears on the opposite edge, e.g. x 101 with
				// bounds 100 becomes x 0.
				newPos.x = 0f;
				changePosition = true;
			}
			else if (pos.x < 0)
			{
				newPos.x = LevelBounds.x;
				changePosition = true;
			}
			if (pos.z > LevelBounds.z)
			{
				newPos.z = 0;
				changePosition = true;
			}
			else if (pos.z < 0)
			{
				newPos.z = LevelBounds.z;
				changePosition = true;
			}
			// Listeners get the imminent event before the move and the passed event after it, so
			// they can compare the old and new position.
			if (changePosition)
			{
				if (LevelBorderPassingImminent != null)
				{
					LevelBorderPassingImminent();
				}
				// Translate position
				rigidbody.position = newPos;

				if (LevelBorderPassed != null)
				{
					LevelBorderPassed();
				}
			}

			// Check helper sphere collider
			// The helper collider is needed because if the current object (asteroid) crosses the border, it might be destroyed
			// e.g. by hitting the Sun. But we still want to apply damage. :)
			if (_checkLevelBoundsColliderHelper)
			{
				bool moveHelperCollider = false;
				// The position is read again because the wrap above may just have moved the
				// object.
				pos = rigidbody.position;
				Vector3 helperPosition = pos;
				float difference;
				// Once the sphere of radius MaxExtents pokes past the far x edge, the helper is
				// placed by the same overlap past the near edge. For example, x 99, extents 2 and
				// bounds 100 give a difference of 1 and a helper x of -1.
				if ((difference = pos.x + MaxExtents - LevelBounds.x) > 0)
				{
					helperPosition.x = -MaxExtents + difference;		// Left side
					moveHelperCollider = true;
				}
				else if ((difference = pos.x - MaxExtents) < 0)
				{
					// This mirrors the far-edge case: x 1, extents 2 and bounds 100 give a
					// difference of -1 and a helper x of 101.
					helperPosition.x = LevelBounds.x + MaxExtents + difference;		// right side
					moveHelperCollider = true;
				}
				if ((difference = pos.z + MaxExtents - LevelBounds.z) > 0)
				{
					helperPosition.z = -MaxExtents + difference;		// bottom
					moveHelperCollider = true;
				}
				else if ((difference = pos.z - MaxExtents) < 0)
				{
					helperPosition.z = LevelBounds.z + MaxExtents + difference;		// top
					moveHelperCollider = true;
				}

				// Near a corner both x and z can shift, which puts the helper in the diagonally
				// opposite corner.
				if (moveHelperCollider)
				{
					_levelBoundsHelperCollider.gameObject.active = true;
					_levelBoundsHelperCollider.position = helperPosition;
				}
				else
					_levelBoundsHelperCollider.gameObject.active = false;
			}
		}

		/// <summary>
		/// Invokes own OnCollisionEnter listeners.
		/// </summary>
		/// <param name="c">Collision informations (e.g. damage)</param>
		private void OnHelperColliderCollisionEvent(Collision c)
		{
			// A hit on the helper is handled exactly like a hit on the object itself.
			OnCollisionEnter(c);
		}


		/// <summary>
		/// Possibility to override this for all derived level objects. Could be checked, if this object (Asteroid, Virus, Blackhole, Missile...) shouldn't 
		/// throw events in a certain case. E.g. Asteroid could check if the damage was caused by "Sun" or "Blackhole" and if so just ignore damage done.
		/// 
		/// Or missiles shouldn't affect missiles or viruses should ignore damage done by other viruses etc....
		/// </summary>
		/// <param name="c"></param>
		protected virtual void OnCollisionEnter(Collision c)
		{
			/*
			 * Remember that unity just sends collision events if at least one object has a rigidbody attached.
			 * So in our case if a missile hits an asteroid the asteroids receive this damage since they have a rigidbody,
			 * but the missile doesn't receive it. That's podo, because the missile is going to be destructed anyway :)
			 */
		}


		/// <summary>
		/// Apply damage to object and possibly destroy it.
		/// </summary>
		/// <param name="ht_damage">Keys must be: "amount" with a non negative value</param>
		public override void ApplyDamage(Hashtable ht_damage)
		{
			// Inputs are checked in order: table present, key present, value not null, value
			// exactly int, then not negative.
			if (ht_damage == null)
				throw new NullReferenceException("While trying to apply damage, the ht_damage hashtable was null :(.");
			if (!ht_damage.ContainsKey("amount"))
				throw new ArgumentException("Hashtable must contain key 'amount' for ApplyDamage to work! ");
			if (ht_damage["amount"] == null)
			{
				throw new NullReferenceException("Amount of damage is null!");
			}
			// Only a boxed int passes; short, long or float values are rejected even when they are
			// whole numbers.
			if (ht_damage["amount"].GetType() != 1.GetType())
			{
				throw new ArgumentException("The value of 'amount' must be from type Integer! Type was: " + ht_damage["amount"].GetType());
			}
			if ((int)ht_damage["amount"] < 0)
				throw new ArgumentException("The value of 'amount' must be a non negative int!");

			// Subclasses may return less than the raw amount, for example 0 while a shield absorbs
			// the hit.
			int damage = CalculateDamage(ht_damage);
			this.CurrentLifepoints -= damage;

			//only invoke damage event if damage done is bigger than 0
			if (damage > 0)
			{
				// The event carries the lifepoints after subtraction, which may still be negative
				// because the clamp comes afterwards.
				if (ObjectDamaged != null)
					ObjectDamaged(new ObjectDamagedEventArgs(ht_damage, CurrentLifepoints));
			}

			// Overkill is clamped so the depleted check below compares exactly against 0.
			if (this.CurrentLifepoints < 0)
				this.CurrentLifepoints = 0;

			/*
			 * Now make sure that the current lifepoints are reset to MaxLifepoints if a shield or whatever prevented
			 * the damageApplication, but the LifePointsDepleted Event has already been called once, because it is used to handle the
			 * block that is used to remove the object from the scene.
			 */
			if (this._lifepointsDepletedEventSent && CurrentLifepoints > 0)
			{
				// Once lifepoints are above 0 again, the flag is re-armed so a later depletion
				// raises the event once more.
				this._lifepointsDepletedEventSent = false;
			}

			if (CurrentLifepoints == 0)
			{
				// Lifepoints are depleted. Send an event
				if (LifepointsDepleted != null && !_lifepointsDepletedEventSent)
				{
					// The flag is set before listeners run, so re-entering ApplyDamage from a
					// listener cannot raise the event twice.
					_lifepointsDepletedEventSent = true;
					// Send only once
					LifepointsDepleted(this, new LifePointsDepletedEventArgs(ht_damage,this.transform.position));
				}
			}
		}


		/// <summary>
		/// Calculates the damage that is applied from the damage hashtable.
		/// </summary>
		/// <param name="ht_damage"></param>
		/// <returns></returns>
		protected virtual int CalculateDamage(Hashtable ht_damage)
		{
			return (int)ht_damage["amount"];
		}


		/// <summary>
		/// We have to destroy the colliders we've added to the leveObject before
		/// we destroy ourselves :) This is needed for correct level bounds crossing
		/// </summary>
		private void OnDestroy()
		{
			/*
			 * Remove helper collider
			 */
			if (_checkLevelBoundsColliderHelper)
			{
				// Delete the components we've added
				if (_levelBoundsHelperCollider)
					// Destroy the Component
					Destroy(_levelBoundsHelperCollider.gameObject);
			}
		}


		#region Events
		/// <summary>
		/// Calls SpawnObject Listeners.
		/// </summary>
		/// <param name="levelObject"></param>
		/// <param name="position"></param>
		/// <param name="rotation"></param>
		public void SpawnObject(ILevelObject levelObject, Vector3 position, Quaternion rotation)
		{
			// The spawn request only goes out when something is subscribed; otherwise nothing is
			// spawned.
			if (ObjectSpawnRequested != null)
				ObjectSpawnRequested(this, new ObjectSpawnRequestedEventArgs(levelObject, position, rotation));
		}

		public void SpawnObject(ILevelObject levelObject, Vector3 position, Quaternion rotation, Vector3 velocity)
		{
			if (ObjectSpawnRequested != null)
				ObjectSpawnRequested(this, new ObjectSpawnRequestedEventArgs(levelObject, position, rotation, velocity));
		}

		/// <summary>
		/// Calls DestroyThisObject() Listeners.
		/// </summary>
		public void DestroyThisObject()
		{
			// This object does not destroy itself; a subscribed listener has to remove it.
			if (ObjectDestructionRequested != null)
				ObjectDestructionRequested(this);
		}
		#endregion
    }
}
