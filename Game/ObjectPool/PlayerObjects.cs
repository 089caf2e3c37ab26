/*
 * Looks up player ships by name in the caller's dictionary, with the default ship always stored
 * under the key "default".
 */
using System;
using System.Collections.Generic;

namespace ObjectPool {
	internal class PlayerObjects : IPlayerObjects {
		private Dictionary<string, IPlayerShip> _playerShips;
		
		internal PlayerObjects (IPlayerShip defaultShip, Dictionary<string, IPlayerShip> playerShips) {
			this._playerShips = playerShips;
			// Writes into the passed dictionary itself and replaces any ship already stored under
			// "default". GetPlayerShip() relies on this entry.
			this._playerShips["default"] = defaultShip;
		}
		
		public ILevelObject GetPlayerShip () {
			return _playerShips["default"];
		}
		
		public ILevelObject GetPlayerShip (string playerShipClassName) {
			if (_playerShips.ContainsKey (playerShipClassName) == false) {
				// An unknown name throws instead of falling back to the default ship.
				throw new ArgumentException ("Wanted playership class: " + playerShipClassName + " is unknown.");
			}
			return _playerShips[playerShipClassName];
		}
	}
}
