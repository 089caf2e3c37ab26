/*
 * Level-facing front that loads levels, spawns the player ship and reports level geometry and
 * objects, passing each call to the level interfaces it was given. It re-raises the level objects'
 * spawned, destroyed and mission-critical events with itself as sender, so listeners only need
 * this object. After each load or spawn it reads the active ship back from the level objects and
 * hands it to PlayerInput, which keeps that ship for buying items and upgrades.
 */
using UnityEngine;
using System.Collections.Generic;
using ObjectPool;
using Level;
using ShopSystem;
using ItemPool;

namespace UnityEditorFassade
{
    // All methods, that actively control something in the game, go here.
    internal class LevelControls : ILevelControls
    {

        #region Members
        private readonly PlayerInput _playerInput;
        private readonly ILevelGeometry _levelGeometry;
        private readonly ILevelOperations _levelOperations;
        private readonly ILevelObjects _levelObjects;
        private readonly ISellItems _sellItems;
        private readonly IItemTransactions _itemTransactions;

        /// <summary>
        /// Holds the ship last handed to PlayerInput; it is refreshed only by the load and spawn
        /// methods below.
        /// </summary>
        private IPlayerShip _activePlayerShip;
        #endregion

       #region Events
        public event LevelObjects.LevelObjectSpawnedEventHandler LevelObjectSpawned;
        public event LevelObjects.LevelObjectDestroyedEventHandler LevelObjectDestroyed;
        public event LevelObjects.AllMissionCriticalObjectsDestroyedEventHandler AllMissionCriticalObjectsDestroyed;

        /// <summary>
        /// Each handler does nothing when no one has subscribed; otherwise it forwards the same
        /// event arguments with this object as the sender.
        /// </summary>
        private void LevelObjectSpawnedEventHandler(object sender, LevelObjectSpawnedEventArgs e)
        {
            if (LevelObjectSpawned != null)
                LevelObjectSpawned(this, e);
        }
        private void LevelObjectDestroyedEventHandler(object sender, LevelObjectDestroyedEventArgs e)
        {
            if (LevelObjectDestroyed != null)
                LevelObjectDestroyed(this, e);
        }
        private void AllMissionCriticalObjectsDestroyedEventHandler()
        {
            if (AllMissionCriticalObjectsDestroyed != null)
                AllMissionCriticalObjectsDestroyed();
        }
        #endregion Events

        #region Constructor
        public LevelControls(PlayerInput playerInput, ILevelGeometry levelGeometry, ILevelOperations levelOperations, ILevelObjects levelObjects, 
            ISellItems sellItems, IItemTransactions itemTransactions)
        {
            _playerInput = playerInput;
            _levelGeometry = levelGeometry;
            _levelOperations = levelOperations;
            _levelObjects = levelObjects;
            _sellItems = sellItems;
            _itemTransactions = itemTransactions;
            // Subscribing here lets events from the level objects reach this class's listeners
            // from construction on, including those raised during the first load.
            _levelObjects.AllMissionCriticalObjectsDestroyed += AllMissionCriticalObjectsDestroyedEventHandler;
            _levelObjects.LevelObjectSpawned += LevelObjectSpawnedEventHandler;
            _levelObjects.LevelObjectDestroyed += LevelObjectDestroyedEventHandler;
        }
        #endregion Constructor

        #region ILevelControls Members
        public Vector3 LevelBounds
        {
            get { return _levelGeometry.LevelBounds; }
        }

        public List<ILevelObject> LevelObjects
        {
            get { return _levelObjects.GetLevelObjects(); }
        }

        public void SpawnNewPlayerShip()
        {
            _levelObjects.SpawnPlayerShip();
            // The ship is read back after spawning because SpawnPlayerShip returns nothing.
            // Without pushing it to PlayerInput, purchases and upgrades would act on the previous
            // ship or on none.
            _activePlayerShip = _levelObjects.GetActivePlayerShip();
            _playerInput.ActivePlayerShip = _activePlayerShip;
        }

        public void LoadFirstLevel()
        {
            // This is the same hand-over as in SpawnNewPlayerShip. It is done after the load so
            // that PlayerInput gets the ship of the new level.
            _levelOperations.LoadFirstLevel();
            _activePlayerShip = _levelObjects.GetActivePlayerShip();
            _playerInput.ActivePlayerShip = _activePlayerShip;
        }

        public void LoadNextLevel()
        {
            _levelOperations.LoadNextLevel();
            _activePlayerShip = _levelObjects.GetActivePlayerShip();
            _playerInput.ActivePlayerShip = _activePlayerShip;
        }

        public void LoadMainMenue()
        {
        }
        #endregion ILevelControls Members

        
    }
}
