using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPool;

namespace Level
{
    /// <summary>
    /// Owns the list of live objects in a level, spawns and removes them, and raises the spawn,
    /// destroy and all-mission-critical-destroyed events.
    /// </summary>
    public class LevelObjects : ILevelObjects
    {
        /// <summary>
        /// Upper limit of random positions tried by FindFreeSpawnPosition before it gives up with
        /// SpawningFailedException.
        /// </summary>
        private const int SpawnNumberOfRetries = 100;

    	/// <summary>
        /// The number of asteroids which are added per level.
        /// </summary>
        public int _incrementOfAsteroidsPerLevel = 2;

        /// <summary>
        /// Indicates if all mission critical objects have been destroyed or not.
        /// </summary>
		private bool AllMissionCriticalObjectsDestroyedEventTriggered = false;

        /// <summary>
        /// A reference the player object pool.
        /// </summary>
        private readonly IPlayerObjects _playerObjects;
        /// <summary>
        /// A reference to the enemy object pool.
        /// </summary>
        private readonly IEnemyObjects _enemyObjects;
        /// <summary>
        /// A reference to the special pickup object pool.
        /// </summary>
        private readonly ISpecialObjects _specialObjects;
        /// <summary>
        /// One C# random (not UnityEngine random) for all spawn positions, so spawns made in the
        /// same clock tick get different positions.
        /// </summary>
        private static readonly System.Random SpawnPositionRandom = new System.Random();

		/// <summary>
		/// The current level operations
		/// </summary>
        private ILevelOperations _levelOperations;

		/// <summary>
		/// The current level geometry
		/// </summary>
	    private ILevelGeometry _levelGeometry;

        /// <summary>
        /// All currently active objects contained by this level.
        /// </summary>
        private List<ILevelObject> _containedObjects;
        /// <summary>
        /// A list of all mission critical objects
        /// </summary>
        private List<ILevelObject> _missionCriticalObjects;

        /// <summary>
        /// Get or set the number of asteroids which should be spawned for the first level.
        /// </summary>
        /// <value>The number of asteroids.</value>
        public int BaseNumberOfAsteroids { get; set; }

        /// <summary>
        /// Get or set the value how many asteroids are added per level.
        /// </summary>
        public int IncrementOfAsteroidsPerLevel
        {
            get { return _incrementOfAsteroidsPerLevel; }
            set { _incrementOfAsteroidsPerLevel = value; }
        }

        #region internally used fields
        /// <summary>
        /// A delegate container of all objects which want to know when a ILevelObject has been
        /// spawned or added to this level.
        /// </summary>
        private LevelObjectSpawnedEventHandler LevelObjectSpawnedEvent;
		/// <summary>
        /// A delegate container of all objects which want to know when a ILevelObject has been
        /// destroyed or removed from this level.
        /// </summary>
        private LevelObjectDestroyedEventHandler LevelObjectDestroyedEvent;
        /// <summary>
        /// A delegate container of all objects which want to know when all mission critical objects have
        /// been destroyed.
        /// </summary>
        private AllMissionCriticalObjectsDestroyedEventHandler AllMissionCriticalObjectsDestroyedEvent;
        /// <summary>
        /// All PlayerShip objects remember a reference to the active (non destroyed) player ship.
        /// </summary>
        private IPlayerShip _currentlyActivePlayerShip;
        #endregion

        #region public interface stuff
        /// <summary>
        /// Triggered when a new ILevelObject gets spawned.
        /// </summary>
        public event LevelObjectSpawnedEventHandler LevelObjectSpawned
        {
            add { LevelObjectSpawnedEvent += value; }
            remove { LevelObjectSpawnedEvent -= value; }
        }
        /// <summary>
        /// Triggered when a ILevelObject gets destroyed.
        /// </summary>
        public event LevelObjectDestroyedEventHandler LevelObjectDestroyed
        {
            add { LevelObjectDestroyedEvent += value; }
            remove { LevelObjectDestroyedEvent -= value; }
        }
        /// <summary>
        /// Triggered when all mission critical objects have been destroyed.
        /// </summary>
        public event AllMissionCriticalObjectsDestroyedEventHandler AllMissionCriticalObjectsDestroyed
        {
            add { AllMissionCriticalObjectsDestroyedEvent += value; }
            remove { AllMissionCriticalObjectsDestroyedEvent -= value; }
        }

