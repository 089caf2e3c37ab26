/*
 * Tests the menus by sending commands such as "click (O)ptions", "press escape" and "frames 1" to
 * the host. It then checks which GUIMenue is visible, the GUI controls recorded in the last frame,
 * and global state such as Screen, QualitySettings, AudioListener.volume, Time.timeScale and
 * PlayerPrefs. Drawn parses the "screen" output into the texts of one kind of control, and Showing
 * reads a menu's Visible flag. Clicks that load a scene or apply settings need a frame before
 * their effect shows, so TestGame.Frames(1) follows them. The value returned by TestGame.Start is
 * passed to Program.Start to restart with the stored preferences.
 */
using System.Linq;
using Highscore;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menus: main menu, options, highscore board, pause menu and the error console.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// The texts of the controls of one kind, read from the host's screen command.
        /// </summary>
        private static string[] Drawn(string kind)
        {
            // Each screen line holds the kind, the text from column 10 and then "  @(" with the
            // position, e.g. "Button    (N)ew Game  @(…" gives "(N)ew Game"; this relies on the
            // kind column being ten characters wide.
            return Program.Command("screen").Split('\n')
                .Where(line => line.StartsWith(kind + " "))
                .Select(line => line.Substring(10, line.LastIndexOf("  @(") - 10))
                .ToArray();
        }

        private static bool Showing<T>() where T : GUIMenue
        {
            // A menu that does not exist counts as not showing.
            T menu = TestGame.Find<T>();
            return menu != null && menu.Visible;
        }

        private static string[] ConsoleTexts()
        {
            // The console draws its messages as text areas.
            return GUIRecord.LastFrame.Where(c => c.Kind == "TextArea").Select(c => c.Text).ToArray();
        }

        [Fact]
        public void MainMenuButtonsLeadToTheirScreens()
        {
            TestGame.Start();
            Assert.Equal(new[] { "(N)ew Game", "(H)ighscore", "(O)ptions", "(Q)uit Game" }, Drawn("Button"));

            TestGame.Do("click (O)ptions");
            Assert.True(Showing<GUIOptions>());
            Assert.Contains("(S)ave Settings", Drawn("Button"));
            Assert.DoesNotContain("(N)ew Game", Drawn("Button"));

            TestGame.Do("click (B)ack");
            TestGame.Do("click (H)ighscore");
            // The highscore screen exists only after a frame.
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GUIHighscore>());

            // A fresh start for each button, since the earlier clicks left the main menu.
            TestGame.Start();
            TestGame.Do("click (N)ew Game");
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GameLogicCoreInterface>());

            TestGame.Start();
            TestGame.Do("click (Q)uit Game");
            // Quit only sets the engine's request flag.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void OptionsSaveAppliesAndShowsTheSettingsAgainAfterARestart()
        {
            string prefs = TestGame.Start();
            TestGame.Do("click (O)ptions");
            // Single arrows and "#n" pick the nth matching control: resolution, then quality, then
            // control scheme.
            TestGame.Do("click >");
            TestGame.Do("click Fullscreen:");
            TestGame.Do("click > #2");
            Rect slider = GUIRecord.LastFrame.Single(c => c.Kind == "Slider").Rect;
            // Clicks at three quarters of the slider's width, halfway up, which sets the volume to
            // 0.75.
            TestGame.Do("clickat " + (slider.x + slider.width * 0.75f) + " " + (slider.y + slider.height / 2));
            TestGame.Do("click < #3");
            TestGame.Do("click (S)ave Settings");
            // Saved settings apply on the next frame.
            TestGame.Frames(1);

            Assert.Equal((1280, 1024, true), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.InRange(AudioListener.volume, 0.749f, 0.751f);
            Assert.Equal(0, PlayerPrefs.GetInt("selectedControlSchemeIndex"));
            TestGame.Do("click (B)ack");
            Assert.True(Showing<GUIMainMenue>());
            Assert.False(Showing<GUIOptions>());

            // Restarts with the stored preferences: the screen mode is restored at once, quality
            // and volume after a frame.
            Program.Start(prefs);
            Assert.Equal((1280, 1024, true), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen));
            TestGame.Frames(1);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.InRange(AudioListener.volume, 0.749f, 0.751f);
            TestGame.Do("click (O)ptions");
            Assert.Equal(new[] { "1280 x 1024", "Fast", "Audio Volume: ", "75%", " ", "Keyboard" }, Drawn("Label"));
            // The fullscreen toggle shows on.
            Assert.Equal(true, GUIRecord.LastFrame.Single(c => c.Kind == "Toggle").Value);

            // A display with no mode of 1024x768 or more offers all its modes.
            TestGame.Do("click (B)ack");
            UnityEngine.Screen.resolutions = new[] { new Resolution { width = 800, height = 600 }, new Resolution { width = 1280, height = 720 } };
            // The options are reopened from the pause menu of a new game so they read the new
            // resolution list.
            TestGame.Do("click (N)ew Game");
            TestGame.Frames(1);
            TestGame.Do("press escape");
            TestGame.Do("click (O)ptions");
            Assert.Equal("1280 x 720", Drawn("Label")[0]);
        }

        [Fact]
        public void HighscoreScreenListsTheTopTenAndLeadsBackOrToANewGame()
        {
            TestGame.Start();
            for (int i = 1; i <= 11; i++)
                HighscoreSource.SaveScoreToLocalHighscore(new HighscoreEntry("pilot" + i, i * 100));
            TestGame.Do("click (H)ighscore");
            TestGame.Frames(1);
            // Top ten in descending order, name then score: pilot11 with 1100 first and pilot1
            // dropped.
            string[] expected = Enumerable.Range(2, 10).Reverse().SelectMany(i => new[] { "pilot" + i, (i * 100).ToString() }).ToArray();
            Assert.Equal(expected, Drawn("Label"));

            TestGame.Do("click (M)ain Menu");
            TestGame.Frames(1);
            Assert.True(Showing<GUIMainMenue>());
            // The h and m hotkeys move between the highscore board and the main menu.
            TestGame.Do("press h");
            TestGame.Frames(1);
            TestGame.Do("press m");
            TestGame.Frames(1);
            Assert.True(Showing<GUIMainMenue>());
            TestGame.Do("press h");
            TestGame.Frames(1);
            TestGame.Do("click (N)ew Game");
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GameLogicCoreInterface>());

            TestGame.Start();
            TestGame.Do("press h");
            TestGame.Frames(1);
            TestGame.Do("press n");
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GameLogicCoreInterface>());
        }

        [Fact]
        public void EscapeOpensThePauseMenuWhichPausesAndLeadsOn()
        {
            TestGame.NewGame();
            TestGame.Do("press escape");
            Assert.Equal(new[] { "Shop (E)", "Show Console Output", "(N)ew Game", "(O)ptions", "(M)ain Menu", "(Q)uit Game" }, Drawn("Button"));
            // Pausing sets the time scale to 0, and game time stays put over five frames.
            Assert.Equal(0f, Time.timeScale);
            float time = Time.time;
            TestGame.Frames(5);
            Assert.Equal(time, Time.time);

            TestGame.Do("click (O)ptions");
            Assert.True(Showing<GUIOptions>());
            // Options replace the pause menu instead of stacking on it.
            Assert.False(Showing<GUIPlayMenue>());
            TestGame.Do("click (B)ack");
            // Back from options returns to the pause menu, not the main menu.
            Assert.True(Showing<GUIPlayMenue>());
            TestGame.Do("press escape");
            Assert.False(Showing<GUIPlayMenue>());
            // Closing the pause menu resumes time.
            Assert.Equal(1f, Time.timeScale);

            GameLogicCoreInterface first = TestGame.Find<GameLogicCoreInterface>();
            TestGame.Do("press escape");
            TestGame.Do("click (N)ew Game");
            TestGame.Frames(1);
            // New Game from the pause menu replaces the game core and runs at full speed.
            Assert.NotSame(first, TestGame.Find<GameLogicCoreInterface>());
            Assert.Equal(1f, Time.timeScale);

            TestGame.Do("press escape");
            TestGame.Do("click (M)ain Menu");
            TestGame.Frames(1);
            Assert.True(Showing<GUIMainMenue>());
            Assert.Equal(1f, Time.timeScale);

            TestGame.Do("click (N)ew Game");
            TestGame.Frames(1);
            TestGame.Do("press escape");
            TestGame.Do("click (Q)uit Game");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ConsoleButtonOpensTheCollectedLogMessages()
        {
            TestGame.NewGame();
            TestGame.Do("click Show Console Output");
            Assert.True(Showing<GUIErrorConsole>());
            // The ship's start-up message was already collected before the console opened.
            Assert.Contains(ConsoleTexts(), text => text.Contains("PlayerShip awake"));
            int count = ConsoleTexts().Length;

            // Firing logs a new message, which the open console shows at once.
            TestGame.Do("press 2");
            Assert.True(ConsoleTexts().Length > count);
            Assert.Contains(ConsoleTexts(), text => text.Contains("Using itemSlot: front name:Laser"));

            TestGame.Do("click Show Console Output");
            // Clicking the button again closes the console.
            Assert.Empty(ConsoleTexts());
        }

        [Fact]
        public void ConsoleButtonAppearsOnlyOnceAMessageArrived()
        {
            TestGame.NewGame();
            // A console that has collected nothing yet is swapped into the top-left GUI.
            GUIErrorConsole fresh = new GameObject("FreshConsole").AddComponent<GUIErrorConsole>();
            TestGame.Find<GUITopLeft>().ErrorConsole = fresh;
            TestGame.Frames(1);
            Assert.False(TestGame.Shows("Show Console Output"));

            TestGame.Do("press 2");
            // The first message makes the button appear but leaves the console closed.
            Assert.True(TestGame.Shows("Show Console Output"));
            Assert.False(fresh.Visible);
        }

        [Fact]
        public void OpeningAMenuClosesTheOtherAndOnlyAUserCloseResumesTheGame()
        {
            TestGame.NewGame();
            // All menus are collected once, so the Single checks count exactly one visible menu
            // among them.
            GUIMenue[] menus = TestGame.FindAll<GUIMenue>();
            TestGame.Do("click Show Console Output");
            // Escape while the console is open switches to the pause menu.
            TestGame.Do("press escape");
            Assert.True(Showing<GUIPlayMenue>());
            Assert.Single(menus, m => m.Visible);

            TestGame.Do("click (O)ptions");
            Assert.True(Showing<GUIOptions>());
            Assert.Single(menus, m => m.Visible);
            Assert.Equal(0f, Time.timeScale);

            // The shop key works even from the options and replaces them.
            TestGame.Do("press e");
            Assert.True(Showing<GUIShop>());
            Assert.Single(menus, m => m.Visible);
            // Escape from the shop goes back to the pause menu, with time still stopped.
            TestGame.Do("press escape");
            Assert.True(Showing<GUIPlayMenue>());
            Assert.Single(menus, m => m.Visible);
            Assert.Equal(0f, Time.timeScale);
            TestGame.Do("press escape");
            Assert.DoesNotContain(menus, m => m.Visible);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void MenusStayShutOnceTheLivesRanOut()
        {
            TestGame.NewGame();
            TestGame.Do("click Show Console Output");
            // Running out of lives closes the open console.
            Messenger.Broadcast("PlayerLifesDepleted");
            TestGame.Frames(1);
            Assert.False(Showing<GUIErrorConsole>());

            TestGame.Do("press escape");
            TestGame.Do("press e");
            TestGame.Do("click Show Console Output");
            // Afterwards neither escape, the shop key nor the console button opens anything, and
            // the game is not paused.
            Assert.DoesNotContain(TestGame.FindAll<GUIMenue>(), m => m.Visible);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void MenuHotkeysActOnlyWhileTheirMenuIsVisible()
        {
            TestGame.Start();
            TestGame.Do("press o");
            Assert.True(Showing<GUIOptions>());
            // n and q do nothing while the options show.
            TestGame.Do("press n");
            TestGame.Do("press q");
            TestGame.Frames(1);
            Assert.False(Engine.QuitRequested);
            Assert.True(Showing<GUIOptions>());
            TestGame.Do("click >");
            // s saves in the options, applying the next resolution, 1280 wide.
            TestGame.Do("press s");
            TestGame.Frames(1);
            Assert.Equal(1280, UnityEngine.Screen.width);
            TestGame.Do("press b");
            Assert.True(Showing<GUIMainMenue>());
            TestGame.Do("press h");
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GUIHighscore>());

            TestGame.Start();
            TestGame.Do("press n");
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GameLogicCoreInterface>());
            // m does nothing during play and leads to the main menu only from the pause menu.
            TestGame.Do("press m");
            TestGame.Frames(1);
            Assert.NotNull(TestGame.Find<GameLogicCoreInterface>());
            TestGame.Do("press escape");
            TestGame.Do("press m");
            TestGame.Frames(1);
            Assert.True(Showing<GUIMainMenue>());
            TestGame.Do("press q");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void OptionArrowsWrapAroundAndBackDiscardsUnsavedChanges()
        {
            TestGame.Start();
            TestGame.Do("click (O)ptions");
            // "<" from the first resolution wraps to the last; every arrow row wraps at both ends.
            TestGame.Do("click <");
            Assert.True(TestGame.Shows("1920 x 1080"));
            TestGame.Do("click >");
            Assert.True(TestGame.Shows("1024 x 768"));
            TestGame.Do("click < #2");
            Assert.True(TestGame.Shows("Fantastic"));
            TestGame.Do("click > #2");
            Assert.True(TestGame.Shows("Fastest"));
            // The scheme starts at KeyboardAndMouse, the last one, so ">" wraps to Keyboard.
            TestGame.Do("click > #3");
            Assert.True(TestGame.Shows("Keyboard"));
            TestGame.Do("click < #3");
            Assert.True(TestGame.Shows("KeyboardAndMouse"));

            // Changes made and then left with Back are discarded: the options reopen at 1024 ×
            // 768, windowed, and the screen is unchanged.
            TestGame.Do("click >");
            TestGame.Do("click Fullscreen:");
            TestGame.Do("click (B)ack");
            TestGame.Do("click (O)ptions");
            Assert.True(TestGame.Shows("1024 x 768"));
            Assert.Equal(false, GUIRecord.LastFrame.Single(c => c.Kind == "Toggle").Value);
            Assert.Equal((1024, false), (UnityEngine.Screen.width, UnityEngine.Screen.fullScreen));
        }

        [Fact]
        public void OptionsStartFromDefaultsAndStoredIndicesOutOfRangeFallBack()
        {
            string prefs = TestGame.Start();
            // First start defaults: volume 0.5 and control scheme 1.
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("audioVolume"));
            Assert.Equal(0.5f, AudioListener.volume);
            Assert.Equal(1, PlayerPrefs.GetInt("selectedControlSchemeIndex"));

            // Stored indices beyond the lists fall back to the first entries: 1024 × 768 and
            // Keyboard.
            PlayerPrefs.SetInt("selectedResolutionIndex", 7);
            PlayerPrefs.SetInt("selectedControlSchemeIndex", 5);
            PlayerPrefs.Save();
            Program.Start(prefs);
            TestGame.Frames(1);
            TestGame.Do("click (O)ptions");
            Assert.True(TestGame.Shows("1024 x 768"));
            Assert.True(TestGame.Shows("Keyboard"));
            Assert.Equal(1024, UnityEngine.Screen.width);
        }
    }
}
