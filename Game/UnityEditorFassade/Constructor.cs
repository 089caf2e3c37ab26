/*
 * Builds the game's subsystems from one set of settings, wires them together and exposes three
 * fronts to the game: player input, level controls and score. The item pool and the object pool
 * are built first because the shop system and the level system take their interfaces as
 * constructor arguments. Asteroid counts and the minimum level size are then written onto the
 * level interfaces. The fronts receive those same interfaces, so every front works on the same
 * level, shop and pool instances.
 */
using Level;
using ItemPool;
using ObjectPool;
using ShopSystem;
using UnityEngine;

namespace UnityEditorFassade
{
    public class Constructor
    {
        private ItemPool.Constructor _itemPoolConstructor;
        private Level.Constructor _levelConstructor;
        private ObjectPool.Constructor _objectPoolConstructor;
        private ShopSystem.Constructor _shopSystemConstructor;

        #region Interface References
        private ILevelGeometry LevelGeometry { get; set; }
        private IEnemyObjects EnemyObjects { get; set; }
        private ILevelObjects LevelObjects { get; set; }
        private ILevelOperations LevelOperations { get; set; }
        private IMoney Money { get; set; }
        private IItemTransactions ItemTransactions { get; set; }
        private ISellItems SellItems { get; set; }
        #endregion

        #region Interface implementation
        public IPlayerInput PlayerInput { get; private set; }
        public ILevelControls LevelControls { get; private set; }
        public IScore Score { get; private set; }
        #endregion 

        #region Construction
        public Constructor(FassadeVars vars)
        {
            _itemPoolConstructor = new ItemPool.Constructor(vars.WeaponItems, vars.UtilityItems);
            _objectPoolConstructor = new ObjectPool.Constructor(vars.DefaultPlayerShip, vars.PlayerShips, vars.Asteroids);
            // The level system receives the pool's player, enemy and special object interfaces, so
            // it spawns from the same pool instance this class keeps.
            _levelConstructor = new Level.Constructor(_objectPoolConstructor.PlayerObjectsInterface, _objectPoolConstructor.EnemyObjectsInterface, _objectPoolConstructor.SpecialObjectsInterface,
                vars.LevelOfDifficultyIncreaseFrequency, vars.NextLevelSizeIncrease);
            _shopSystemConstructor = new ShopSystem.Constructor(_itemPoolConstructor.IWeaponsInterface, _itemPoolConstructor.IUtilityItemsInterface);
    
            #region Interface reference setting
                LevelGeometry = _levelConstructor.LevelGeometryInterface;
                EnemyObjects = _objectPoolConstructor.EnemyObjectsInterface;
                LevelOperations = _levelConstructor.LevelOperationsInterface;
                Money = _shopSystemConstructor.MoneyInterface;
                ItemTransactions = _shopSystemConstructor.ItemTransactionsInterface;
                LevelObjects = _levelConstructor.LevelObjectsInterface;
                // These settings go in through properties after the level system exists, not
                // through its constructor. They are in place before LoadFirstLevel can be called,
                // since LevelControls is only reachable once this constructor returns.
                LevelObjects.BaseNumberOfAsteroids = vars.BaseNumberOfAsteroids;
                LevelObjects.IncrementOfAsteroidsPerLevel = vars.AsteroidsIncreasePerLevel;
                LevelGeometry.MinimumLevelBounds = vars.MinimumLevelSize;
            #endregion

            PlayerInput = new PlayerInput(LevelOperations, LevelObjects, ItemTransactions, Money);
            // The cast gives LevelControls the concrete PlayerInput, whose internal
            // ActivePlayerShip setter it uses to hand over the ship after each load or spawn.
            LevelControls = new LevelControls((UnityEditorFassade.PlayerInput)PlayerInput, LevelGeometry, LevelOperations, LevelObjects, SellItems, ItemTransactions);

            // ScoreSystem subscribes to level object destruction itself, so scoring needs no
            // further wiring here.
            Score = new ScoreSystem(vars.PointsComboIntervall, Money, LevelObjects);
        }
        # endregion

    }
}