        /// <summary>
        /// Handle ObjectSpawnRequestedEvents from child ILevelObjects.
        /// If a ILevelObject wants to spawn another object, it will trigger this event and this Eventhandler will
        /// take care of it.
        /// </summary>
        /// <param name="sender">The object which has triggered this event, raising the SpawnObject-Request event.</param>
        /// <param name="e">All informations for the object about to be spawned.</param>
        private void ObjectSpawnRequestedEventHandler(ILevelObject sender, ObjectSpawnRequestedEventArgs e)
        {
            // The velocity overload is needed only when the request carries one; the other path
            // leaves the object's own velocity as instantiated.
            if (e.UseVelocity)
            {
                SpawnObject(e.ObjectToSpawn, e.Position, e.Rotation, e.Velocity);
            }
            else
            {
                SpawnObject(e.ObjectToSpawn, e.Position, e.Rotation);
            }
        }

        /// <summary>
        /// Spawn a new level object, just at the position, with the given rotation.
        /// </summary>
        /// <param name="objectToSpawn">The object you want to spawn.</param>
        /// <param name="position">The x/y/z position of the object you want to spawn.</param>
        /// <param name="rotation">The rotation (Unit euler angles) in which the object should get spawned.</param>
        /// <returns>The new unity object instance.</returns>
        public Transform SpawnObject(ILevelObject objectToSpawn, Vector3 position, Quaternion rotation)
        {
            // update the object with the current level bounds.
            objectToSpawn.LevelBounds = _levelGeometry.LevelBounds;
            // save reference to the prefab, the spawned object is built off.
            Transform prefab = objectToSpawn.PrefabReference;
            // trigger NetworkObjectLifeCycle's SpawnObject method and save a reference to the new object.
            Transform newGameObjectInstance =
                NetworkObjectLifeCycle.SpawnObject(prefab, position, rotation);
            // get access to the LevelObject component of the new object
            LevelObject newObjectInstance = newGameObjectInstance.gameObject.GetComponent<LevelObject>();
            // register ObjectSpawnRequestedEventHandler for the new child object to spawn new objects
            // if the new spawned object has to.
            newObjectInstance.ObjectSpawnRequested += ObjectSpawnRequestedEventHandler;
            // register RemoveObject RemoveObjectDelegate to the child object, so that child object can remove works on
            // it's own.
            newObjectInstance.ObjectDestructionRequested += RemoveObject;
            // trigger every object which wants to know that a new level object has been added.
            if (LevelObjectSpawnedEvent != null)
            {
                // Subscribers are told before the object is added to the contained list, so a
                // GetLevelObjects call from a handler does not include it yet.
                LevelObjectSpawnedEvent(this,
                                        new LevelObjectSpawnedEventArgs(newGameObjectInstance.gameObject,
                                                                        newObjectInstance));
            }
            // add the new level object to the list of all level objects.
            AddContainedObject(newObjectInstance);
			// return reference to the new spawned prefab instance.
            return newGameObjectInstance;
        }

        /// <summary>
        /// Spawn a new level object, just at the position, with the given velocity.
        /// </summary>
        /// <param name="objectToSpawn">The object you want to spawn.</param>
        /// <param name="position">The x/y/z position of the object you want to spawn.</param>
        /// <param name="velocity">The velocity the object should take when spawning. If you want to
        /// spawn a asteroid with a velocity of 5m/sec in right direction, the velocity vectore must
        /// be like this: new Velocity(5, 0, 0)</param>
        /// <param name="rotation">The rotation (Unity euler angles) in which the object should get spawned.</param>
        /// <returns>The new unity object instance.</returns>
        public Transform SpawnObject(ILevelObject objectToSpawn, Vector3 position, Quaternion rotation, Vector3 velocity)
        {
            // spawn the new object like usual
            Transform newObjectInstance = SpawnObject(objectToSpawn, position, rotation);
            // access the unity rigidbody component of the new spawned object
            if (newObjectInstance.rigidbody)
            {
                // set the new velocity if it has a rigidbody.
                newObjectInstance.rigidbody.velocity = velocity;
            }
            else
            {
                // object don't has a rigidbody and therefor it can't work with a velocity!
                Debug.LogError(
                    "An object spawn with a given velocity was requested, " +
                    "but the spawned object doesn't has a rigidbody attached.");
            }
            // return the new unity instance.
            return newObjectInstance;
        }

