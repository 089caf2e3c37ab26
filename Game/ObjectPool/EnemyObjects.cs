/*
 * Picks a random asteroid for a requested difficulty from a dictionary of asteroid lists that the
 * constructor checks once and then keeps. The constructor rejects a missing or empty easy entry,
 * null lists and null asteroids. A lookup for a level with no entry, or with an empty list, steps
 * down one level at a time until it reaches a level that has asteroids.
 */
using System;
using System.Collections.Generic;

namespace ObjectPool {
	internal class EnemyObjects : IEnemyObjects {
		private Random _random;
		private Dictionary<LevelOfDifficulty, List<IAsteroid>> _asteroids;
		
		internal EnemyObjects (Dictionary<LevelOfDifficulty, List<IAsteroid>> asteroids) {
			if (asteroids == null) {
				throw new ArgumentException ("asteroids-dictionary must not be null!");
			}
			if (!asteroids.ContainsKey (LevelOfDifficulty.easy)) {
				throw new ArgumentException ("The asteroids-dictionary must contain at least one asteroid for the lowest difficulty level!");
			}
			if (asteroids[LevelOfDifficulty.easy] == null) {
				throw new ArgumentException ("The asteroids-dictionary must contain at least one asteroid for the lowest difficulty level!");
			}
			if (asteroids[LevelOfDifficulty.easy].Count == 0) {
				throw new ArgumentException ("The asteroids-dictionary must contain at least one asteroid for the lowest difficulty level!");
			}
			
			foreach (List<IAsteroid> l in asteroids.Values) {
				if (l == null) {
					throw new NullReferenceException ("A value for the asteroids is null!");
				}
				
				foreach (IAsteroid a in l) {
					if (a == null) {
						throw new NullReferenceException ("A reference to an Asteroid is null!");
					}
				}
			}
			
			this._asteroids = asteroids;
		}
		
		/// <summary>
		/// Each fallback lowers the enum value by one, so a request for level 2 with no entry tries
		/// level 1 next. _random is created on the first call and reused afterwards.
		/// </summary>
		public IAsteroid GetRandomAsteroidForLevelOfDifficulty (LevelOfDifficulty difficulty) {
			if (!_asteroids.ContainsKey (difficulty)) {
				return GetRandomAsteroidForLevelOfDifficulty (difficulty - 1);
			}
			
			List<IAsteroid> asteroidList = _asteroids[difficulty];
			if (asteroidList.Count == 0 && difficulty > 0) {
				return GetRandomAsteroidForLevelOfDifficulty (difficulty - 1);
			}
			
			if (_random == null) {
				_random = new Random ();
			}
			// Next(Count) returns 0 to Count-1, so every asteroid in the chosen list is equally
			// likely.
			int index = _random.Next (asteroidList.Count);
			return asteroidList[index];
		}
	}
}
