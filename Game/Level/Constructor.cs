using UnityEngine;
using ObjectPool;

namespace Level
{
	/// <summary>
	/// Wires the level services together once and exposes them only through their interfaces;
	/// callers never see the concrete classes.
	/// </summary>
	public class Constructor
	{
	    public ILevelOperations LevelOperationsInterface;
		public ILevelObjects LevelObjectsInterface;
	    public ILevelGeometry LevelGeometryInterface;
		
		/// <summary>
		/// Get or set the interface which is used to spawn/get player objects.
		/// We need to know PlayerObjects in many (not only constructor) methods, so give the LevelConstructor an interface to PlayerObjects.
		/// </summary>
		/// <value>The player objects.</value>
        public IPlayerObjects PlayerObjectsInterface { private get; set; }
        /// <summary>
        /// Get or set the interface which is used to spawn/get special objects.
        /// We need to know SpecialObjects in many (not only constructor) methods, so give the LevelConstructor an interface to SpecialObjects.
        /// </summary>
        /// <value>The special objects.</value>
        public ISpecialObjects SpecialObjectsInterface { private get; set; }
		
		public Constructor(IPlayerObjects playerObjects, IEnemyObjects enemyObjects, ISpecialObjects specialObjects,
            int levelOfDifficultyIncreaseFrequency, int nextLevelSizeIncrease)
		{
			PlayerObjectsInterface = playerObjects;
            SpecialObjectsInterface = specialObjects;
		
		    // The four parts reference each other, so all are created first and linked afterwards;
		    // linking in the constructors would need objects that do not exist yet.
		    LevelOperations levelOperations = new LevelOperations();
		    LevelGeometry levelGeometry = new LevelGeometry();
		    LevelObjects levelObjects = new LevelObjects(playerObjects, enemyObjects, specialObjects);
		    NetworkObjectLifeCycle networkObjectLifeCycle = new NetworkObjectLifeCycle();

            // This setter throws ArgumentException for values below 1, so a bad frequency fails
            // here, before any level is loaded.
            levelOperations.LevelOfDifficultyIncreaseFrequency = levelOfDifficultyIncreaseFrequency;
            levelOperations.NextLevelSizeIncrease = nextLevelSizeIncrease;
            
		    levelOperations.LevelGeometry = levelGeometry;
		    levelOperations.LevelObjects = levelObjects;

            levelObjects.LevelOperations = levelOperations;
		    levelObjects.LevelGeometry = levelGeometry;
		    levelObjects.NetworkObjectLifeCycle = networkObjectLifeCycle;

            networkObjectLifeCycle.LevelObjects = levelObjects;

		    LevelOperationsInterface = levelOperations;
		    LevelObjectsInterface = levelObjects;
		    LevelGeometryInterface = levelGeometry;
		}
	}
}
