/*
 * Checks game rules that need no frame stepping: the local highscore board, buying and selling in
 * the shop, money limits and concurrent payouts, how difficulty and level size grow, and the
 * shortest direction across the wrapping border. Each test builds its items and level objects as
 * prefab assets inside Engine.Assets, so they never enter the scene and never get Awake or
 * OnEnable. Each test then wires the game's Constructor classes together by handing one
 * constructor's interfaces to the next. The test constructor clears the engine and gives
 * PlayerPrefs a fresh file before every test, so saved scores and money cannot carry over from one
 * test to another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Highscore;
using ItemPool;
using Level;
using ObjectPool;
using ShopSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules that need no frame loop: highscore board, shop money, difficulty, wrap-around.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every one: Engine.Reset
        /// drops the scene, the assets and the timers of the previous test, and the GUID in the
        /// prefs file name gives each test an empty store.
        /// </summary>
        public RuleTests()
        {
            Engine.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".prefs");
        }

        [Fact]
        public void HighscoreBoardKeepsTheBestTenInOrder()
        {
            // A board that was never saved to reads as entries named "-" with score 0, not as an
            // empty array.
            Assert.All(HighscoreSource.GetLocalHighscoreEntries(), e => Assert.Equal(("-", 0), (e.Name, e.Score)));
            // Twelve scores, 10 to 120, overflow the ten slots, so 10 and 20 drop out. The tie at
            // 120 then ranks after p12, which was there first, and pushes 30 out, which leaves p4
            // with 40 in last place.
            for (int i = 1; i <= 12; i++)
                HighscoreSource.SaveScoreToLocalHighscore(new HighscoreEntry("p" + i, i * 10));
            HighscoreSource.SaveScoreToLocalHighscore(new HighscoreEntry("tie", 120));

            HighscoreEntry[] board = HighscoreSource.GetLocalHighscoreEntries();
            Assert.Equal(new[] { "p12", "tie", "p11", "p10", "p9", "p8", "p7", "p6", "p5", "p4" }, board.Select(e => e.Name));
            Assert.Equal(40, board.Last().Score);
        }

        /// <summary>
        /// Items are made as prefab assets: inside Engine.Assets the GameObjects stay out of the
        /// scene, and their components get no Awake or OnEnable.
        /// </summary>
        private static List<IItem> Items(params int[] prices)
        {
            using (Engine.Assets())
            {
                // ToList runs the lazy Select before the using block ends. If the sequence were
                // enumerated later, the GameObjects would be created after the scope had closed
                // and would land in the scene.
                return prices.Select(price =>
                {
                    GenericProjectileWeapon item = new GameObject("item" + price).AddComponent<GenericProjectileWeapon>();
                    item.NameValue = "item" + price;
                    item.PriceValue = price;
                    return (IItem)item;
                }).ToList();
            }
        }

        [Fact]
        public void ShopSellsWhatTheMoneyCoversAndBuysBackAtThePrice()
        {
            List<IItem> weapons = Items(100, 300);
            List<IItem> utilities = Items(50);
            ItemPool.Constructor items = new ItemPool.Constructor(weapons, utilities);
            ShopSystem.Constructor shop = new ShopSystem.Constructor(items.IWeaponsInterface, items.IUtilityItemsInterface);
            IItemTransactions transactions = shop.ItemTransactionsInterface;
            IMoney money = shop.MoneyInterface;

            // All items come back with the weapons first and then the utilities, each in the order
            // given.
            Assert.Equal(weapons.Concat(utilities), transactions.GetAllItems());
            // 300 buys the 100 weapon and leaves 200, which is too little for the 300 weapon; the
            // refused purchase must leave the money untouched.
            money.AddMoney(300);
            transactions.BuyItem(weapons[0]);
            Assert.Equal(200, money.CurrentMoney);
            Assert.Throws<NotEnoughMoneyToBuyItemException>(() => transactions.BuyItem(weapons[1]));
            Assert.Equal(200, money.CurrentMoney);
            // The same item can be bought a second time (200 − 100 = 100 left), and it is then
            // owned twice.
            transactions.BuyItem(weapons[0]);
            Assert.Equal(new[] { weapons[0], weapons[0] }, transactions.GetOwnedItems());

            // Selling one copy refunds its full price (100 + 100 = 200) and removes only that
            // copy.
            transactions.SellItem(weapons[0]);
            Assert.Equal(200, money.CurrentMoney);
            Assert.Single(transactions.GetOwnedItems());
            transactions.RemoveAllOwnedItems();
            Assert.Empty(transactions.GetOwnedItems());
        }

        [Fact]
        public void MoneyNeverGoesNegative()
        {
            // The shop gets no utility interface at all; the money rules below never use it.
            ShopSystem.Constructor shop = new ShopSystem.Constructor(new ItemPool.Constructor(Items(), Items()).IWeaponsInterface, null);
            IMoney money = shop.MoneyInterface;
            // Adding 0 is accepted. Overdrawing by one raises OutOfMoneyException, while a
            // negative amount, added or removed, raises ArgumentException.
            money.AddMoney(0);
            money.AddMoney(40);
            Assert.Throws<OutOfMoneyException>(() => money.RemoveMoney(41));
            Assert.Throws<ArgumentException>(() => money.RemoveMoney(-1));
            Assert.Throws<ArgumentException>(() => money.AddMoney(-1));
            // Removing exactly the balance is allowed and leaves 0.
            money.RemoveMoney(40);
            Assert.Equal(0, money.CurrentMoney);
            money.AddMoney(5);
            money.RemoveAllMoney();
            Assert.Equal(0, money.CurrentMoney);

            // The combo payout adds money on a thread of its own, while the game adds on its own.
            System.Threading.Barrier start = new System.Threading.Barrier(2);
            // Both threads wait at the barrier, so their million additions each overlap. Any lost
            // update would leave the total below 2,000,000.
            System.Threading.Tasks.Task payout = System.Threading.Tasks.Task.Run(() => { start.SignalAndWait(); for (int i = 0; i < 1000000; i++) money.AddMoney(1); });
            start.SignalAndWait();
            for (int i = 0; i < 1000000; i++)
                money.AddMoney(1);
            payout.Wait();
            Assert.Equal(2000000, money.CurrentMoney);
        }

        /// <summary>
        /// A fixed IPlayerObjects that hands the level whatever ship the test stores in it.
        /// </summary>
        private class ShipSource : IPlayerObjects
        {
            public ILevelObject Ship;
            public ILevelObject GetPlayerShip() { return Ship; }
        }

        /// <summary>
        /// Like Items, this is made inside Engine.Assets, so the level objects are prefabs rather
        /// than scene objects; T picks the script added next to the SphereCollider.
        /// </summary>
        private static T Prefab<T>(string name) where T : LevelObject
        {
            using (Engine.Assets())
            {
                GameObject gameObject = new GameObject(name, typeof(SphereCollider));
                T levelObject = gameObject.AddComponent<T>();
                levelObject.LevelObjectPrefabReference = gameObject.transform;
                return levelObject;
            }
        }

        [Fact]
        public void DifficultyRisesEveryFrequencyLevelsUpToTheHardest()
        {
            Dictionary<LevelOfDifficulty, List<IAsteroid>> asteroids = new Dictionary<LevelOfDifficulty, List<IAsteroid>>
            {
                { LevelOfDifficulty.easy, new List<IAsteroid> { Prefab<StandardAsteroid>("easy") } }
            };
            ObjectPool.Constructor objects = new ObjectPool.Constructor(null, new Dictionary<string, IPlayerShip>(), asteroids);
            Level.Constructor level = new Level.Constructor(new ShipSource { Ship = Prefab<TestLevelObject>("ship") },
                objects.EnemyObjectsInterface, null, 3, 10);
            level.LevelObjectsInterface.BaseNumberOfAsteroids = 0;
            level.LevelObjectsInterface.IncrementOfAsteroidsPerLevel = 0;
            ILevelOperations operations = level.LevelOperationsInterface;

            List<LevelOfDifficulty> seen = new List<LevelOfDifficulty>();
            operations.LoadFirstLevel();
            seen.Add(operations.GetCurrentLevelOfDifficulty());
            for (int i = 2; i <= 16; i++)
            {
                operations.LoadNextLevel();
                Assert.Equal(i, operations.CurrentLevel());
                seen.Add(operations.GetCurrentLevelOfDifficulty());
            }
            // With the 3 given to Level.Constructor, the readings match the level divided by 3 in
            // integer division: 2/3 = 0, 3/3 = 1, 11/3 = 3. From level 12 on the reading stays at
            // 4.
            Assert.Equal(new[] { 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 4, 4 }, seen.Select(d => (int)d));
            // A frequency of 0 is refused.
            Assert.Throws<ArgumentException>(() => operations.LevelOfDifficultyIncreaseFrequency = 0);

            // An asteroid of a missing difficulty falls back to the next easier one.
            Assert.Same(asteroids[LevelOfDifficulty.easy][0], objects.EnemyObjectsInterface.GetRandomAsteroidForLevelOfDifficulty(LevelOfDifficulty.hard));
            // A pool with no asteroid list at all cannot be built.
            Assert.Throws<ArgumentException>(() => new ObjectPool.Constructor(null, new Dictionary<string, IPlayerShip>(), new Dictionary<LevelOfDifficulty, List<IAsteroid>>()));
        }

        [Fact]
        public void LevelGrowsWithEveryLevelAndNeverBelowTheMinimum()
        {
            Level.Constructor level = new Level.Constructor(new ShipSource { Ship = Prefab<TestLevelObject>("ship") },
                new ObjectPool.Constructor(null, new Dictionary<string, IPlayerShip>(),
                    new Dictionary<LevelOfDifficulty, List<IAsteroid>> { { LevelOfDifficulty.easy, new List<IAsteroid> { Prefab<StandardAsteroid>("a") } } }).EnemyObjectsInterface,
                null, 5, 10);
            // The minimum is 50 on x and 40 on z; y is left at 0.
            level.LevelGeometryInterface.MinimumLevelBounds = new Vector3(50, 0, 40);
            level.LevelObjectsInterface.BaseNumberOfAsteroids = 0;
            level.LevelOperationsInterface.LoadFirstLevel();
            Vector3 first = level.LevelGeometryInterface.LevelBounds;
            // These are ranges, not exact values: the first level lies 10 to 20 above the minimum
            // on each axis.
            Assert.InRange(first.x, 60, 70);
            Assert.InRange(first.z, 50, 60);
            level.LevelOperationsInterface.LoadNextLevel();
            level.LevelOperationsInterface.LoadNextLevel();
            // After two more levels, the width has grown to between 80 and 110.
            Assert.InRange(level.LevelGeometryInterface.LevelBounds.x, 80, 110);
        }

        [Fact]
        public void ShortestDirectionCrossesTheBorderWhenThatIsShorter()
        {
            // Writes the shared static bounds directly, giving a 100 by 100 level for every check
            // below.
            LevelGeometry._currentLevelBounds = new Vector3(100, 0, 100);
            // Direct: from the target to the source.
            Assert.Equal(new Vector3(-20, 0, 10), Level.Tools.CalculateDirectionToTarget(new Vector3(30, 0, 40), new Vector3(50, 0, 30)));
            // Across the left/right border: the target at x 90 is 20 away from x 10.
            Assert.Equal(new Vector3(20, 0, 0), Level.Tools.CalculateDirectionToTarget(new Vector3(10, 0, 50), new Vector3(90, 0, 50)));
            // Across the top/bottom border and across the corner.
            Assert.Equal(new Vector3(0, 0, -15), Level.Tools.CalculateDirectionToTarget(new Vector3(40, 0, 95), new Vector3(40, 0, 10)));
            // Each axis of the first point minus the second is moved by one level width wherever
            // that makes it shorter: 10 − 90 = −80 becomes +20, 95 − 10 = 85 becomes −15, and here
            // 95 − 5 = 90 becomes −10 on both axes.
            Assert.Equal(new Vector3(-10, 0, -10), Level.Tools.CalculateDirectionToTarget(new Vector3(95, 0, 95), new Vector3(5, 0, 5)));
        }
    }
}
