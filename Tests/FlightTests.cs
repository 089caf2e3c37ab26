/*
 * Drives the running game through the host's text commands and checks flight, level changes, the
 * HUD, camera rigs and border wrapping against the live objects. Most tests call NewGame, which
 * stores a control scheme in PlayerPrefs before clicking New Game. They then move the asteroids
 * out of the way with ParkAsteroids. After that they send commands such as "hold w" or "frames 30"
 * through Do and read positions, velocities and screen text. OutAndBack steps single frames to
 * measure how far objects move and return. BareLevel instead builds a Level.Constructor from
 * hand-made prefabs on a reset Engine, so the last two tests need no scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using ItemPool;
using Level;
using ObjectPool;
using ObjectPool.Projectiles;
using UnityEngine;
using Xunit;
using Ship = ObjectPool.PlayerShip;

namespace Tests
{
    public class FlightTests
    {
        /// <summary>
        /// The scheme index is written after TestGame.Start and before New Game is clicked, so the
        /// new level reads it; the tests pass 0 for keyboard steering and 1 for mouse aiming, and
        /// the 20 frames let the level finish loading.
        /// </summary>
        private static void NewGame(int controlScheme)
        {
            TestGame.Start();
            PlayerPrefs.SetInt("selectedControlSchemeIndex", controlScheme);
            Do("click (N)ew Game", "frames 20");
        }

        /// <summary>
        /// Runs the commands in order and joins their outputs, so one call can both act and read,
        /// e.g. Do("objects") returns the listing, and every command's effect lands before the next
        /// one runs.
        /// </summary>
        private static string Do(params string[] commands)
        {
            return string.Join("", commands.Select(Program.Command));
        }

        private static Vector3 V(float x, float z)
        {
            return new Vector3(x, 0, z);
        }

        /// <summary>
        /// Looks the asteroids up afresh on each call, so destroyed ones drop out and indices
        /// follow the engine's current order.
        /// </summary>
        private static Asteroid[] Rocks()
        {
            return TestGame.FindAll<Asteroid>();
        }

        /// <summary>
        /// Read on every call because a level change replaces the bounds.
        /// </summary>
        private static Vector3 Bounds()
        {
            return GameLogicCoreInterface.LevelControls.LevelBounds;
        }

        /// <summary>
        /// Angular velocity is cleared as well, so a placed object neither drifts nor keeps
        /// spinning from earlier forces.
        /// </summary>
        private static void Place(Component o, Vector3 position, Vector3 velocity)
        {
            o.transform.position = position;
            o.rigidbody.velocity = velocity;
            o.rigidbody.angularVelocity = Vector3.zero;
        }

        // Parks the asteroids around a quarter of the level, off the ship's row and column.
        private static Ship ParkAsteroids()
        {
            // Four columns 4 apart, column i % 4 and row i / 4, starting 6 left of and 4 below the
            // quarter point; with 80 × 80 bounds the eight first-level rocks land at x 14, 18, 22,
            // 26 and z 16, 20, while the ship sits at (40, 40).
            for (int i = 0; i < Rocks().Length; i++)
                Place(Rocks()[i], V(Bounds().x / 4 - 6 + 4 * (i % 4), Bounds().z / 4 - 4 + 4 * (i / 4)), Vector3.zero);
            return TestGame.Ship();
        }

        /// <summary>
        /// The y parts are zeroed on copies, since Vector3 is a struct, so the angle in degrees (0
        /// to 180) is measured in the flat play plane only.
        /// </summary>
        private static float FlatAngle(Vector3 a, Vector3 b)
        {
            a.y = b.y = 0;
            return Vector3.Angle(a, b);
        }

        private static void Near(Vector3 expected, Vector3 actual, float tolerance)
        {
            Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
        }

        /// <summary>
        /// Single throws unless exactly one camera rig exists.
        /// </summary>
        private static CameraSetup Rig()
        {
            return TestGame.FindAll<CameraSetup>().Single();
        }

        /// <summary>
        /// First direct child carrying T; First throws when there is none, which makes the call
        /// itself an assertion.
        /// </summary>
        private static Transform Child<T>(Transform parent) where T : Component
        {
            return parent.Cast<Transform>().First(t => t.GetComponent<T>() != null);
        }

        // Per object: how far it got from its place within the frames, and how close it came back then.
        private static Vector2[] OutAndBack(int frames, params Transform[] objects)
        {
            // Start positions are taken once, before any frame runs.
            Vector3[] homes = objects.Select(o => o.position).ToArray();
            // x is the farthest distance so far and starts at 0; y is the closest return and
            // starts at 1, so an object that never moves keeps y = 1, which the callers' ranges
            // reject.
            Vector2[] range = objects.Select(o => new Vector2(0, 1)).ToArray();
            for (int i = 0; i < frames; i++)
            {
                Do("frames 1");
                for (int o = 0; o < objects.Length; o++)
                {
                    float off = (objects[o].position - homes[o]).magnitude;
                    range[o].x = Mathf.Max(range[o].x, off);
                    // A distance only counts as a return once the object has been more than 0.1
                    // away; offsets 0.05, 0.3, 0.01 over three frames give (0.3, 0.01).
                    if (range[o].x > 0.1f)
                        range[o].y = Mathf.Min(range[o].y, off);
                }
            }
            return range;
        }

        [Fact]
        public void NewGameShowsTheFirstLevelAroundTheShip()
        {
            TestGame.Start();
            Do("click (N)ew Game", "frames 3");
            string objects = Do("objects"), screen = Do("screen");
            Vector3 b = Bounds();
            // The ship starts at the centre of the bounds; the invariant culture with one decimal
            // matches the "objects" listing, e.g. "(40.0, 0.0, 40.0)" for 80 × 80.
            Assert.Contains(string.Format(CultureInfo.InvariantCulture, "PlayerShip(Clone) ({0:0.0}, 0.0, {1:0.0})", b.x / 2, b.z / 2), objects);
            // Multiline lets ^ match at every line start, so each asteroid line of the listing is
            // counted once.
            Assert.Equal(8, Regex.Matches(objects, @"^Asteroid\(Clone\) ", RegexOptions.Multiline).Count);
            Assert.All(Rocks(), r => Assert.True(r.transform.position.x >= 0 && r.transform.position.x <= b.x && r.transform.position.z >= 0 && r.transform.position.z <= b.z));
            foreach (string text in new[] { "Shop (E)  @(10,10", "Score: 0  @", "Money: 0 Credits", "HullIntegrity: 100%", "HeatLevel: 0%" })
                Assert.Contains(text, screen);

            Ship ship = TestGame.Ship();
            // Slot order is fixed: Laser, then Shotgun, then Rocket Salvo.
            Assert.Equal(new[] { "Laser", "Shotgun", "Rocket Salvo" }, ship.GetAvailableItemSlots().Select(slot => ship.GetItem(slot).Name));
            // Each slot position must hold an Item child; Child throws otherwise.
            Assert.All(ship.ShipItemSlotPositions, slot => Child<Item>(slot));
            Assert.Same(ship.transform, Rig().GetComponent<FollowTransform>().target);
            // The four markers sit on the level's corners in this order, starting at the origin.
            Assert.Equal(new[] { Vector3.zero, V(0, b.z), V(b.x, b.z), V(b.x, 0) },
                TestGame.FindAll<LevelBoundsMarker>().Select(m => m.levelBoundPositions[0]));
        }

        [Fact]
        public void HeldThrustFliesAcrossTheBorderAndTurnKeysTurn()
        {
            NewGame(0);
            Ship ship = ParkAsteroids();
            float topSpeed = 0;
            bool wrapped = false;
            Do("hold w");
            for (int i = 0; i < 250; i++)
            {
                float z = ship.transform.position.z;
                Do("frames 1");
                // A wrap shows as z dropping by more than half the level in one frame, a jump that
                // forward flight cannot make.
                wrapped |= ship.transform.position.z < z - Bounds().z / 2;
                topSpeed = Mathf.Max(topSpeed, ship.rigidbody.velocity.magnitude);
            }
            Do("release w");
            Assert.True(wrapped);
            // Held thrust must reach at least 14, and the cap may be overshot by 0.2 at most.
            Assert.InRange(topSpeed, 14, ship.MaxSpeedOfRigidbody + 0.2f);

            Do("hold d", "frames 10");
            Assert.True(ship.rigidbody.angularVelocity.y > 1);
            // The left arrow turns the other way as well, so the arrow keys steer like a and d.
            Do("release d", "hold left", "frames 30");
            Assert.True(ship.rigidbody.angularVelocity.y < -1);
        }

        [Fact]
        public void MouseTurnsTheShipWThrustsSBacksAndADoubleTapBoosts()
        {
            NewGame(1);
            Ship ship = ParkAsteroids();
            // Velocity component along an axis, by dot product; positive means moving that way.
            System.Func<Vector3, float> along = axis => Vector3.Dot(ship.rigidbody.velocity, axis);
            // Aims at a screen point; 200 frames give the ship time to turn.
            Do("mouse 900 384", "frames 200");
            Transform cursor = ship.transform.Cast<Transform>().Single(t => t.name == "AimCursor(Clone)");
            // The aim cursor projects back onto the mouse point, 30 units in front of the GUI
            // camera.
            Near(new Vector3(900, 384, 30), Rig().GuiCamera.WorldToScreenPoint(cursor.position), 0.5f);
            Assert.InRange(FlatAngle(ship.transform.forward, cursor.position - ship.transform.position), 0, 5);

            Do("hold w", "frames 25");
            Assert.True(along(ship.transform.forward) > 3);
            Do("release w", "hold s", "frames 60", "release s");
            Assert.True(along(ship.transform.forward) < -3);

            // Stops the ship so the boost is measured from rest.
            Place(ship, ship.transform.position, Vector3.zero);
            // Two presses of d one frame apart count as a double tap and throw the ship sideways
            // along its right axis.
            Do("frames 30", "press d", "frames 1", "press d", "frames 1");
            Assert.True(along(ship.transform.right) > 20);
            // Overheated by the boost: no thrust until the keys rest half a second.
            Do("hold w", "frames 25");
            // Forward speed stays within ±0.5 while w is held.
            Assert.InRange(along(ship.transform.forward), -0.5f, 0.5f);
            Do("release w", "frames 30", "hold w", "frames 25");
            Assert.True(along(ship.transform.forward) > 3);
        }

        [Fact]
        public void MouseSchemeOverheatHoldsTheControlsUntilCooledThoughTheKeysRest()
        {
            NewGame(1);
            Ship ship = ParkAsteroids();
            GUIStatusSigns signs = TestGame.Find<GUIStatusSigns>();
            // Pushes heat past the maximum to force an overheat.
            ship.AddHeat(140);
            Do("frames 30");
            // An overheat also starts the warning sound of the status signs.
            Assert.True(ship.HeatLevel > ship.MaxHeatLevel && signs.audio.isPlaying);

            // The keys have rested past the side boost's half second: still no thrust, no shot.
            Do("hold w", "press 2", "frames 10", "release w");
            // Pressing 2 fired no laser bolt.
            Assert.DoesNotContain(Engine.SceneObjects, o => o.name == "LaserBolt(Clone)");
            Assert.InRange(ship.rigidbody.velocity.magnitude, 0, 0.01f);

            // 150 frames let the heat drop below the maximum; the warning stops and thrust works
            // again.
            Do("frames 150");
            Assert.True(ship.HeatLevel < ship.MaxHeatLevel);
            Assert.False(signs.audio.isPlaying);
            Do("hold w", "frames 10");
            Assert.True(Vector3.Dot(ship.rigidbody.velocity, ship.transform.forward) > 1);
        }

        [Fact]
        public void ClearedLevelMakesWayForABiggerOneWithMoreAndHarderAsteroids()
        {
            NewGame(0);
            int changes = 0;
            // Counts "LevelChanged" broadcasts from the global Messenger.
            Callback counter = delegate { changes++; };
            Messenger.AddListener("LevelChanged", counter);
            Vector3 first = Bounds();
            Ship firstShip = TestGame.Ship();
            CameraSetup firstRig = Rig();
            DestroyAllAsteroids();
            Assert.Equal(1, changes);
            Vector3 b = Bounds();
            // The next level is at least 80 and no smaller than the last one in each direction,
            // and at most 100.
            Assert.True(b.x >= Mathf.Max(80, first.x) && b.x <= 100 && b.z >= Mathf.Max(80, first.z) && b.z <= 100);
            // The new ship starts at the centre of the new bounds.
            Near(b / 2, TestGame.Ship().transform.position, 0.001f);
            // The new asteroids appear only after two frames.
            Do("frames 2");
            // The asteroid count grows by four per level in these asserts: 8, 12, then 16.
            Assert.Equal(12, Rocks().Length);
            // Cubes do not appear on the second level; the third level has them (checked below).
            Assert.DoesNotContain(Rocks(), r => r is Cube);
            // Unity's == reports destroyed objects as null, so the old ship and rig were destroyed
            // and replaced.
            Assert.True(firstShip == null && firstRig == null);
            Assert.Same(TestGame.Ship().transform, Rig().GetComponent<FollowTransform>().target);
            // The third marker holds the far corner of the new bounds.
            Assert.Equal(V(b.x, b.z), TestGame.FindAll<LevelBoundsMarker>()[2].levelBoundPositions[0]);

            DestroyAllAsteroids();
            Do("frames 2");
            // The Messenger is global, so the listener is removed before the count is checked and
            // does not carry into other tests.
            Messenger.RemoveListener("LevelChanged", counter);
            Assert.Equal(2, changes);
            Assert.Equal(16, Rocks().Length);
            Assert.Contains(Rocks(), r => r is Cube);
        }

        /// <summary>
        /// Damages every asteroid by 100 for up to ten rounds and stops as soon as TestGame.Ship()
        /// returns a new ship, which only a level change creates.
        /// </summary>
        private static void DestroyAllAsteroids()
        {
            Ship ship = TestGame.Ship();
            for (int round = 0; round < 10; round++)
            {
                foreach (Asteroid rock in Rocks())
                {
                    rock.ApplyDamage(new Hashtable { { "amount", 100 } });
                    if (TestGame.Ship() != ship)
                        return;
                }
                // A frame between rounds refreshes what Rocks() returns.
                Do("frames 1");
            }
            // Reached only if ten rounds never replaced the ship.
            Assert.Fail("the level did not change");
        }

        [Fact]
        public void HudShowsTheShipsValuesLivesAndAPointerToTheNearestAsteroid()
        {
            NewGame(0);
            Ship ship = ParkAsteroids();
            // Firing weapon 2 once adds heat.
            Do("press 2");
            Assert.True(ship.HeatLevel > 0);
            // The HUD shows the truncated percentage, e.g. heat 6 of 40 reads "HeatLevel: 15%".
            Assert.Contains("HeatLevel: " + (int)(ship.HeatLevel / ship.MaxHeatLevel * 100) + "%", Do("screen"));
            ship.AddHeat(76);
            Do("frames 20");
            // With the extra heat, the first two of the three rings are opaque (alpha above 0.9)
            // and the third is not.
            Assert.Equal(new[] { true, true, false }, TestGame.Find<GUIHeatIndicatorRing>().Rings.Select(r => r.renderer.material.color.a > 0.9f));
            // Three life icons hang under the GUI camera.
            Assert.Equal(3, Rig().GuiCamera.transform.Cast<Transform>().Count(t => t.name == "LifeIcon(Clone)"));

            Transform pointer = Child<GUIPointerToNearestAsteroid>(Rig().transform);
            // Puts one rock 10 units below the ship on z, far closer than the parked grid.
            Place(Rocks()[0], ship.transform.position + V(0, -10), Vector3.zero);
            Do("frames 250");
            // After 250 frames the pointer faces −z, toward that rock, within 10 degrees.
            Assert.InRange(FlatAngle(pointer.forward, V(0, -1)), 0, 10);
        }

        [Fact]
        public void CameraRigCoversTheWrappedLevelFollowsTheShipAndLagsBehind()
        {
            NewGame(0);
            Ship ship = ParkAsteroids();
            CameraSetup rig = Rig();
            Vector3 b = Bounds();
            // The eight side cameras are offset by one full level width or depth, so the wrapped
            // copies of the level are filmed around the middle one.
            Assert.Equal(new[] { V(0, b.z), V(0, -b.z), V(-b.x, 0), V(b.x, 0), V(-b.x, b.z), V(b.x, b.z), V(-b.x, -b.z), V(b.x, -b.z) },
                new[] { rig.CameraUp, rig.CameraDown, rig.CameraLeft, rig.CameraRight, rig.CameraUpLeft, rig.CameraUpRight, rig.CameraDownLeft, rig.CameraDownRight }
                    .Select(c => c.transform.localPosition));

            // Cameras is the child that FollowTargetDelay moves with a delay.
            Transform cameras = rig.GetComponent<FollowTargetDelay>().Cameras;
            Do("hold w");
            for (int i = 0; i < 30; i++)
            {
                Do("frames 1");
                // The rig itself tracks the ship exactly on every frame.
                Near(ship.transform.position, rig.transform.position, 0.001f);
            }
            // The delayed cameras trail behind under forward thrust by 0.1 to 2 units on local z.
            Assert.InRange(cameras.localPosition.z, -2, -0.1f);
        }

        [Fact]
        public void MenuBackdropTurnsWithTheMouseOrbitsAndDriftsBackToItsPlace()
        {
            TestGame.Start();
            Transform planet = TestGame.Find<MouseLook>().transform, moon = TestGame.Find<OrbitTarget>().transform;
            float yaw = planet.eulerAngles.y;
            // A mouse move of 20 turns the menu planet by 30 degrees within one frame, compared to
            // two decimals.
            Do("mouse 20 0", "frames 1");
            Assert.Equal(yaw + 30, planet.eulerAngles.y, 2);

            // Measures the hovering and the random mover over 400 frames.
            Vector2[] drift = OutAndBack(400, TestGame.Find<HoveringMovement>().transform, TestGame.Find<RandomMovement>().transform);
            Assert.InRange(drift[0].x, 0.69f, 0.72f);
            Assert.InRange(drift[1].x, 0.1f, 1.42f);
            // Both come back to within 0.02 of their start.
            Assert.All(drift, d => Assert.InRange(d.y, 0, 0.02f));

            Vector3 arm = moon.position - planet.position;
            Do("frames 90");
            // The moon orbits 90 degrees around the planet in 90 frames, compared as whole
            // degrees.
            Assert.Equal(90, Vector3.Angle(arm, moon.position - planet.position), 0);
        }

        [Fact]
        public void ShieldStaysFlatWormholeTurnsMissileFacesItsFlightCubePlatesSwing()
        {
            NewGame(0);
            Ship ship = ParkAsteroids();
            // Tilts the ship 20 degrees in pitch and turns it 45 in yaw.
            ship.transform.rotation = Quaternion.Euler(20, 45, 0);
            Transform wormhole = TestGame.Find<GravitationalPush>().transform;
            float yaw = wormhole.eulerAngles.y;
            Do("frames 30");
            // The shield keeps only the yaw and drops the pitch.
            Near(new Vector3(0, 45, 0), ((ShieldedPlayerShip)ship).ShieldEffect.transform.eulerAngles, 0.5f);
            // The wormhole yaws 18 degrees in 30 frames.
            Assert.Equal(yaw + 18, wormhole.eulerAngles.y, 1);

            ship.transform.rotation = Quaternion.identity;
            GameLogicCoreInterface core = TestGame.Find<GameLogicCoreInterface>();
            // Puts the homing missile into the front slot, which key 2 fires.
            ship.AddItem(core.WeaponItems.Single(w => w.Name == "Homing Missile"), ShipItemSlot.front);
            Do("press 2", "frames 1");
            // Only the missile carries LookToVelocity among the projectiles.
            ProjectileBase missile = TestGame.FindAll<ProjectileBase>().Single(p => p.GetComponent<LookToVelocity>() != null);
            // Seeking is disabled so the velocity set next is not steered away.
            missile.GetComponent<PropertyTargetSeeking>().enabled = false;
            Place(missile, missile.transform.position, V(-10, 0));
            Do("frames 15");
            // The missile turns to face its flight along −x.
            Assert.InRange(FlatAngle(missile.transform.forward, missile.rigidbody.velocity), 0, 10);
            Assert.InRange(FlatAngle(missile.transform.forward, V(-1, 0)), 0, 20);
            // Slower than its threshold, it keeps its heading.
            missile.constantForce.enabled = false;
            missile.GetComponent<LookToVelocity>().velocityThreshhold = 1;
            Place(missile, missile.transform.position, Vector3.zero);
            Do("frames 5");
            Assert.InRange(FlatAngle(missile.transform.forward, V(-1, 0)), 0, 20);

            // A Cube prefab is placed at three quarters of the bounds.
            Transform cube = ((Component)Object.Instantiate(core.Asteroids.OfType<Cube>().First(), Bounds() * 0.75f, Quaternion.identity)).transform;
            // Kinematic, so the cube stays put and only the plate's own swing moves it.
            cube.rigidbody.isKinematic = true;
            Vector2 swing = OutAndBack(120, Child<CubePlateBehaviour>(cube))[0];
            // The plate swings out about 0.3 and comes back to within 0.02.
            Assert.InRange(swing.x, 0.29f, 0.31f);
            Assert.InRange(swing.y, 0, 0.02f);
        }

        [Fact]
        public void RightTurnWinsAnIdleShipDampsItsSpinAndSpeedIsCapped()
        {
            NewGame(0);
            Ship ship = ParkAsteroids();
            ShipControlsKeyboard controls = TestGame.Find<ShipControlsKeyboard>();
            foreach (bool right in new[] { true, false })
            {
                Place(ship, ship.transform.position, Vector3.zero);
                // Sets the private turn flags directly: left is always on and right only in the
                // first pass, so both at once give +0.2 (right wins) and left alone gives −0.2.
                foreach (string flag in new[] { "_rotateLeft", "_rotateRight" })
                    typeof(ShipControlsBase).GetField(flag, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controls, flag == "_rotateLeft" || right);
                Do("frames 1");
                Assert.Equal(right ? 0.2f : -0.2f, ship.rigidbody.angularVelocity.y, 2);
            }

            // A spin of 3 is damped into 2 to 2.85 in one frame and below 0.1 after 100.
            ship.rigidbody.angularVelocity = new Vector3(0, 3, 0);
            Do("frames 1");
            Assert.InRange(ship.rigidbody.angularVelocity.y, 2, 2.85f);
            Do("frames 100");
            Assert.InRange(ship.rigidbody.angularVelocity.magnitude, 0, 0.1f);

            // A speed of 40 is cut to the ship's maximum within one frame.
            Place(ship, ship.transform.position, V(0, 40));
            Do("frames 1");
            Assert.InRange(ship.rigidbody.velocity.magnitude, 14, ship.MaxSpeedOfRigidbody);
        }

        [Fact]
        public void BordersWrapToTheOppositeSideAndAHelperColliderStandsInAcrossThem()
        {
            NewGame(0);
            Ship ship = ParkAsteroids();
            Vector3 b = Bounds();
            // Just inside the far edges on x and z.
            float x = b.x - 0.1f, z = b.z - 0.1f;
            // Each case holds a start, a velocity and the expected position two frames later: e.g.
            // x just short of the far edge moving +10 reappears near x = 0.2.
            Vector3[][] cases =
            {
                new[] { V(x, 30), V(10, 0), V(0.2f, 30) },
                new[] { V(0.1f, 30), V(-10, 0), V(x - 0.1f, 30) },
                new[] { V(30, z), V(0, 10), V(30, 0.2f) },
                new[] { V(30, 0.1f), V(0, -10), V(30, z - 0.1f) },
                new[] { V(x, z), V(10, 10), V(0.2f, 0.2f) }
            };
            foreach (Vector3[] c in cases)
            {
                Place(ship, c[0], c[1]);
                Do("frames 2");
                Near(c[2], ship.transform.position, 0.15f);
            }
            // Returns the ship to the centre so it is away from the rock cases below.
            Place(ship, b / 2, Vector3.zero);

            Asteroid rock = Rocks()[0];
            // The helper that stands in for this rock across the borders.
            HelperLevelObject helper = TestGame.FindAll<HelperLevelObject>().Single(h => h.BaseLevelObject == rock);
            // The helper's radius equals the asteroid's, 1.6.
            Assert.Equal(1.6f, ((SphereCollider)helper.collider).radius, 3);
            // Each case holds a rock position and the helper position it should get: the rock
            // shifted by one level size across the nearer border, e.g. x = b.x − 0.5 gives −0.5,
            // and a corner shifts on both axes.
            cases = new[]
            {
                new[] { V(b.x - 0.5f, 30), V(-0.5f, 30) },
                new[] { V(1, 30), V(b.x + 1, 30) },
                new[] { V(30, b.z - 1), V(30, -1) },
                new[] { V(30, 0.5f), V(30, b.z + 0.5f) },
                new[] { V(1, 1), V(b.x + 1, b.z + 1) }
            };
            foreach (Vector3[] c in cases)
            {
                Place(rock, c[0], Vector3.zero);
                Do("frames 1");
                Assert.True(helper.gameObject.activeSelf);
                Near(c[1], helper.transform.position, 0.01f);
            }
            // At 1.7 from the border, farther than the radius of 1.6, no helper is needed and it
            // is switched off.
            Place(rock, V(1.7f, 30), Vector3.zero);
            Do("frames 1");
            Assert.False(helper.gameObject.activeSelf);
        }

        /// <summary>
        /// Always hands out the single ship it was given.
        /// </summary>
        private class ShipSource : IPlayerObjects
        {
            public ILevelObject Ship;
            public ILevelObject GetPlayerShip() { return Ship; }
        }

        /// <summary>
        /// Builds a GameObject with a SphereCollider of the given radius and a T that names its own
        /// transform as the prefab reference.
        /// </summary>
        private static T Prefab<T>(float radius) where T : LevelObject
        {
            T levelObject = new GameObject(typeof(T).Name, typeof(SphereCollider)).AddComponent<T>();
            levelObject.GetComponent<SphereCollider>().radius = radius;
            levelObject.LevelObjectPrefabReference = levelObject.transform;
            return levelObject;
        }

        // A first level without a scene: a ship (radius 0.5), mission-critical asteroids (radius 1.6).
        private static Level.Constructor BareLevel(float size, int asteroids)
        {
            // Clears the engine's objects from earlier tests.
            Engine.Reset();
            ILevelObject ship;
            StandardAsteroid rock;
            // The prefabs are made inside the Engine.Assets() scope, which the using block closes
            // before the level is built.
            using (Engine.Assets())
            {
                ship = Prefab<TestLevelObject>(0.5f);
                rock = Prefab<StandardAsteroid>(1.6f);
                rock.MissionCritical = true;
            }
            // Only the easy difficulty has asteroids: a list holding just the rock prefab.
            Level.Constructor level = new Level.Constructor(new ShipSource { Ship = ship },
                new ObjectPool.Constructor(null, new Dictionary<string, IPlayerShip>(), new Dictionary<LevelOfDifficulty, List<IAsteroid>>
                    { { LevelOfDifficulty.easy, new List<IAsteroid> { rock } } }).EnemyObjectsInterface, null, 3, 0);
            // Square level of the given size.
            level.LevelGeometryInterface.MinimumLevelBounds = V(size, size);
            level.LevelObjectsInterface.BaseNumberOfAsteroids = asteroids;
            // No increment, so every level asks for the same number of asteroids.
            level.LevelObjectsInterface.IncrementOfAsteroidsPerLevel = 0;
            level.LevelOperationsInterface.LoadFirstLevel();
            return level;
        }

        [Fact]
        public void CrowdedLevelGetsOnlyTheAsteroidsThatFitWithoutOverlap()
        {
            // Asks for 40 asteroids in a 12 × 12 level, far more than fit.
            LevelObject[] placed = BareLevel(12, 40).LevelObjectsInterface.GetLevelObjects().Cast<LevelObject>().ToArray();
            // Some but not all get placed: between 3 and 20.
            Assert.InRange(placed.Length, 3, 20);
            foreach (LevelObject a in placed)
                foreach (LevelObject o in placed.Where(o => o != a))
                    Assert.True((a.transform.position - o.transform.position).magnitude >= ((SphereCollider)a.collider).radius + ((SphereCollider)o.collider).radius - 0.001f);
        }

        [Fact]
        public void AllMissionCriticalObjectsDestroyedFiresOnceUntilNewOnesArrive()
        {
            Level.Constructor level = BareLevel(40, 3);
            ILevelObjects objects = level.LevelObjectsInterface;
            int fired = 0;
            // Counts how often the event fires.
            objects.AllMissionCriticalObjectsDestroyed += delegate { fired++; };
            for (int round = 1; round <= 2; round++)
            {
                LevelObject[] rocks = objects.GetLevelObjects().OfType<StandardAsteroid>().ToArray();
                Assert.Equal(3, rocks.Length);
                rocks[0].DestroyThisObject();
                rocks[1].DestroyThisObject();
                // The first two rocks leave the count unchanged; only the last mission-critical
                // rock fires the event.
                Assert.Equal(round - 1, fired);
                rocks[2].DestroyThisObject();
                Assert.Equal(round, fired);
                // The ship is destroyed too, before the next level loads.
                objects.GetLevelObjects().OfType<TestLevelObject>().Single().DestroyThisObject();
                level.LevelOperationsInterface.LoadNextLevel();
                // Loading the next level does not fire the event again; its three new rocks make
                // it fire once more in round two.
                Assert.Equal(round, fired);
            }
        }
    }
}
