/*
 * Carries, for a damage event, the damage hashtable and the life points left afterwards. The
 * setters are private, so both values are fixed once the constructor has run.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ObjectPool {
	public class ObjectDamagedEventArgs : EventArgs {
		private Hashtable _damageHash;
		public Hashtable DamageHash {
			get {
				return _damageHash;
			} private set {
				_damageHash = value;
			}
		}
		
		private int _lifepoints;
		public int CurrentLifepoints {
			get {
				return _lifepoints;
			} private set {
				_lifepoints = value;
			}
		}
		
		public ObjectDamagedEventArgs (Hashtable damageHash, int currentLifepoints) {
			DamageHash = damageHash;
			CurrentLifepoints = currentLifepoints;
		}
	}
}
