using System.Collections;
using System.Linq;
using Highscore;
using ObjectPool;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Lives, game over with the highscore name entry, and the shop.
    /// </summary>
    public class LivesShopTests
    {
        private static void DestroyShip()
        {
            global::PlayerShip ship = TestGame.Ship();
            while (ship.ShieldsUp)
                ship.ApplyDamage(new Hashtable { { "amount", 5 } });
            ship.ApplyDamage(new Hashtable { { "amount", 5 } });
            TestGame.Frames(1);
        }

        private static int LifeIcons()
        {
            return TestGame.FindAll<FadeObject>().Count(f => f.name.StartsWith("LifeIcon"));
        }

        [Fact]
        public void DestroyedShipTakesALifeAndRespawnsAfterTheDelay()
        {
            TestGame.NewGame();
            global::PlayerShip first = TestGame.Ship();
            Assert.Equal(3, LifeIcons());

            DestroyShip();
            Assert.True(first == null);
            Assert.Contains(Engine.SceneObjects, o => o.name.StartsWith("ShipDeathEffect"));
            TestGame.Frames(140);
            Assert.True(TestGame.Ship() == null);

            TestGame.Frames(20);
            global::PlayerShip second = TestGame.Ship();
            Assert.True(second != null);
            Assert.NotSame(first, second);
            Assert.Equal(GameLogicCoreInterface.LevelControls.LevelBounds / 2f, second.transform.position);
            Assert.Equal(2, LifeIcons());
            Assert.True(second.ShieldsUp);
        }

        [Fact]
        public void LastLifeEndsTheGameAndTheNamedScoreLandsInTheHighscoreBoard()
        {
            TestGame.NewGame();
            TestGame.FindAll<StandardAsteroid>()[0].ApplyDamage(new Hashtable { { "amount", 10 } });
            TestGame.WaitForCombo();
            Assert.Equal(100, GameLogicCoreInterface.Score.CurrentScore);
            for (int life = 0; life < 3; life++)
            {
                DestroyShip();
                TestGame.Frames(160);
            }
            Assert.True(TestGame.Ship() == null);
            Assert.Contains(UnityEngine.GUIRecord.LastFrame, c => c.Kind == "TextField");

            // The menus are locked on the name screen.
            TestGame.Do("press e");
            Assert.False(TestGame.Find<GUIShop>().Visible);

            TestGame.Do("type Ada");
            TestGame.Do("press return");
            Assert.True(TestGame.Shows("Score for Ada successfully submitted."));
            Assert.Equal(("Ada", 100), (HighscoreSource.GetLocalHighscoreEntries()[0].Name, HighscoreSource.GetLocalHighscoreEntries()[0].Score));

            TestGame.Click("Show (H)ighScore");
            TestGame.Frames(2);
            Assert.True(TestGame.Shows("Ada"));
        }

        [Fact]
        public void ShopPausesSellsTheOldItemAndBuysUpgradesWithTheMoney()
        {
            TestGame.NewGame();
            GUIShop shop = TestGame.Find<GUIShop>();
            TestGame.Do("press e");
            Assert.True(shop.Visible);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(TestGame.Shows("Laser"));

            // Browse to the Laser again and put it into the left slot: the Shotgun is sold first.
            TestGame.Do("press right");
            Assert.True(TestGame.Shows("Shotgun"));
            TestGame.Do("press left");
            TestGame.Do("press 3");
            Assert.Equal("Laser", TestGame.Ship().GetItem(ShipItemSlot.left).Name);
            Assert.Equal(500 - 300, GameLogicCoreInterface.PlayerInput.Money);
            Assert.True(TestGame.Shows("LEFT: Laser"));

            // Upgrades cost 1000: they stay disabled until the money is there.
            Assert.Contains(UnityEngine.GUIRecord.LastFrame, c => c.Text == "Upgrade Armor" && !c.Enabled);
            foreach (Asteroid asteroid in TestGame.FindAll<StandardAsteroid>())
                asteroid.ApplyDamage(new Hashtable { { "amount", 10 } });
            TestGame.Do("press e");
            Assert.Equal(1f, Time.timeScale);
            TestGame.WaitForCombo();
            Assert.True(GameLogicCoreInterface.PlayerInput.Money >= 1000);

            TestGame.Do("press e");
            int money = GameLogicCoreInterface.PlayerInput.Money;
            TestGame.Click("Upgrade Armor");
            Assert.Equal(money - 1000, GameLogicCoreInterface.PlayerInput.Money);
            Assert.Equal(1, TestGame.Ship().ArmorUpgrades);
            Assert.Equal(2, TestGame.Ship().CurrentLifepoints);
        }
    }
}
