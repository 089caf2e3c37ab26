using ItemPool;
using System.Collections.Generic;
using ObjectPool;
using UnityEngine;

namespace UnityEditorFassade
{
    /// <summary>
    /// It is the result of a conscious decision, to make this a struct and not a class. It is to prevent the fassade vars getting passed another time down the constructor chain and
    /// instead of a new reference, a new instance gets created. When we pass this down the constructor chain, it should ALWAYS be referring to the base settings in the current level settings.
    /// </summary>
    public struct FassadeVars
    {
        /// <summary>
        /// Holds every setting the facade needs. The struct is copied on each pass, but the lists
        /// and dictionaries inside it are still shared references, so changing their contents shows
        /// up in every copy.
        /// </summary>
        public FassadeVars(List<IItem> weaponItems, List<IItem> utilityItems, int baseNumberOfAsteroids,
            int levelOfDifficultyIncreaseFrequency, int asteroidsIncreasePerLevel, int nextLevelSizeIncrease, float pointsComboIntervall, Vector3 minimumLevelSize,
            IPlayerShip defaultPlayerShip, Dictionary<string, IPlayerShip> playerShips, Dictionary<LevelOfDifficulty, List<IAsteroid>> asteroids)
            : this()
        {
            WeaponItems = weaponItems;
            UtilityItems = utilityItems;

            BaseNumberOfAsteroids = baseNumberOfAsteroids;
            LevelOfDifficultyIncreaseFrequency = levelOfDifficultyIncreaseFrequency;
            AsteroidsIncreasePerLevel = asteroidsIncreasePerLevel;
            NextLevelSizeIncrease = nextLevelSizeIncrease;
            PointsComboIntervall = pointsComboIntervall;
            MinimumLevelSize = minimumLevelSize;
            DefaultPlayerShip = defaultPlayerShip;
            PlayerShips = playerShips;
            Asteroids = asteroids;

        }

        /// <summary>
        /// Asteroid count for the first level. The Constructor copies it into the level objects and
        /// does not read it from here again.
        /// </summary>
        public int BaseNumberOfAsteroids { get; private set; }

        public int LevelOfDifficultyIncreaseFrequency { get; private set; }

        public int AsteroidsIncreasePerLevel { get; private set; }
        public int NextLevelSizeIncrease { get; private set; }

        /// <summary>
        /// Passed straight to System.Timers.Timer, so the unit is milliseconds. A value of 0 or
        /// less makes the Timer constructor throw.
        /// </summary>
        public float PointsComboIntervall { get; private set; }

        /// <summary>
        /// The Constructor assigns this to LevelGeometry.MinimumLevelBounds once, at construction.
        /// </summary>
        public Vector3 MinimumLevelSize { get; private set; }
        public IPlayerShip DefaultPlayerShip { get; private set; }
        public Dictionary<string, IPlayerShip> PlayerShips { get; private set; }
        public Dictionary<LevelOfDifficulty, List<IAsteroid>> Asteroids { get; private set; }

        public List<IItem> WeaponItems { get; private set; }
        public List<IItem> UtilityItems { get; private set; }
    }
}
