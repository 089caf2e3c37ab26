/*
 * Drives the game's main scene through the TestGame helper to check weapons, projectiles, damage,
 * score, heat and visual effects. Nearly every test starts from Game(), which begins a fresh
 * keyboard game and parks all asteroids away from the ship. The tests then press keys, step frames
 * and inspect spawned copies, which they find by their "(Clone)" names. Rock indexes the order
 * that TestGame.FindAll returns, and Fire spawns ammo through the ship so it joins the level like
 * a real shot. A few tests skip the game and build bare GameObjects or a standalone ScoreSystem
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ItemPool;
using ObjectPool;
using ObjectPool.Projectiles;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Weapons, projectiles, damage, score, heat and effects in the game's main scene.
    /// </summary>
    public class CombatTests
    {
        // A new game on the keyboard, the asteroids parked in a column far from the ship.
        private static global::PlayerShip Game()
        {
            TestGame.Start();
            // The control scheme preference is written before the New Game click, so it is already
            // in place when the game starts.
            PlayerPrefs.SetInt("selectedControlSchemeIndex", 0);
            TestGame.Click("(N)ew Game");
            // Three frames pass before parking, so the asteroids exist by the time Rock looks them
            // up.
            TestGame.Frames(3);
            // The eight rocks sit at x 5 and z 5, 9, 13 … 33, four units apart along z. Tests that
            // need a target move Rock(0) or Rock(1) again afterwards.
            for (int i = 0; i < 8; i++)
                Park(Rock(i), new Vector3(5, 0, 5 + 4 * i));
            return TestGame.Ship();
        }

        private static Asteroid Rock(int index)
        {
            return TestGame.FindAll<Asteroid>()[index];
        }

        private static void Park(Component o, Vector3 position)
        {
            o.transform.position = position;
            // Both velocities are cleared in one chained assignment, so a parked object stays
            // exactly where it was put.
            o.rigidbody.velocity = o.rigidbody.angularVelocity = Vector3.zero;
        }

        private static Vector3 Near(float x, float z)
        {
            // The ship is looked up on every call, so the offset follows the ship's current
            // position rather than where it started.
            return TestGame.Ship().transform.position + new Vector3(x, 0, z);
        }

        private static GameObject[] Clones(string prefab)
        {
            // Only instantiated copies carry the "(Clone)" suffix, so the prefab itself is never
            // counted. The result is a snapshot array that does not update as objects are
            // destroyed.
            return Engine.SceneObjects.Where(o => o.name == prefab + "(Clone)").ToArray();
        }

        private static Item Item(string name)
        {
            // First throws if no item has that name. The cast assumes every listed item is an
            // Item.
            return (Item)GameLogicCoreInterface.PlayerInput.GetAllItems().First(i => i.Name == name);
        }

        // Spawns a weapon's projectile into the level through the ship.
        private static ProjectileBase Fire(string weapon, Vector3 position)
        {
            // The projectile prefab comes from the weapon's ProjectileReference, so Fire works
            // only with rigidbody-based weapons.
            Transform prefab = ((RigidbodyBasedWeapon)Item(weapon)).ProjectileReference;
            TestGame.Ship().SpawnObject(prefab.GetComponent<LevelObject>(), position, Quaternion.identity);
            // Last() takes the matching clone found last, which the helper treats as the one just
            // spawned.
            return Clones(prefab.name).Last().GetComponent<ProjectileBase>();
        }

        private static Hashtable Damage(object amount, string key = "", string value = "")
        {
            // The second pair is always added, using the default strings when the caller passes no
            // key. Callers use it to tag damage with a "source".
            return new Hashtable { { "amount", amount }, { key, value } };
        }

        // ---- 6: items and weapons ----

        [Fact]
        public void FiringSpawnsProjectilesWithTheShipsVelocityAndAddsHeat()
        {
            global::PlayerShip ship = Game();
            // The ship moves at 3 along z when it fires, so the 28 checked below includes the
            // ship's velocity carried by the bolt.
            ship.rigidbody.velocity = new Vector3(0, 0, 3);
            TestGame.Do("press 2");
            Rigidbody bolt = Clones("LaserBolt").Single().rigidbody;
            // A single laser shot leaves the ship's heat at 4.
            Assert.Equal(4, ship.HeatLevel);
            Assert.Contains(GameLogicCoreInterface.LevelControls.LevelObjects, o => o.GameObjectReference() == bolt.gameObject);
            TestGame.Frames(1);
            // The last argument compares to one decimal place, allowing for the physics step.
            Assert.Equal(28, bolt.velocity.z, 1);

            TestGame.Do("press 3");
            GameObject[] pellets = Clones("Pellet");
            Assert.Equal(5, pellets.Length);
            // Euler angles wrap to 0–360, so a spread of 15 degrees either side of straight ahead
            // shows up as 0–15 or 345–360.
            Assert.All(pellets, p => Assert.True(p.transform.eulerAngles.y <= 15 || p.transform.eulerAngles.y >= 345));
            // At least two distinct angles prove the pellets fan out instead of stacking on one
            // heading.
            Assert.True(pellets.Select(p => p.transform.eulerAngles.y).Distinct().Count() > 1);

            TestGame.Do("press 1");
            Assert.Single(Clones("Rocket"));
            // The salvo's rockets appear one every 8 frames rather than all at once.
            TestGame.Frames(8);
            Assert.Equal(2, Clones("Rocket").Length);
            TestGame.Frames(8);
            Assert.Equal(3, Clones("Rocket").Length);
        }

        [Fact]
        public void AmmoRunsOutPerItemNameABurstKeepsItsItemBusyAndOnlyLevelObjectsSpawn()
        {
            global::PlayerShip ship = Game();
            List<string> spawned = new List<string>();
            GameLogicCoreInterface.LevelControls.LevelObjectSpawned += (s, e) => spawned.Add(e.GameObjectInstance.name);
            IItem launcher = TestGame.FindAll<GenericMultiProjectileWeapon>().Single(w => w.Name == "Rocket Salvo");
            // For bursts 1 to 5 the launcher is busy right after the press, and the second press
            // inside the burst adds nothing. On burst 6 the ammo is spent, so no burst starts and
            // Ready stays true. The rocket count is therefore capped at 5 × 3 = 15.
            for (int burst = 1; burst <= 6; burst++)
            {
                TestGame.Do("press 1");
                Assert.Equal(burst > 5, launcher.Ready);
                TestGame.Do("press 1");
                TestGame.Frames(20);
                Assert.True(launcher.Ready);
                Assert.Equal(Math.Min(burst, 5) * 3, spawned.Count(n => n == "Rocket(Clone)"));
            }

            // A second Laser now sits in the left slot beside the front one. Eight presses of "3
            // 2" yield only five bolts, because both slots draw on ammo kept per item name.
            ship.AddItem(Item("Laser"), ShipItemSlot.left);
            for (int i = 0; i < 4; i++)
                TestGame.Do("press 3 2");
            Assert.Equal(5, spawned.Count(n => n == "LaserBolt(Clone)"));
            float heat = ship.HeatLevel;
            // With every weapon out of ammo, pressing all three keys adds no heat.
            TestGame.Do("press 1 2 3");
            Assert.True(ship.HeatLevel <= heat);

            DummyItem junk;
            using (Engine.Assets())
            {
                junk = new GameObject("Junk Launcher").AddComponent<DummyItem>();
                // The junk launcher's projectile is a plain Transform with no LevelObject on it,
                // which UseItem rejects with ArgumentException.
                junk.test = new GameObject("Junk").transform;
            }
            ship.AddItem(junk, ShipItemSlot.front);
            Assert.Throws<ArgumentException>(() => ship.UseItem(ShipItemSlot.front));
        }

        // ---- 7: projectiles ----

        [Fact]
        public void HomingMissileSeeksTheNearestAsteroidAndBlowsUpNearIt()
        {
            global::PlayerShip ship = Game();
            Asteroid target = Rock(0);
            // The target sits 3 units right of and 10 ahead of the ship. The missile must swing
            // toward +x to reach it, and a sideways speed above 0.5 marks that it turned.
            Park(target, Near(3, 10));
            ship.AddItem(Item("Homing Missile"), ShipItemSlot.front);
            TestGame.Do("press 2");
            PropertyTargetSeeking missile = TestGame.Find<PropertyTargetSeeking>();
            bool turned = false;
            // The loop stops when Unity's overloaded null check reports the missile destroyed, or
            // after 150 frames.
            for (int i = 0; i < 150 && missile; i++)
            {
                TestGame.Frames(1);
                // The missile is checked again here because it can be destroyed during the frame
                // that just ran.
                if (missile && missile.CurrentTarget)
                {
                    Assert.Same(target.gameObject, missile.CurrentTarget);
                    turned |= missile.rigidbody.velocity.x > 0.5f;
                }
            }
            Assert.True(missile == null && turned);
            // The blast costs the rock one lifepoint, from 3 to 2. It also releases three pellets
            // and one small explosion.
            Assert.Equal(2, target.CurrentLifepoints);
            Assert.Equal(3, Clones("Pellet").Length);
            Assert.Single(Clones("SmallExplosion"));
        }

        [Fact]
        public void ProjectilesExplodeOrReleaseSubAmmoAtTheEndOfTheirLifetime()
        {
            Game();
            Park(Rock(0), Near(-15, 0));
            ProjectileBase rocket = Fire("Rocket Salvo", Near(-15, 2.5f));
            TestGame.Frames(1);
            // After one frame the rocket is stopped in place 2.5 units from the rock. It therefore
            // reaches the end of its lifetime and explodes there instead of striking the rock.
            Park(rocket, rocket.transform.position);
            for (int i = 0; i < 120 && rocket; i++)
                TestGame.Frames(1);
            Assert.Equal(2, Rock(0).CurrentLifepoints);
            Assert.Single(Clones("SmallExplosion"));

            // The rock is 6 units toward −x and 6 toward +z from the bomb's spawn point. Seeking
            // is shown once the bomb's forward vector points more than half toward −x.
            Park(Rock(1), Near(9, -14));
            ProjectileBase cluster = Fire("Cluster Bomb", Near(15, -20));
            Vector3 last = Vector3.zero;
            bool seeking = false;
            for (int i = 0; i < 60 && cluster; i++)
            {
                // The position is recorded before each frame, so after the loop it holds where the
                // bomb was in its last frame. All six pellets must appear within 0.5 of that spot.
                last = cluster.transform.position;
                seeking |= cluster.transform.forward.x < -0.5f;
                TestGame.Frames(1);
            }
            Assert.True(seeking);
            Assert.Equal(6, Clones("Pellet").Length);
            Assert.All(Clones("Pellet"), p => Assert.InRange((p.transform.position - last).magnitude, 0, 0.5f));
        }

        [Fact]
        public void ShopShowsTheProjectileInfoOfTheSelectedWeapon()
        {
            Game();
            // E opens the shop and two presses of right select Rocket Salvo. The text below checks
            // both the lifetime and the impact explosion blocks.
            TestGame.Do("press e");
            TestGame.Do("press right");
            TestGame.Do("press right");
            Assert.True(TestGame.Shows("Rocket Salvo"));
            Assert.True(TestGame.Shows("\n\nExplodes on lifetime end.\n Explosive Damage: 1\n Explosion Radius: 2" +
                                       "\n\nExplodes on impact.\n Explosive Damage: 1\n Explosion Radius: 2\n\n"));
        }

        [Fact]
        public void MineLayerDropsAMineThatBurstsIntoDamagingShrapnel()
        {
            global::PlayerShip ship = Game();
            ship.AddItem(Item("Mine Layer"), ShipItemSlot.left);
            TestGame.Do("press 3");
            GameObject mine = Clones("Mine").Single();
            // The loop waits up to 200 frames for the mine to burst. It then expects eight
            // shrapnel pieces and one explosion.
            for (int i = 0; i < 200 && mine; i++)
                TestGame.Frames(1);
            Assert.Equal(8, Clones("Shrapnel").Length);
            Assert.Single(Clones("SmallExplosion"));

            // One more frame gives the shrapnel its velocity before the rock is placed 4.5 units
            // along the first piece's path.
            TestGame.Frames(1);
            Rigidbody shrapnel = Clones("Shrapnel")[0].rigidbody;
            Asteroid rock = Rock(0);
            Park(rock, shrapnel.position + shrapnel.velocity.normalized * 4.5f);
            TestGame.Frames(30);
            // The rock either broke apart, so Unity's null check is true, or it lost at least one
            // of its three lifepoints.
            Assert.True(rock == null || rock.CurrentLifepoints < 3);
            Assert.Empty(Clones("Shrapnel"));
            // Every one of the eight shrapnel pieces is gone and has left a HitFlash, whether or
            // not it hit anything.
            Assert.Equal(8, Clones("HitFlash").Length);
        }

        // ---- 8: damage ----

        [Fact]
        public void LaserHitsBreakAnAsteroidIntoTwoSmallerOnes()
        {
            Game();
            Asteroid rock = Rock(0);
            Park(rock, Near(0, 5));
            TestGame.Do("press 2");
            TestGame.Frames(5);
            // The first bolt takes the rock from 3 to 2. The next two finish it within six frames.
            Assert.Equal(2, rock.CurrentLifepoints);
            TestGame.Do("press 2");
            TestGame.Do("press 2");
            TestGame.Frames(6);

            // The rock reads as null because Unity's equality treats destroyed objects as null.
            // Its two smaller halves must be registered as level objects.
            Assert.True(rock == null);
            GameObject[] small = Clones("SmallAsteroid");
            Assert.Equal(2, small.Length);
            List<GameObject> level = GameLogicCoreInterface.LevelControls.LevelObjects.Select(o => o.GameObjectReference()).ToList();
            Assert.All(small, o => Assert.Contains(o, level));
            Assert.Single(Clones("AsteroidExplosion"));
        }

        [Fact]
        public void ApplyDamageChecksItsArgumentAndReportsDepletionOnce()
        {
            Game();
            Asteroid rock = Rock(0);
            // Invalid inputs fail in turn: no table, a table without "amount", a null amount, long
            // and float amounts, and a negative int. Only a non-negative int is accepted.
            Assert.Throws<NullReferenceException>(() => rock.ApplyDamage(null));
            Assert.Throws<ArgumentException>(() => rock.ApplyDamage(new Hashtable()));
            Assert.Throws<NullReferenceException>(() => rock.ApplyDamage(Damage(null)));
            Assert.Throws<ArgumentException>(() => rock.ApplyDamage(Damage(1L)));
            Assert.Throws<ArgumentException>(() => rock.ApplyDamage(Damage(1f)));
            Assert.Throws<ArgumentException>(() => rock.ApplyDamage(Damage(-1)));

            List<int> damaged = new List<int>();
            int depleted = 0;
            rock.ObjectDamaged += e => damaged.Add(e.CurrentLifepoints);
            rock.LifepointsDepleted += (sender, e) => depleted++;
            // Zero damage raises no event. The first hit of 5 reports −2 and the second reports
            // −5, yet depletion fires only once. CurrentLifepoints reads 0, and the rock splits
            // into two small asteroids just once.
            rock.ApplyDamage(Damage(0));
            rock.ApplyDamage(Damage(5));
            rock.ApplyDamage(Damage(5));
            Assert.Equal(new[] { -2, -5 }, damaged);
            Assert.Equal((0, 1), (rock.CurrentLifepoints, depleted));
            Assert.Equal(2, Clones("SmallAsteroid").Length);
        }

        [Fact]
        public void ShieldsTakeAsteroidHitsThenArmorLeavesAtLeastOneDamage()
        {
            global::PlayerShip ship = Game();
            // Rocks at 2.2 and 4.5 ahead touch the ship within one frame. The shields take those
            // hits while both rocks stay at 3 lifepoints, leaving shield 2 and hull 1.
            Park(Rock(0), Near(0, 2.2f));
            Park(Rock(1), Near(0, 4.5f));
            TestGame.Frames(1);
            Assert.Equal(new[] { 3, 3 }, new[] { Rock(0), Rock(1) }.Select(r => r.CurrentLifepoints));
            Assert.Equal((2, 1), (ship.ShieldLifepoints, ship.CurrentLifepoints));
            // The ship's own blasts spare its shields, as they spare its hull.
            ship.ApplyDamage(Damage(1, "source", "player"));
            Assert.Equal(2, ship.ShieldLifepoints);
            // Both rocks are moved well away so no further contacts interfere. Two points of
            // outside damage then bring the shields down.
            Park(Rock(0), new Vector3(20, 0, 5));
            Park(Rock(1), new Vector3(20, 0, 15));
            ship.ApplyDamage(Damage(2));
            Assert.False(ship.ShieldsUp);

            ship.UpgradeArmor();
            ship.UpgradeArmor();
            // Player-sourced damage of 9 is ignored, leaving the hull at 3. After two armor
            // upgrades, a 1 still costs a lifepoint and a 4 costs only one more.
            ship.ApplyDamage(Damage(9, "source", "player"));
            Assert.Equal(3, ship.CurrentLifepoints);
            ship.ApplyDamage(Damage(1));
            Assert.Equal(2, ship.CurrentLifepoints);
            ship.ApplyDamage(Damage(4));
            Assert.Equal(1, ship.CurrentLifepoints);
        }

        [Fact]
        public void CubeShieldAbsorbsHitsUntilItBreaksAndReloads()
        {
            global::PlayerShip ship = Game();
            // A Cube taken from the core's asteroid list is spawned through the ship at (20, 0,
            // 20), away from the parked rocks.
            ship.SpawnObject(TestGame.Find<GameLogicCoreInterface>().Asteroids.OfType<Cube>().First(), new Vector3(20, 0, 20), Quaternion.identity);
            TestGame.Frames(1);
            Cube cube = TestGame.Find<Cube>();
            Park(cube, cube.transform.position);
            // Hits of 1 and then 5 exhaust the shield, and the overflow reaches the hull, leaving
            // shield 0 and lifepoints 4. The effect hides and a CubeShieldDown appears.
            cube.ApplyDamage(Damage(1));
            cube.ApplyDamage(Damage(5));
            Assert.Equal((0, 4), (cube.CurrentShieldStrength, cube.CurrentLifepoints));
            Assert.False(cube.ShieldEffect.activeSelf);
            Assert.Single(Clones("CubeShieldDown"));
            cube.ApplyDamage(Damage(1));
            Assert.Equal(3, cube.CurrentLifepoints);

            // After 151 frames the shield is back at 2 and visible. A later hit of 1 is restored
            // within 51 frames without touching the hull.
            TestGame.Frames(151);
            Assert.Equal(2, cube.CurrentShieldStrength);
            Assert.True(cube.ShieldEffect.activeSelf);
            cube.ApplyDamage(Damage(1));
            TestGame.Frames(51);
            Assert.Equal((2, 3), (cube.CurrentShieldStrength, cube.CurrentLifepoints));
        }

        [Fact]
        public void AShotAcrossTheBorderHitsTheAsteroidThroughItsHelper()
        {
            global::PlayerShip ship = Game();
            Park(Rock(0), new Vector3(1, 0, 40));
            // The ship sits 2.2 units inside LevelBounds.x, facing +x along the rock's z line, so
            // the bolt leaves across the border. Within two frames the rock has lost a lifepoint
            // and no bolt remains.
            Park(ship, new Vector3(GameLogicCoreInterface.LevelControls.LevelBounds.x - 2.2f, 0, 40));
            ship.transform.rotation = Quaternion.Euler(0, 90, 0);
            TestGame.Frames(1);
            TestGame.Do("press 2");
            TestGame.Frames(2);
            Assert.Equal(2, Rock(0).CurrentLifepoints);
            Assert.Empty(Clones("LaserBolt"));
        }

        // ---- 9: score, combo and money ----

        [Fact]
        public void KillsBuildAComboThatPaysOutAsScoreAndMoney()
        {
            Game();
            Park(Rock(0), Near(0, 5));
            // Three bolts break the rock, leaving 100 points pending in the combo rather than
            // added to the score.
            for (int i = 0; i < 3; i++)
                TestGame.Do("press 2");
            TestGame.Frames(6);
            Assert.True(TestGame.Shows("Score: 0 + 100"));

            GameObject[] small = Clones("SmallAsteroid");
            // The two halves are placed 4 and 7 ahead. Each kill raises the multiplier, giving
            // labels "2x" and "3x" and a pending total of 600.
            Vector3[] kills = { Near(0, 4), Near(0, 7) };
            Park(small[0].transform, kills[0]);
            Park(small[1].transform, kills[1]);
            TestGame.Do("press 2");
            TestGame.Do("press 2");
            TestGame.Frames(20);
            GUIPointsMultiplier[] labels = TestGame.FindAll<GUIPointsMultiplier>();
            Assert.Equal(new[] { "2x", "3x" }, labels.Select(m => m.Text.text));
            // Each label shows at the kill that made the combo, drifting along z since.
            for (int i = 0; i < 2; i++)
                Assert.InRange((labels[i].transform.position - kills[i]).magnitude, 0, 0.8f);
            Assert.True(TestGame.Shows("Score: 0 + 600"));

            // Once the combo is paid out, the 600 appears in both score and money. The labels are
            // gone within 80 frames.
            TestGame.WaitForCombo();
            Assert.True(TestGame.Shows("Score: 600"));
            Assert.True(TestGame.Shows("Money: 600 Credits"));
            TestGame.Frames(80);
            Assert.Empty(Clones("ComboLabel"));
        }

        [Fact]
        public void ScoreRejectsNegativeIgnoresZeroAndResetDropsTheCombo()
        {
            Game();
            UnityEditorFassade.IScore score = GameLogicCoreInterface.Score;
            int combos = 0;
            score.ScoreComboNewPointsAdded += (sender, e) => combos++;
            // A negative amount throws and zero starts nothing. The first 30 shows no label; the
            // second addition creates one.
            Assert.Throws<ArgumentException>(() => score.AddScore(-1));
            score.AddScore(0);
            Assert.Equal(0, combos);
            score.AddScore(30);
            Assert.Empty(Clones("ComboLabel"));
            score.AddScore(20);
            Assert.Single(Clones("ComboLabel"));

            // Resetting discards the pending 50, so only the later 10 is paid into score and
            // money.
            score.ResetScore();
            score.AddScore(10);
            TestGame.WaitForCombo();
            Assert.Equal((10, 10), (score.CurrentScore, GameLogicCoreInterface.PlayerInput.Money));

            // Points of a kill made while the combo is being paid out, on the timer's thread, are paid too.
            SlowMoney money = new SlowMoney();
            // The standalone ScoreSystem pays into SlowMoney. Paying signals that a payout has
            // begun, and the second AddScore arrives while that payout is still blocked.
            UnityEditorFassade.ScoreSystem combo = new UnityEditorFassade.ScoreSystem(50, money, new Level.Constructor(null, null, null, 1, 1).LevelObjectsInterface);
            combo.AddScore(10);
            Assert.True(money.Paying.Wait(5000));
            combo.AddScore(20);
            money.Added.Set();
            // The loop polls up to 100 × 20 ms for the late 20 to be counted, and then requires a
            // total of exactly 30.
            for (int i = 0; i < 100 && combo.CurrentScore < 30; i++)
                System.Threading.Thread.Sleep(20);
            Assert.Equal(30, combo.CurrentScore);
        }

        // Money that holds up the payout that adds to it, until the test lets it go on.
        private class SlowMoney : ShopSystem.IMoney
        {
            public System.Threading.ManualResetEventSlim Paying = new System.Threading.ManualResetEventSlim(), Added = new System.Threading.ManualResetEventSlim();
            public int CurrentMoney { get; private set; }
            /// <summary>
            /// AddMoney signals Paying and then blocks until Added is set. The 200 ms timeout means
            /// a payout is never held longer than that.
            /// </summary>
            public void AddMoney(int amount) { CurrentMoney += amount; Paying.Set(); Added.Wait(200); }
            public void RemoveMoney(int amount) { CurrentMoney -= amount; }
            public void RemoveAllMoney() { CurrentMoney = 0; }
        }

        // ---- 11: heat ----

        [Fact]
        public void OverheatStopsTheControlsWithWarningsUntilCooled()
        {
            global::PlayerShip ship = Game();
            GUIStatusSigns signs = TestGame.Find<GUIStatusSigns>();
            // Heat 95 plus one rocket shot pushes past MaxHeatLevel. Within 16 frames the alarm
            // sound, a fully opaque heat sign and blinking rings all appear.
            ship.AddHeat(95);
            TestGame.Do("press 1");
            TestGame.Frames(16);
            Assert.True(ship.HeatLevel > ship.MaxHeatLevel);
            Assert.True(signs.audio.isPlaying);
            Assert.Equal(1, signs.HeatSign.renderer.material.color.a);
            Assert.All(TestGame.Find<GUIHeatIndicatorRing>().Rings, r => Assert.True(r.IsInvoking("StartBlinking")));

            // While overheated, holding thrust and firing do nothing: no bolt spawns and the ship
            // stays at rest.
            TestGame.Do("hold w");
            TestGame.Do("press 2");
            TestGame.Frames(1);
            Assert.Empty(Clones("LaserBolt"));
            Assert.Equal(Vector3.zero, ship.rigidbody.velocity);
            TestGame.Do("release w");

            // Forty frames cool the ship below the limit, which silences the alarm and lets the
            // laser fire again.
            TestGame.Frames(40);
            Assert.True(ship.HeatLevel < ship.MaxHeatLevel);
            Assert.False(signs.audio.isPlaying);
            TestGame.Do("press 2");
            Assert.Single(Clones("LaserBolt"));

            // A ship lost while overheated leaves no warning behind for the next one.
            ship.AddHeat(200);
            Assert.True(signs.audio.isPlaying);
            TestGame.DestroyShip();
            TestGame.Frames(160);
            Assert.True(TestGame.Ship() != null && !signs.audio.isPlaying);
        }

        [Fact]
        public void HeatNeverGoesNegativeAndSignalsOnlyPastTheLimit()
        {
            global::PlayerShip ship = Game();
            int exceeded = 0;
            ship.HeatlimitExceeded += () => exceeded++;
            // Removing heat at 0 clamps to 0. Adding 100 raises no event, and only the next single
            // point signals once.
            ship.RemoveHeat(50);
            Assert.Equal(0, ship.HeatLevel);
            ship.AddHeat(100);
            Assert.Equal(0, exceeded);
            ship.AddHeat(1);
            Assert.Equal(1, exceeded);
        }

        // ---- 19: effects ----

        [Fact]
        public void RocketExplosionDamagesPushesFlashesAndCleansUp()
        {
            Game();
            Park(Rock(0), Near(0, 5));
            TestGame.Do("press 1");
            GameObject explosion = null;
            // The loop waits up to 30 frames for the rocket's explosion and keeps the first one
            // found.
            for (int i = 0; i < 30 && explosion == null; i++)
            {
                TestGame.Frames(1);
                explosion = Clones("SmallExplosion").FirstOrDefault();
            }
            GameObject sparks = Engine.SceneObjects.Single(o => o.name == "Sparks" && o.transform.parent == explosion.transform);
            TestGame.Frames(2);
            // Two frames after the blast the rock has lost a lifepoint and been pushed along +z.
            // The sound plays at a pitch of 0.9–1.1, using one of the AudioRandomSound clips.
            Assert.Equal(2, Rock(0).CurrentLifepoints);
            Assert.True(Rock(0).rigidbody.velocity.z > 1);
            Assert.True(explosion.audio.isPlaying);
            Assert.InRange(explosion.audio.pitch, 0.9f, 1.1f);
            Assert.Contains(explosion.audio.clip, explosion.GetComponent<AudioRandomSound>().random_sounds);
            float light = explosion.light.intensity;
            Assert.InRange(light, 2f, 7.9f);

            // The light dims, the sparks are detached and stop emitting, and the shockwave child
            // is gone. Eighty frames later the explosion and sparks are both destroyed.
            TestGame.Frames(20);
            Assert.True(explosion.light.intensity < light);
            Assert.True(sparks.transform.parent == null && !sparks.particleEmitter.emit);
            Assert.DoesNotContain(Engine.SceneObjects, o => o.name == "Shockwave" && o.transform.parent == explosion.transform);
            TestGame.Frames(80);
            Assert.True(explosion == null && sparks == null);
        }

        [Fact]
        public void WormholeArcsLightningAtWhatComesNearAndPushesIt()
        {
            Game();
            Vector3 wormhole = Clones("Wormhole").Single().transform.position;
            Lightning lightning = TestGame.Find<Lightning>();
            // The ship is parked 20 units from the wormhole, while the rock sits 4 units away.
            // This lets the test attribute the lightning to the rock.
            Park(TestGame.Ship(), wormhole + new Vector3(0, 0, -20));
            Park(Rock(0), wormhole + new Vector3(4, 0, 0));
            TestGame.Frames(10);
            Assert.NotEmpty(lightning.particleEmitter.particles);
            // The lightning's end point lies 2.3–2.5 units from the centre. The rock is pushed
            // outward along +x.
            Assert.InRange((lightning.EffectTarget.position - wormhole).magnitude, 2.3f, 2.5f);
            Assert.True(Rock(0).rigidbody.velocity.x > 0);

            // At 15 units away the rock draws no lightning.
            Park(Rock(0), wormhole + new Vector3(15, 0, 0));
            TestGame.Frames(10);
            Assert.Empty(lightning.particleEmitter.particles);
        }

        [Fact]
        public void ShipWreckScattersDebrisThatGoesAway()
        {
            global::PlayerShip ship = Game();
            // The six wrecks sit 8 units apart at x 10 to 50 and z 55. Any debris within 2.1 on x
            // and z can therefore belong to exactly one of them.
            Vector3[] places = Enumerable.Range(0, 6).Select(i => new Vector3(10 + 8 * i, 0, 55)).ToArray();
            foreach (Vector3 place in places)
                UnityEngine.Object.Instantiate(ship.EffectOnDeath, place, Quaternion.identity);
            TestGame.Frames(1);
            Vector3[] debris = Clones("Debris").Select(d => d.transform.position).ToArray();
            Assert.InRange(debris.Length, 1, 30);
            Assert.All(debris, d => Assert.Contains(places, p => Mathf.Abs(d.x - p.x) < 2.1f && Mathf.Abs(d.z - p.z) < 2.1f));
            TestGame.Frames(160);
            Assert.Empty(Clones("Debris"));
        }

        public class DamageTaker : MonoBehaviour
        {
            public List<int> Hits = new List<int>();
            /// <summary>
            /// The method is private, so the recorded hits can only arrive through a call made by
            /// name, such as a Unity message.
            /// </summary>
            private void ApplyDamage(int amount) { Hits.Add(amount); }
        }

        private static GameObject Body(string name, float x, float z, int layer)
        {
            // Each body gets a SphereCollider and a Rigidbody so that overlapping bodies report
            // contacts in the first physics frame.
            GameObject body = new GameObject(name, typeof(SphereCollider), typeof(Rigidbody));
            body.transform.position = new Vector3(x, 0, z);
            body.layer = layer;
            return body;
        }

        [Fact]
        public void ContactDamageGoesToWhatIsHitOrToTheTarget()
        {
            TestGame.Start();
            // The wall is on layer 8 at the origin, and both the spike and the trap overlap it.
            // The spike deals 3 to the wall itself. The trap watches layer mask 1 << 8, so it
            // sends 7 to the distant boss instead.
            DamageTaker wall = Body("Wall", 0, 0, 8).AddComponent<DamageTaker>();
            Body("Spike", 0.6f, 0, 0).AddComponent<DoDamage>().damage_amount = 3;
            DoDamageToTarget trap = Body("Trap", 0, 0.6f, 0).AddComponent<DoDamageToTarget>();
            trap.target = Body("Boss", 50, 50, 0);
            trap.observedLayers = 1 << 8;
            trap.damage_amount = 7;
            DamageTaker boss = trap.target.AddComponent<DamageTaker>();
            TestGame.Frames(1);
            Assert.Equal(new[] { 3 }, wall.Hits);
            Assert.Equal(new[] { 7 }, boss.Hits);
        }

        [Fact]
        public void SmoothRandomIsTheSameAtTheSameTimeAndDriftsSlowly()
        {
            TestGame.Start();
            // Two reads in the same frame return the same vector. After one frame it has moved by
            // more than 1e-6 but no more than 0.1.
            Vector3 now = SmoothRandom.GetVector3(10);
            Assert.Equal(now, SmoothRandom.GetVector3(10));
            TestGame.Frames(1);
            Assert.InRange((SmoothRandom.GetVector3(10) - now).magnitude, 1e-6f, 0.1f);
        }

        [Fact]
        public void F9SavesAScreenshotUnderTheNextFreeNumber()
        {
            string previous = Directory.GetCurrentDirectory();
            // A temporary folder becomes the working directory, so the screenshots land where the
            // test can count them.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("shots").FullName);
            try
            {
                TestGame.Start();
                TestGame.Do("press f9");
                // A placeholder takes the next number, so the second F9 must skip it. This leaves
                // three files, with the new shot saved as screenshot3.png.
                File.WriteAllBytes("screenshot2.png", new byte[0]);
                TestGame.Do("press f9");
                Assert.Equal(3, Directory.GetFiles(".").Length);
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes("screenshot3.png").Take(4));
            }
            finally
            {
                // The previous directory is restored before the folder is deleted, so the process
                // is no longer working inside the folder it removes.
                string folder = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(folder, true);
            }
        }
    }
}
