/*
 * Carries a request to spawn a level object at a position and rotation, optionally with a starting
 * velocity. All values are read-only once construction has finished.
 */
using System;
using UnityEngine;

namespace ObjectPool {
	public class ObjectSpawnRequestedEventArgs : EventArgs {
		private ILevelObject _objectToSpawn;
		public ILevelObject ObjectToSpawn {
			get {
				return _objectToSpawn;
			} private set {
				_objectToSpawn = value;
			}
		}
		
		private Vector3 _position;
		public Vector3 Position {
			get {
				return _position;
			} private set {
				_position = value;
			}
		}
		
		private Quaternion _rotation;
		public Quaternion Rotation {
			get {
				return _rotation;
			} private set {
				_rotation = value;
			}
		}
		
		/// <summary>
		/// The three-argument constructor sets this to false, and only the velocity overload sets
		/// it to true. Consumers should read Velocity only when this is true.
		/// </summary>
		private bool _useVelocity;
		public bool UseVelocity {
			get {
				return _useVelocity;
			} private set {
				_useVelocity = value;
			}
		}
		
		private Vector3 _velocity;
		public Vector3 Velocity {
			get {
				return _velocity;
			} private set {
				_velocity = value;
			}
		}
		
		public ObjectSpawnRequestedEventArgs (ILevelObject objectToSpawn, Vector3 position, Quaternion rotation) {
			UseVelocity = false;
			
			ObjectToSpawn = objectToSpawn;
			Position = position;
			Rotation = rotation;
		}
		
		/// <summary>
		/// Runs the three-argument constructor first and then overrides UseVelocity. Without this
		/// overload, Velocity keeps the zero vector.
		/// </summary>
		public ObjectSpawnRequestedEventArgs (ILevelObject objectToSpawn, Vector3 position, Quaternion rotation, Vector3 velocity) : this (objectToSpawn, position, rotation) {
			UseVelocity = true;
			
			Velocity = velocity;
		}
	}
}
