using System;

namespace Level
{
	/// <summary>
	/// Actions which have to be executed frequently while actually playing/running the level.
	/// Doesn't contain any generation related methods.
	/// For example make available the current level, or load next level.
	/// </summary>
    internal class LevelOperations : ILevelOperations
	{
        private bool _levelChangeInProgress;
		/// <summary>
		/// The LevelObjects, because we need LevelOperations to tell the LevelObjects to ClearLevel and to SpawnAsteroids.
		/// </summary>
        private LevelObjects _levelObjects;
		/// <summary>
		/// The LevelGeometry, because we need LevelOperations to tell the LevelGeometry to GenerateNewLevelBounds
		/// </summary>
        private LevelGeometry _levelGeometry;
		/// <summary>
		/// Get or set the next level size increase. This is an Int which tells how many (levelSizeIncrease * levelNumber) the next level is bigger than the current level.
		/// </summary>
		/// <value>The next level size increase.</value>
        public int NextLevelSizeIncrease { get; set; }
		/// <summary>
		/// Set the LevelObjects, to which we will have direct access.
		/// </summary>
        internal LevelObjects LevelObjects
        {
            get { return _levelObjects; }
            set { _levelObjects = value; }
        }
		/// <summary>
		/// Set the LevelGeometry, to which we will have direct access.
		/// </summary>
        internal LevelGeometry LevelGeometry
        {
            get { return _levelGeometry; }
            set { _levelGeometry = value; }
        }
		/// <summary>
		/// Indicates after how many actual levels, the level of difficulty increases.
		/// </summary>
        private int _levelOfDifficultyIncreaseFrequency = 5;
		/// <summary>
		/// The number of the current level.
		/// </summary>
        private int _currentLevel = 1;

		/// <summary>
		/// Construct a new LevelOperations.
		/// </summary>
        internal LevelOperations()
		{
            // Starts at 0 so the first LoadNextLevel call moves to level 1; this overrides the
            // field initializer of 1.
            _currentLevel = 0;
		}


        /// <summary>
        /// Get or set after how many levels the level of difficulty increases.
        /// </summary>
        /// <exception cref="System.ArgumentException">Difficulty increase frequency must be >= 1 otherwise this exception
        ///     gets thrown.</exception>
        public int LevelOfDifficultyIncreaseFrequency
        {
            get { return _levelOfDifficultyIncreaseFrequency; }
            set
            {
                if(value < 1)
                {
                    throw new ArgumentException("The increase in difficulty per level must be >= 1!");
                }
                _levelOfDifficultyIncreaseFrequency = value;
            }
        }

        #region Interface methods
        /// <summary>
		/// Get the current level, as a number.
		/// </summary>
		/// <returns>The current level</returns>
		public int CurrentLevel()
		{
			return _currentLevel;
		}
 

        /// <summary>
        /// Get the current level of difficulty
        /// </summary>
        /// <returns>The current level of dificulty</returns>
        public ObjectPool.LevelOfDifficulty GetCurrentLevelOfDifficulty()
        {
            // Level 1 always gets the easiest value regardless of the frequency.
            if(_currentLevel == 1)
            {
                return ObjectPool.LevelOfDifficulty.easy;
            }
            Array levelOfDifficultyArray = Enum.GetValues(typeof(ObjectPool.LevelOfDifficulty));
            int numberOfEnumValues = levelOfDifficultyArray.Length;
            // avoid Divison by 0 if we should accidentaly pass a _levelOfDifficultyIncreaseFrequency of 0.
            int calculatedEnumValue;
            try
            {
                /// Level of difficulty is calculated looking at the current level and dividing
                /// it by how many levels to advance in order to increase the difficulty.
                calculatedEnumValue = (int) UnityEngine.Mathf.Floor(CurrentLevel()/_levelOfDifficultyIncreaseFrequency);

            }
            catch (DivideByZeroException)
            {
                calculatedEnumValue = 0;
            }
            ObjectPool.LevelOfDifficulty levelOfDifficultyToReturn;
            // Levels past the last enum value stay at the last value; with 3 values and frequency
            // 5, level 20 gives 4, clamped to 2.
            if(calculatedEnumValue > (numberOfEnumValues - 1))
            {
                levelOfDifficultyToReturn = (ObjectPool.LevelOfDifficulty) (numberOfEnumValues - 1);
            }
            else
            {
                levelOfDifficultyToReturn = (ObjectPool.LevelOfDifficulty) calculatedEnumValue;
            }
            return levelOfDifficultyToReturn;
        }

        /// <summary>
        /// Load the next level.
        /// This is the only method which has to be called to advance to the next level.
        /// This method handles all necessary steps to load the next level like:
        /// - Increase level counter
        /// - Clear old level
        /// - Generate new level bounds
        /// - Spawn the player ship and the asteroids
        /// </summary>
        /// <remarks>
        /// Has to be called by the InputHandler.
        /// </remarks>
        public void LoadNextLevel()
        {
            // Calls made while a level change is running, for example from events raised during
            // spawning, are ignored rather than nested.
            if (!_levelChangeInProgress)
            {
                // prohibit loading a new level until this one has completely finished.
                _levelChangeInProgress = true;
                // increment the levelcounter.
                _currentLevel++;
                GenerateNewLevel(_currentLevel);
                // allow level change (after this one is loaded).
                _levelChangeInProgress = false;
            }
        }

        /// <summary>
        /// Load the first level.
        /// </summary>
        /// <remarks>
        /// Has to be called by the InputHandler.
        /// </remarks>
        public void LoadFirstLevel()
        {
            if(!_levelChangeInProgress)
            {
                _levelChangeInProgress = true;
                _currentLevel = 1;
                GenerateNewLevel(_currentLevel);
                _levelChangeInProgress = false;
            }
        }
        
        private void GenerateNewLevel(int lvlNumber)
        {
            // The old objects are cleared before new bounds are set, and bounds are set before
            // spawning, because spawn positions and each object's LevelBounds use the current
            // bounds.
            _levelObjects.ClearLevel();
            // generate new level bounds for this level.
            _levelGeometry.GenerateNewLevelBounds(lvlNumber*NextLevelSizeIncrease);
            // next add the player ship to the level.
            _levelObjects.SpawnPlayerShip();
            // now spawn asteroids.
            _levelObjects.SpawnAsteroidsForCurrentLevel();
        }
        # endregion
    }
}
