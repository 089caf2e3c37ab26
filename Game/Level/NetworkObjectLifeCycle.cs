using UnityEngine;
using ObjectPool;

namespace Level
{
    /// <summary>
    /// This class is assigned to a LevelObjects instance and is responsible for telling all
    /// clients running this level, that a new object has been spawned or destroyed.
    /// For singleplayer and server this class works out of the box (such as you never notice it).
    /// For clients, it technically only calls the spawn object command, but it can be used to
    /// upload the spawn commant to a server, so that the server can forward it to other connected clients.
    /// </summary>
    internal class NetworkObjectLifeCycle
    {
        /// <summary>
        /// A reference to the LevelObjects instance to which this NetworkObjectLifeCycle instance is assigned to.
        /// </summary>
        private LevelObjects _levelObjects;

        public LevelObjects LevelObjects
        {
            get
            {
                return _levelObjects;
            }
            set
            {
                _levelObjects = value;
            }
        }

        public NetworkObjectLifeCycle()
        {
            
        }

        /// <summary>
        /// Spawn an object at the given position, using the given rotation.
        /// </summary>
        /// <param name="objectReference">The object you want to spawn.</param>
        /// <param name="position">The position at which the object should get spawned.</param>
        /// <param name="rotation">The rotation which should the object use when spawning. </param>
        /// <returns>The GameObject instance of the newly spawned objcet.</returns>
        /// <remarks>
        /// We use unity's internal instantiate function to spawn game objects, although
        /// this class can use different object pools to instantiate objects, the pool must
        /// be refilled by using unity's main object instantiation function.
        /// </remarks>
        internal Transform SpawnObject(Transform objectReference, Vector3 position, Quaternion rotation)
        {
            // The returned Transform belongs to the new instance, not to the prefab passed in.
            return (Transform) GameObject.Instantiate(objectReference, position, rotation);
        }

        /// <summary>
        /// Destroy the given object.
        /// </summary>
        /// <param name="objectReference">The object, we want to destroy.</param>
        /// <remarks>
        /// Because unity does automatic garbage-collection, this method just destroys unity-internal
        /// object and removes all references to the object.
        /// 
		/// This method will be called only if we haven't any more references to the game object.
		/// Former references to the game object have been deleted externaly.
        /// </remarks>
        internal void DestroyObject(GameObject objectReference)
        {
            // Unity destroys the object at the end of the current frame, so it can still be read
            // during this frame.
            GameObject.Destroy(objectReference);
        }
    }
}
