using System;
using System.IO;
using System.Linq;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, with PlayerPrefs in a fresh file, and drives it.
    /// </summary>
    public static class TestGame
    {
        public static string Start()
        {
            string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".prefs");
            Program.Start(prefs);
            return prefs;
        }

        /// <summary>
        /// Starts the game and clicks New Game in the main menu.
        /// </summary>
        public static void NewGame()
        {
            Start();
            Click("(N)ew Game");
            Frames(3);
        }

        /// <summary>
        /// Takes the ship's shields down, then its hull, and runs a frame.
        /// </summary>
        public static void DestroyShip()
        {
            global::PlayerShip ship = Ship();
            while (ship.ShieldsUp)
                ship.ApplyDamage(new System.Collections.Hashtable { { "amount", 5 } });
            ship.ApplyDamage(new System.Collections.Hashtable { { "amount", 5 } });
            Frames(1);
        }

        public static void Frames(int count)
        {
            Program.Frames(count);
        }

        public static void Do(string command)
        {
            Program.Command(command);
        }

        public static void Click(string text)
        {
            Assert.Contains(GUIRecord.LastFrame, c => c.Text == text);
            Program.Command("click " + text);
        }

        public static bool Shows(string text)
        {
            return GUIRecord.LastFrame.Any(c => c.Text == text);
        }

        public static T Find<T>() where T : Component
        {
            return Engine.SceneObjects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public static T[] FindAll<T>() where T : Component
        {
            return Engine.SceneObjects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
        }

        public static global::PlayerShip Ship()
        {
            return (global::PlayerShip)GameLogicCoreInterface.PlayerInput.GetPlayerShipReference();
        }

        /// <summary>
        /// The combo timer of the score runs in real time, on a thread of its own: waits for its
        /// payout (at most a few seconds), then runs a frame.
        /// </summary>
        public static void WaitForCombo()
        {
            using (ManualResetEventSlim paid = new ManualResetEventSlim())
            {
                UnityEditorFassade.ScoreSystem.ScoreChangedEventHandler handler = (sender, e) => paid.Set();
                GameLogicCoreInterface.Score.ScoreChanged += handler;
                paid.Wait(5000);
                GameLogicCoreInterface.Score.ScoreChanged -= handler;
            }
            Frames(1);
        }
    }
}
