using System;
using UnityEngine;

namespace Level
{
    /// <summary>
    /// A class which can be used to get information about level size and bounds.
    /// This class will be constructed by the LevelConstructor, don't think about using it's constructor.
    /// </summary>
    internal class LevelGeometry : ILevelGeometry
    {
        /// <summary>
        /// The current level bounds.
        /// </summary>
        /// <remarks>
        /// The level bounds vector contains the x and z dimensions of the level plane.
        /// <code>
        /// Vector3 levelBounds = new Vector3;
        /// levelBounds.x = 100;
        /// levelBounds.z = 200;
        /// // This contains the level dimensions: 100 x 200
        /// </code>
        /// </remarks>
        internal static Vector3 _currentLevelBounds;
		/// <summary>
		/// The minimum level bounds.
		/// The minimum level bounds vector contains the x and z dimensions of the level plane when the player is playing level 1.
		/// </summary>
        private Vector3 _minimumLevelBounds = new Vector3(30f, 0f, 30f);
    
		/// <summary>
		/// Construct a new LevelGeometry.
		/// </summary>
		public LevelGeometry()
		{
			// Bounds are set at once so LevelBounds is never left at its zero default; with range
			// 0 they equal the minimum bounds, 30 x 30.
			GenerateNewLevelBounds(0);
		}
		
		/// <summary>
		/// Generate a random level bounds vector which is getting calculated as followed:
		/// Vector3 MinimumLevelBounds plus Vector3 range.x/z plus random Vector3 x/z values between 0 and range.
		/// </summary>
		/// <param name="range">The range in which the level may have a higher x/z bounds value. Must be 0 or higher,
		/// otherwise a ArgumentException gets thrown. 0 means there is no added range.</param>
		/// <exception cref="System.ArgumentException">When the range parameter is negative.</exception>
        internal void GenerateNewLevelBounds(int range)
        {
            // A negative range would make rnd.Next(range + 1) throw or shrink the level below its
            // minimum, so it is rejected up front.
            if (range < 0)
            {
                throw new ArgumentException("When generating new level bounds, the range must not be negative!");
            }
            // A new System.Random is seeded from the clock, so two calls made close together can
            // produce the same bounds.
            System.Random rnd = new System.Random();
            // Result per axis lies in [minimum + range, minimum + 2 * range]; with minimum 30 and
            // range 10, x is between 40 and 50. Next(range + 1) makes the upper end inclusive. The
            // y component stays at the minimum's y.
            _currentLevelBounds = _minimumLevelBounds + new Vector3(range, 0, range) + 
                new Vector3(rnd.Next(range + 1), 0, rnd.Next(range + 1));
        }
        #region Interface methods

        /// <summary>
        /// Get or set the minimum level bounds, which are the base for the GenerateNewLevelBounds() method
        /// <see cref="GenerateNewLevelBounds(int)"/>
        /// </summary>
        public Vector3 MinimumLevelBounds
        {
            get { return _minimumLevelBounds; }
            // Changing the minimum has no effect until the next GenerateNewLevelBounds call.
            set { _minimumLevelBounds = value; }
        }

        /// <summary>
        /// Get the level bounds. The level bounds are generated using the GenerateNewLevelBounds()
        /// method. The level bounds returned by this propery are garanteed to be >= the MinimumLevelBounds.
        /// </summary>
        /// <value>The level bounds.</value>
        public Vector3 LevelBounds
        {
            get { return _currentLevelBounds; }
            // Writes the static field, so every LevelGeometry instance and Tools see the new
            // bounds.
            internal set { _currentLevelBounds = value; }
        }
        #endregion
    }

}