        /// <summary>
        /// Remove a LevelObject from the current level, .
        /// 
		/// This method needs to be public, because when a contained level object wants to destroy itself,
		/// it needs a way to remove itself from this level.
		/// This method does everything to perform the remove operation. It automatically cleans up
		/// the object pool, of the object which will be removed will support object pooling.
        /// This includes: Deleting event handlers, removing object from any lists and destroying
        /// unity inernal object.
        /// </summary>
        /// <param name="objectToRemove">A reference to the object which should get removed.</param>
        public void RemoveObject(ILevelObject objectToRemove)
        {
            // do not listen for spawn object events anymore from the object which will be destroyed.
            objectToRemove.ObjectSpawnRequested -= ObjectSpawnRequestedEventHandler;
            // do not listen for RemoveObject RemoveObjectDelegate events anymore from the object which will be
            // destroyed.
            objectToRemove.ObjectDestructionRequested -= RemoveObject;
            // remove object from the list of all objects of this level.
            RemoveContainedObject(objectToRemove);
            // fire ObjectDestroyedEvent to notify all interested objects that a object has been destroyed.
            if (LevelObjectDestroyedEvent != null)
            {
                // The event passes the prefab's LevelObject, not the live instance, and the
                // position is read now because the game object is destroyed right after.
                LevelObjectDestroyedEvent(this,
                                          new LevelObjectDestroyedEventArgs(
                                              objectToRemove.PrefabReference.GetComponent<LevelObject>(),
                                              objectToRemove.GameObjectReference().transform.position));
            }
            // delete, destroy or recycle the unity internal object
            NetworkObjectLifeCycle.DestroyObject(objectToRemove.GameObjectReference());
            
			// if we have destroyed all mission critical objects, fire the AllMissionCriticalObjectsDestroyed event
            if (!AllMissionCriticalObjectsDestroyedEventTriggered && _missionCriticalObjects.Count == 0)
            {
                // The flag keeps the event to one firing until AddContainedObject adds a new
                // mission critical object and resets it.
                AllMissionCriticalObjectsDestroyedEventTriggered = true;
                if (AllMissionCriticalObjectsDestroyedEvent != null)
                {
                    AllMissionCriticalObjectsDestroyedEvent();
                }
            }
        }

        /// <summary>
        /// A variant of the RemoveObject() method which removes objects without firing the
        /// destroyed events.
        /// </summary>
        /// <param name="objectToRemove">A reference to the object which should get removed.</param>
        public void RemoveObjectWithoutFiringEvents(ILevelObject objectToRemove)
        {
            // do not listen for spawn object events anymore from the object which will be destroyed.
            objectToRemove.ObjectSpawnRequested -= ObjectSpawnRequestedEventHandler;
            // do not listen for RemoveObject RemoveObjectDelegate events anymore from the object which will be
            // destroyed.
            objectToRemove.ObjectDestructionRequested -= RemoveObject;
            // remove object from the list of all objects of this level.
            RemoveContainedObject(objectToRemove);
            // delete, desteoy or recycle the unity internal object
            NetworkObjectLifeCycle.DestroyObject(objectToRemove.GameObjectReference());
        }

        /// <summary>
        /// Get a reference to the currently active player ship. Active means that the current player ship is 
        /// inside a level and the player can control it.
        /// </summary>
        /// <returns>A reference to the currently active player ship.</returns>
        public IPlayerShip GetActivePlayerShip()
        {
            // Null until SpawnPlayerShip has run.
            return _currentlyActivePlayerShip;
        }

