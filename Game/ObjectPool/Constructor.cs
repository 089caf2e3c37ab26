using System.Collections.Generic;

namespace ObjectPool {
	/// <summary>
	/// Class that provides the interfaces to access the internal classes.
	/// </summary>
	public class Constructor {
		/// <summary>
		/// Interface touching to the player ships.
		/// </summary>
		public IPlayerObjects PlayerObjectsInterface;
		/// <summary>
		/// Interface touching to the enemies.
		/// </summary>
		public IEnemyObjects EnemyObjectsInterface;
		/// <summary>
		/// Interface touching to other objects.
		/// </summary>
		public ISpecialObjects SpecialObjectsInterface;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectPool.Constructor"/> class.
		/// </summary>
		/// <param name="defaultPlayerShip">The default <code>IPlayerShip</code>.</param>
		/// <param name="playerShips">The other available player ships.</param>
		/// <param name="asteroids">The available asteroids for enemies.</param>
		public Constructor(IPlayerShip defaultPlayerShip, Dictionary<string, IPlayerShip> playerShips,
									Dictionary<LevelOfDifficulty, List<IAsteroid>> asteroids) {
			// Neither the dictionary nor the default ship is checked here; EnemyObjects throws if
			// the asteroids lack an easy entry.
			PlayerObjectsInterface = new PlayerObjects(defaultPlayerShip, playerShips);
			// SpecialObjectsInterface is not set here and stays null.
			EnemyObjectsInterface = new EnemyObjects(asteroids);
		}
	}
}
