/*
 * Declares the abstract members that every level object exposes, using delegate types defined on
 * LevelObject. LevelObject implements them with its own lifepoints and damage handling.
 * HelperLevelObject forwards them to its BaseLevelObject, so damage or subscriptions that reach
 * the helper's collider act on the main object.
 */
using System.Collections;
using UnityEngine;

namespace ObjectPool
{
	/// <summary>
	/// Any object that has to be handle as a level object should subclass this class.
	/// </summary>
	public abstract class AbstractLevelObject : MonoBehaviour, ILevelObject
	{
		#region ILevelObject Members

		public abstract event LevelObject.ObjectDamagedEventHandler ObjectDamaged;
		public abstract event LevelObject.LifepointsDepletedEventHandler LifepointsDepleted;
		public abstract event LevelObject.ObjectSpawnRequestedEventHandler ObjectSpawnRequested;
		public abstract event LevelObject.ObjectDestructionRequestedHandler ObjectDestructionRequested;

		public abstract int CurrentLifepoints { get; protected set; }
		public abstract bool IsMissionCritical { get; }
		public abstract int PointsValue { get; }
		public abstract Vector3 LevelBounds { get; set; }
		public abstract GameObject GameObjectReference();
		/// <summary>
		/// LevelObject's MaxExtents reads PrefabReference's collider when the object has a collider
		/// of its own, so this must be set before MaxExtents is first read.
		/// </summary>
		public abstract Transform PrefabReference { get; internal set; }
		public abstract float MaxExtents { get; }


		/// <summary>
		/// In LevelObject, "amount" must be a non-negative int or this throws.
		/// </summary>
		public abstract void ApplyDamage(Hashtable ht_damage);


		#endregion
    }
}
