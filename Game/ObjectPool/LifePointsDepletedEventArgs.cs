/*
 * Carries, for a life-points-depleted event, the damage hashtable that caused it and the object's
 * last position. Both are set only in the constructor because the setters are private.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObjectPool {
	public class LifePointsDepletedEventArgs : EventArgs {
		private Hashtable _damageHash;
		public Hashtable DamageHash {
			get {
				return _damageHash;
			} private set {
				_damageHash = value;
			}
		}
		
		private Vector3 _lastPosition;
		public Vector3 LastPosition {
			get {
				return _lastPosition;
			} private set {
				_lastPosition = value;
			}
		}
		
		public LifePointsDepletedEventArgs (Hashtable damageHash, Vector3 lastPosition) {
			DamageHash = damageHash;
			LastPosition = lastPosition;
		}
	}
}
