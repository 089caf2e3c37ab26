/*
 * Carries the level object whose destruction is requested. The reference is set once in the
 * constructor and is read-only after that.
 */
using System;
using UnityEngine;

namespace ObjectPool {
	public class ObjectDestructionRequestedEventArgs : EventArgs {
		private ILevelObject _objectToDestroy;
		public ILevelObject ObjectToDestroy {
			get {
				return _objectToDestroy;
			} private set {
				_objectToDestroy = value;
			}
		}
		
		public ObjectDestructionRequestedEventArgs (ILevelObject objectToDestroy) {
			ObjectToDestroy = objectToDestroy;
		}
	}
}
