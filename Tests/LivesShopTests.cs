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
        // Destroys asteroids until the next level brings its ship.
        private static void ClearLevel()
        {
            global::PlayerShip ship = TestGame.Ship();
            for (int round = 0; round < 10 && TestGame.Ship() == ship; round++)
            {
                foreach (Asteroid asteroid in TestGame.FindAll<Asteroid>())
                    asteroid.ApplyDamage(new Hashtable { { "amount", 100 } });
                TestGame.Frames(1);
            }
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
            Assert.True(TestGame.Shows("d/k = 0/0"));
            TestGame.FindAll<StandardAsteroid>()[0].ApplyDamage(new Hashtable { { "amount", 10 } });

            TestGame.DestroyShip();
            Assert.True(TestGame.Shows("d/k = 1/1"));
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

            // A level cleared during the respawn delay brings the one ship, in place of the respawn.
            TestGame.DestroyShip();
            ClearLevel();
            TestGame.Frames(200);
            Assert.Single(TestGame.FindAll<global::PlayerShip>());
            Assert.Equal(1, LifeIcons());
        }

        private static void SaveControlScheme(string arrow)
        {
            TestGame.Do("press escape");
            TestGame.Do("click (O)ptions");
            TestGame.Do("click " + arrow + " #3");
            TestGame.Do("click (S)ave Settings");
            TestGame.Do("click (B)ack");
        }

        [Fact]
        public void AControlSchemeSavedInPlayLeavesTheSchemeInPlayCountingDeaths()
        {
            // The mouse scheme plays on through a level change after the keyboard one is saved.
            TestGame.NewGame();
            SaveControlScheme("<");
            TestGame.Do("press escape");
            ClearLevel();
            TestGame.DestroyShip();
            TestGame.Frames(160);
            Assert.Equal(2, LifeIcons());

            // The keyboard scheme's game, left for a new one after the mouse scheme is saved, counts
            // no deaths there.
            TestGame.Do("press escape");
            TestGame.Click("(N)ew Game");
            TestGame.Frames(3);
            SaveControlScheme(">");
            TestGame.Click("(N)ew Game");
            TestGame.Frames(3);
            TestGame.DestroyShip();
            Assert.True(TestGame.Shows("d/k = 1/0"));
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
                TestGame.DestroyShip();
                // No respawn countdown on the last death.
                Assert.Equal(life < 2, Engine.SceneObjects.Any(o => o.name == "RespawnCountdown(Clone)"));
                TestGame.Frames(160);
            }
            Assert.True(TestGame.Ship() == null);
            Assert.Contains(UnityEngine.GUIRecord.LastFrame, c => c.Kind == "TextField");

            // The menus are locked on the name screen.
            TestGame.Do("press e");
            Assert.False(TestGame.Find<GUIShop>().Visible);

            // N and H are letters of the name until it is submitted; then N starts a new game.
            TestGame.Do("type Nina Hugo");
            TestGame.Do("press return");
            Assert.True(TestGame.Shows("Score for Nina Hugo successfully submitted."));
            Assert.Equal(("Nina Hugo", 100), (HighscoreSource.GetLocalHighscoreEntries()[0].Name, HighscoreSource.GetLocalHighscoreEntries()[0].Score));

            TestGame.Do("press n");
            TestGame.Frames(3);
            Assert.True(TestGame.Ship() != null);
            Assert.Equal(3, LifeIcons());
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

            // An engine upgrade raises the top speed; a new game's ship has the first one again.
            float topSpeed = TestGame.Ship().MaxSpeedOfRigidbody;
            GameLogicCoreInterface.Score.AddScore(1000);
            TestGame.WaitForCombo();
            TestGame.Click("Upgrade Engine");
            Assert.Equal(topSpeed + 10, TestGame.Ship().MaxSpeedOfRigidbody);
            TestGame.Do("press e");
            TestGame.Do("press escape");
            TestGame.Do("click (N)ew Game");
            TestGame.Frames(3);
            Assert.Equal((topSpeed, 0), (TestGame.Ship().MaxSpeedOfRigidbody, TestGame.Ship().MainEngineUpgrades));

            // A purchase the money does not cover leaves the slot's item and the money as they were.
            ItemPool.IItem missile = GameLogicCoreInterface.PlayerInput.GetAllItems().First(i => i.Name == "Homing Missile");
            Assert.Throws<ShopSystem.NotEnoughMoneyToBuyItemException>(() => GameLogicCoreInterface.PlayerInput.BuyItem(missile, ShipItemSlot.front));
            Assert.Equal(("Laser", 0), (TestGame.Ship().GetItem(ShipItemSlot.front).Name, GameLogicCoreInterface.PlayerInput.Money));

            // While the ship is destroyed the shop says so, and its buy keys sell and buy nothing.
            TestGame.DestroyShip();
            TestGame.Do("press e");
            TestGame.Do("press 1");
            Assert.True(TestGame.Shows("Your ship is currently destroyed. This means you can't buy items or upgrade it until it is respawned."));
            Assert.Equal(0, GameLogicCoreInterface.PlayerInput.Money);
        }

        [Fact]
        public void WhatKeysOneAndThreeBuyTheyFireAndTheBoughtClusterBombSeeks()
        {
            TestGame.NewGame();
            Vector3 ship = TestGame.Ship().transform.position;
            Asteroid[] rocks = TestGame.FindAll<Asteroid>();
            for (int i = 0; i < rocks.Length; i++)
            {
                rocks[i].transform.position = ship + (i == 0 ? new Vector3(6, 0, 12) : new Vector3(-20, 0, -20 + 4 * i));
                rocks[i].rigidbody.velocity = rocks[i].rigidbody.angularVelocity = Vector3.zero;
            }

            // The Laser into the right slot with 1, the Cluster Bomb into the left with 3.
            GameLogicCoreInterface.Score.AddScore(1000);
            TestGame.WaitForCombo();
            TestGame.Do("press e");
            TestGame.Do("press 1");
            for (int i = 0; i < 3; i++)
                TestGame.Do("press right");
            Assert.True(TestGame.Shows("Cluster Bomb"));
            TestGame.Do("press 3");
            TestGame.Do("press e");

            TestGame.Do("press 1");
            Assert.Single(Engine.SceneObjects, o => o.name == "LaserBolt(Clone)");
            TestGame.Do("press 3");
            // Seeking, its thrust turns the bomb's course toward the asteroid, off its line to the right.
            Rigidbody bomb = Engine.SceneObjects.Single(o => o.name == "ClusterBomb(Clone)").rigidbody;
            TestGame.Frames(1);
            Vector3 course = bomb.velocity, last = course;
            for (int i = 0; i < 60 && bomb; i++)
            {
                last = bomb.velocity;
                TestGame.Frames(1);
            }
            Assert.True(Vector3.Angle(course, last) > 10 && last.x > course.x + 2, course + " " + last);
        }
    }
}