        /// <summary>
        /// Spawn the player ship inside the current level.
        /// </summary>
        /// <remarks>
        /// This method gets called by the level constructor.
        /// </remarks>
        public void SpawnPlayerShip()
        {
            //Spawn the player ship in the center of the map.
            Vector3 position = _levelGeometry.LevelBounds / 2f;
            // Euler angles (0, 0, 0) give the identity rotation; a default-constructed Quaternion
            // is all zeros and not a valid rotation on its own.
            Quaternion eulerRotation = new Quaternion();
            eulerRotation.eulerAngles = new Vector3(0, 0, 0);
            // use the SpawnObject() method to spawn the player ship.
            Transform playerShip = SpawnObject(_playerObjects.GetPlayerShip(), position, eulerRotation);
            // save a reference to unity version specific PlayerShipScript
            _currentlyActivePlayerShip = playerShip.gameObject.GetComponent<PlayerShip>();
        }

        /// <summary>
        /// Get a list of all objects which are currently contained by this level.
        /// </summary>
        /// <returns>A List of ILevelObject which references all objects which are in this level. Changes to this
        /// list will NOT take effect inside the level.</returns>
        public List<ILevelObject> GetLevelObjects()
        {
            // A copy is returned so callers can iterate it while objects are removed from the
            // level.
            return new List<ILevelObject>(_containedObjects);
        }
        #endregion

        /// <summary>
        /// Get or set the synchronized level operations.
        /// </summary>
        internal ILevelOperations LevelOperations
        {
            get { return _levelOperations; }
            set { _levelOperations = value; }
        }

        internal ILevelGeometry LevelGeometry
        {
            get { return _levelGeometry; }
            set { _levelGeometry = value; }
        }

        /// <summary>
        /// Get or set the ILevelLifeCycle implementation to spawn or destroy game objects.
        /// 
		/// This must not be changed during run time. This layer is responsible to hide (or take care of) all
        /// network related methods. Due to this fact, this class isn't able to tell if spawned objects have to be
        /// synchronized to other clients, unless this instance is network related and knows.
		/// This layer simply calls the SpawnObject method and doesn't appreciate if this object is used to
		/// display a graphic to the player, or synchronize the game object on other remote objects.
		/// 
		/// Instead, this server-client related message stuff have to be implemented and hidden in the 
		/// ILevelObjectLifeCycle implementation.
        /// The ILevelObjectLifeCycle instance which mirrors the SpawnObjectCommand from several clients
        /// must be synchronized. Otherwise, SpawnObjectCommands might conflict with each other.
        /// </summary>
        internal NetworkObjectLifeCycle NetworkObjectLifeCycle { get; set; }

        /// <summary>
        /// Construct a new level with a list of levels to generate that level from.
        /// </summary>
        /// <remarks>
        /// This constructor is only used by the LevelConstructor. Third parties don't have to use this constructor.
        /// </remarks>
		/// <param name="playerObjects">The player objects, we need to know them and will wrap a synchronizer around them, so we can get player objects from for example another thread.</param>
		/// <param name="enemyObjects">The enemy objects, we need to know them and will wrap a synchronizer around them, so we can get enemy objects from for example another thread.</param>
        /// <param name="specialObjects">The special objects, we need to know them and will wrap a synchronizer around them, so we can get special objects from for example another thread.</param>
        internal LevelObjects(IPlayerObjects playerObjects, IEnemyObjects enemyObjects, ISpecialObjects specialObjects)
        {
            _playerObjects = playerObjects;
            _enemyObjects = enemyObjects;
            _specialObjects = specialObjects;
        
            _containedObjects = new List<ILevelObject>();
            _missionCriticalObjects = new List<ILevelObject>();
        }

        /// <summary>
        /// Remove all LevelObjects from the current level, but don't fire their remove events.
        /// 
		/// This method is used to bring the level back to an empty state without firing the objects
		/// remove events.
        /// This method does everything to perform the remove operation. It automatically cleans up
        /// the object pool, of the object which will be removed will support object pooling.
        /// This includes: Deleting event handlers, removing object from any lists and destroying
        /// unity inernal object.
        /// </summary>
        internal void RemoveAllLevelObjects()
        {
			// remove all objects from the current contained objects list.
            List<ILevelObject> containedObjectsCopy = new List<ILevelObject>(_containedObjects);
            // Iterating the copy is required because RemoveObjectWithoutFiringEvents removes from
            // _containedObjects, which would break an enumeration of the list itself.
            foreach (ILevelObject levelObject in containedObjectsCopy)
            {
                RemoveObjectWithoutFiringEvents(levelObject);  
            }
            // The mission critical list is emptied by the removals above, but the triggered flag
            // is left as it was.
            _containedObjects.Clear();
        }

