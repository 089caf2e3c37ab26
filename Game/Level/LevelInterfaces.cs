using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPool;
namespace Level
{
    /// <summary>
    /// Wraps all methods which have to be called by external or when UI gets requested.
    /// </summary>
    public interface ILevelOperations
    {
        /// <summary>
        /// Get or set the level of difficulty increase frequency. When this LevelOfDifficultyIncreaseFrequency is
        /// set to 5, then the level of difficulty will be increased after 5 levels if LoadNextLevel() has been called
        /// 5 times. Must be higher than 0.
        /// </summary>
        /// <value>If the values is higher than 0. If not, then a ArgumentException is thrown.</value>
        int LevelOfDifficultyIncreaseFrequency { get; set; }

        /// <summary>
        /// Show the current level.
        /// </summary>
        /// <returns>The current level, as a int.</returns>
        int CurrentLevel();

        /// <summary>
        /// If we have finished the current level and are wanna start a new one, this method is the only way
        /// to load a new level.
        /// </summary>
        void LoadNextLevel();

        /// <summary>
        /// Load the first level. Currently used to restart the map when the player has destroyed all objects.
        /// </summary>
        void LoadFirstLevel();

        /// <summary>
        /// Get the current level of difficulty. This is useful for properly selecting asteroids for
        /// the level.
        /// </summary>
        /// <returns>A enum with several level of difficulty options like "nice", "medium" or "hell".</returns>
        ObjectPool.LevelOfDifficulty GetCurrentLevelOfDifficulty();
    }

    /// <summary>
    /// Wraps all methods which have to be called by external or when UI gets requested or when the player ship
    /// or other ship requests to spawn objects.
    /// </summary>
    public interface ILevelObjects
    {
        #region Events
        /// <summary>
        /// Gets fired, when a new level object has been added to this level.
        /// </summary>
        event LevelObjects.LevelObjectSpawnedEventHandler LevelObjectSpawned;
        /// <summary>
        /// Gets fired, when a level object has been removed from this level.
        /// </summary>
        event LevelObjects.LevelObjectDestroyedEventHandler LevelObjectDestroyed;
        /// <summary>
        /// Gets fired when all mission critical items have been destroyed.
        /// </summary>
        event LevelObjects.AllMissionCriticalObjectsDestroyedEventHandler AllMissionCriticalObjectsDestroyed;
        #endregion
		#region Level Initialization
        /// <summary>
        /// Get or set the minimal number of asteroids to spawn for current level.
        /// The spawn pattern can be explained like this: 
        /// BaseNumberOfAsteroids + current level * IncrementOfAsteroidsPerLevel
        /// </summary>
        /// <value>
        /// A normal positiv integer (0 or greater) must be passed in order to get accepted. Negative numbers might have
        /// strange effects.</value>
        int BaseNumberOfAsteroids { get; set; }
        /// <summary>
        /// Get or set the number of asteroids which are added per level.
        /// The spawn patterns can be explained like this: 
        /// BaseNumberOfAsteroids + current level * IncrementOfAsteroidsPerLevel
        /// </summary>
        /// <value>
        /// IncrementOfAsteroidsPerLevel can be a positive or negative integer.</value>
        int IncrementOfAsteroidsPerLevel { get; set; }

        #endregion
        /// <summary>
        /// Spawn a new player ship object.
        /// <remarks>
        /// This method calls the unity internal spawn object methods.
        /// </remarks>
        /// </summary>
        void SpawnPlayerShip();
        /// <summary>
        /// Get a reference to the player ship which is owned by the client.
        /// <remarks>
        /// This method is only useful for player ship owners.
        /// </remarks>
        /// </summary>
        /// <returns>A reference to the player ship of the client.</returns>
        ObjectPool.IPlayerShip GetActivePlayerShip();
        /// <summary>
        /// Get all objects we know about inside this level.
        /// </summary>
        List<ObjectPool.ILevelObject> GetLevelObjects();

        /// <summary>
        /// Trigger a object spawn event (a new object gets spawned).
        /// Spawned objects get added to the current level.
        /// Object spawn events also contain additional information like Rotation and
        /// velocity, for spawning ObjectToSpawn.
        /// </summary>
        /// <param name="objectToSpawn">The object which should get spawned.</param>
        /// <param name="position">Position of the object about to spawn.</param>
        /// <param name="rotation">Rotation which should the new spawned object should use.</param>
        Transform SpawnObject(ILevelObject objectToSpawn, Vector3 position, Quaternion rotation);
    }
 
    /// <summary>
    /// Wraps methods and communication between level and constructor class <see cref="Constructor"/>.
    /// </summary>
    public interface ILevelGeometry
    {
        /// <summary>
        /// Get or set the minimum level bounds. This will be also the maximum level bounds if not further
        /// changed by using the level geometry.
        /// </summary>
        Vector3 MinimumLevelBounds { get; set; }

        /// <summary>
        /// Get level boundaries.
        /// Returned vectors contain the x and z coordinate of the maximum borders of the level.
        /// </summary>
        Vector3 LevelBounds { get; }
    }
}