        /// <summary>
        /// Spawn asteroids at the beginning of the level.
        /// </summary>
        internal void SpawnAsteroidsForCurrentLevel()
        {
            // check if the levelOperations field was set correctly
            if (_levelOperations == null)
            {
                // Both dependencies are set after construction, so they are checked here rather
                // than in the constructor.
                throw new Exception("LevelOperations is null!");
            }
            // check if the enemeyObjects filed was set correctly
            if (_enemyObjects == null)
            {
                throw new Exception("EnemyObjects is null!");
            }
			//Get the current level, as an int to increase the number of asteroids per level.
            int numericLevel = _levelOperations.CurrentLevel();
			//Calculate the number of asteroids to spawn, using the base number of asteroids and the increase per level.
            int numberOfAsteroidsToSpawn = BaseNumberOfAsteroids + numericLevel * IncrementOfAsteroidsPerLevel;
			#region Spawn the asteroids
			//Loop through the number of asteroids we need to spawn.
            for (int counter = 0; counter < numberOfAsteroidsToSpawn; counter++)
            {
				//Get an asteroid to spawn.
                ILevelObject asteroidToSpawn =
                    _enemyObjects.GetRandomAsteroidForLevelOfDifficulty
                        (_levelOperations.GetCurrentLevelOfDifficulty());

                // The asteroid's largest extent is the sphere radius tested against existing
                // colliders, so larger asteroids need more empty space.
                float maxExtents = asteroidToSpawn.MaxExtents;
                Vector3 spawnPosition = new Vector3();
                try
                {
                    spawnPosition = FindFreeSpawnPosition(maxExtents);
                }
                catch(SpawningFailedException e)
                {
                    Debug.Log(e.StackTrace);
                    Debug.Log("No free spawn position for asteroid found. Asteroid will not be spawned.");
                    // A failed placement skips only this asteroid, so a crowded level may get
                    // fewer asteroids than computed.
                    continue;
                }

                // calculate the correct rotation.
                Quaternion eulerRotation = new Quaternion();
                // set default rotation to 0.
                eulerRotation.eulerAngles = new Vector3(0, 0, 0);

                // spawn the asteroid using the SpawnObject method.
                SpawnObject(asteroidToSpawn, spawnPosition, eulerRotation);
            }
			#endregion
        }

        /// <summary>
        /// Add new contained objects to the level.
        /// </summary>
        /// <param name="levelObject">The object which should get added.</param>
        internal void AddContainedObject(ILevelObject levelObject)
        {
            // Adding a mission critical object re-arms the all-destroyed event for the new set.
            if (levelObject.IsMissionCritical)
            {
                _missionCriticalObjects.Add(levelObject);
                AllMissionCriticalObjectsDestroyedEventTriggered = false;
            }
            
			// add new object to the list of all contained objects.
            _containedObjects.Add(levelObject);
        }

        /// <summary>
        /// Remove a object from the _containedObjects list.
        /// </summary>
        /// <param name="levelObject">The object which should get removed.</param>
        internal void RemoveContainedObject(ILevelObject levelObject)
        {
            // Removal of an object not in the lists is a no-op for List.Remove.
            if(levelObject.IsMissionCritical)
            {
                _missionCriticalObjects.Remove(levelObject);
            }
            _containedObjects.Remove(levelObject);
        }

        /// <summary>
        /// Remove all objects from current level, to bring the level to an emtpy state.
        /// </summary>
        internal void ClearLevel()
        {
            RemoveAllLevelObjects();
        }

        /// <summary>
        /// Find a free position to spawn an object.
        /// </summary>
        /// <remarks>
        /// This method checks if a randomly generated vector intersects an already existing
        /// physics object. If the vector doesn't intersect an existing object, the vector
        /// is returned. If no free position is found after SpawnNumberOfRetries tries,
        /// a SpawningFailedException is thrown.
        /// </remarks>
        internal Vector3 FindFreeSpawnPosition(float maxObjectExtends)
        {
            // Positions are uniform in [0, bounds) per axis, so spawns fall inside the level
            // rectangle starting at the origin; y is usually 0 because bounds.y is.
            int tryCounter = 0;
			//Take the one C# random of the spawn positions.
            System.Random rnd = SpawnPositionRandom;
            //Get the current level bounds from the LevelGeometry.
            Vector3 levelBounds = _levelGeometry.LevelBounds;
            //Try until we have tried a maximum of number of retries.
            while (tryCounter < SpawnNumberOfRetries)
            {
				//Increment the number of time we have tried to spawn the object in question.
                tryCounter++;
                //Create our vector with the current level bounds in mind.
                Vector3 trialVector = new Vector3((float)rnd.NextDouble() * levelBounds.x,
                                                  (float)rnd.NextDouble() * levelBounds.y,
                                                  (float)rnd.NextDouble() * levelBounds.z);
                //Check if the position conflicts with any objects.
                if (!Physics.CheckSphere(trialVector, maxObjectExtends))
                {
					//If not, set it as the spawn position.
                    return trialVector;
                }
            }
            // Reached only after SpawnNumberOfRetries positions all overlapped a collider.
            throw new SpawningFailedException();
        }
        #region Arguments and delegates.
        /// <summary>
        /// Delegate which is used to notify that a ILevelObject has been spawned.
        /// </summary>
        public delegate void LevelObjectSpawnedEventHandler(object sender, LevelObjectSpawnedEventArgs e);
        /// <summary>
        /// Delegate which is used to notify that a ILevelObject has been destroyed.
        /// </summary>
        public delegate void LevelObjectDestroyedEventHandler(object sender, LevelObjectDestroyedEventArgs e);
        /// <summary>
        /// Delegate which is used to notify that all mission critical objects have been destroyed.
        /// </summary>
        public delegate void AllMissionCriticalObjectsDestroyedEventHandler();
        #endregion
    }
    

    /// <summary>
    /// Provides event-notification if a new object has been spawned in the level.
    /// </summary>
    public class LevelObjectSpawnedEventArgs : EventArgs
    {
        /// <summary>
        /// Get the unity internal reference of the new spawned object.
        /// </summary>
        public GameObject GameObjectInstance { get; private set; }
        /// <summary>
        /// Get the ILevelObject instance of the newly spawned object.
        /// </summary>
        public ILevelObject LevelObjectInstance { get; private set; }
        /// <summary>
        /// Create the event information for all objects wanting to know if a new object has been
        /// spawned.
        /// </summary>
        /// <param name="gameObjectInstance">The new spawned object reference.</param>
        /// <param name="levelObjectInstance">The corrosponding level object reference. The gameObjectInstance is based
        ///     off the levelObjectInstance.</param>
        internal LevelObjectSpawnedEventArgs(GameObject gameObjectInstance, ILevelObject levelObjectInstance)
        {
            GameObjectInstance = gameObjectInstance;
            LevelObjectInstance = levelObjectInstance;
        }
    }

    /// <summary>
    /// Provides event-notification if an object gets destroyed.
    /// </summary>
    public class LevelObjectDestroyedEventArgs : EventArgs
    {
        /// <summary>
        /// Get the ILevelObject reference of the destroyed object.
        /// </summary>
        public ILevelObject LevelObject { get; private set; }
        /// <summary>
        /// LevelObject destroy methods need to save the objects last position, because
        /// the object is already destroyed and the position is no longer accessible.
        /// </summary>
        public Vector3 LastPosition { get; private set; }
        /// <summary>
        /// Create the event information for all objects wanting to know if a object gets destroyed.
        /// </summary>
        /// <param name="levelObject">The ILevelObject of the object which gets destroyed.</param>
        /// <param name="lastPosition">The last position we can access when the object gets destroyed.</param>
        internal LevelObjectDestroyedEventArgs(ILevelObject levelObject, Vector3 lastPosition)
        {
            LevelObject = levelObject;
            LastPosition = lastPosition;
        }
    }

    /// <summary>
    /// If object spawn takes too long, a SpawningFailedException gets thrown.
    /// </summary>
    public class SpawningFailedException : Exception
    {
        /// <summary>
        /// Construct a new exception, thrown in a spawn failed case.
        /// </summary>
        public SpawningFailedException() : base()
        {            
        }
    }
}
