// The example that does Unity's part: it builds the game's scenes from code (Scenes.cs), runs the
// frame loop of the engine stand-in and takes typed commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Drives the game from standard input: Start sets up the engine and loads MainMenu, then each
    /// line goes through Command, which turns it into input, frames or a text dump of the GUI or
    /// the scene.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Shown once at start, for an unknown command word, and after the error text when a
        /// command's arguments fail to parse.
        /// </summary>
        private const string Help =
            "commands: frames N | press KEY.. | hold KEY.. | release KEY.. | mouse X Y | click TEXT [#N] |\n" +
            "          clickat X Y | type TEXT | screen | objects | help | quit";

        public static int Main(string[] args)
        {
            // Entries other than LogType.Log, such as warnings and errors, also print their stack
            // trace on the next line.
            Engine.LogListener = (message, stackTrace, type) =>
                Console.WriteLine("[" + type + "] " + message + (type == LogType.Log ? "" : "\n" + stackTrace));
            Start("PlayerPrefs.prefs");
            Console.WriteLine(Help);
            string line;
            // The loop ends at end of input or once a command such as quit sets
            // Engine.QuitRequested; in both cases the preferences are saved afterwards.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = Command(line);
                if (output.Length > 0)
                    Console.WriteLine(output);
            }
            // The player writes the preferences when it quits.
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>
        /// Does what Unity does when the game starts: settings, input manager, first scene.
        /// </summary>
        public static void Start(string playerPrefsFile)
        {
            // The scene builder is set before LoadScene so that MainMenu can be built through
            // Scenes.Build, and the closing Frame lets the new scene run once before the first
            // command is read.
            Engine.Reset();
            PlayerPrefs.FilePath = playerPrefsFile;
            Scenes.ConfigureProject();
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadScene("MainMenu");
            Engine.Frame();
        }

        /// <summary>
        /// Runs one typed command and returns what it prints. press, click and type run one frame,
        /// so that the game sees them.
        /// </summary>
        public static string Command(string line)
        {
            // Empty entries are dropped, so "frames   3" gives the words frames and 3; rest keeps
            // everything after the command word, inner spaces included, for click and type.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "frames":
                        // Without a count one frame runs; "frames x" throws FormatException and is
                        // answered with the message and the help.
                        Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                        return "";
                    case "press":
                        foreach (string key in words.Skip(1))
                            PressKey(key);
                        // All keys are pressed first and one frame follows, so they reach the game
                        // together; a mouse button in the list has already had a frame of its own.
                        Frames(1);
                        return "";
                    case "hold":
                        // hold and release run no frame: the change shows in the next frames or
                        // press.
                        foreach (string key in words.Skip(1))
                            SetKey(key, true);
                        return "";
                    case "release":
                        foreach (string key in words.Skip(1))
                            SetKey(key, false);
                        return "";
                    case "mouse":
                        Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                        return "";
                    case "click":
                        int occurrence = 0;
                        // A trailing " #N" picks the Nth control with that text: "click Buy #2"
                        // leaves rest "Buy" and occurrence 2, while "click Buy #x" keeps the whole
                        // text and occurrence 1, since a failed TryParse falls to the else.
                        int hash = rest.LastIndexOf(" #", StringComparison.Ordinal);
                        if (hash >= 0 && int.TryParse(rest.Substring(hash + 2), out occurrence))
                            rest = rest.Substring(0, hash);
                        else
                            occurrence = 1;
                        // Text that the last frame did not draw is refused with a message, and no
                        // frame runs.
                        if (!GUIRecord.LastFrame.Any(c => c.Text == rest))
                            return "? nothing on the screen reads \"" + rest + "\"";
                        GUIRecord.Click(rest, occurrence - 1);
                        Frames(1);
                        return "";
                    case "clickat":
                        GUIRecord.ClickAt(new Vector2(Number(words[1]), Number(words[2])));
                        Frames(1);
                        return "";
                    case "type":
                        GUIRecord.Type(rest);
                        Frames(1);
                        return "";
                    case "screen":
                        return Screenshot();
                    case "objects":
                        return Objects();
                    case "quit":
                        Application.Quit();
                        return "";
                    default:
                        return Help;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Only parse and argument errors become a reply; any other exception that reaches
                // Command leaves it and ends Main.
                return "? " + e.Message + "\n" + Help;
            }
        }

        public static void Frames(int count)
        {
            // Stops as soon as the game asks to quit, so a long frames count after quit runs no
            // further frames.
            for (int i = 0; i < count && !Engine.QuitRequested; i++)
                Engine.Frame();
        }

        private static float Number(string text)
        {
            // Invariant culture, so "1.5" reads the same whatever the system's decimal separator.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void PressKey(string name)
        {
            // mouse0 and mouse1, in any case, name mouse buttons; every other name is parsed as a
            // key.
            int button = MouseButton(name);
            if (button < 0)
            {
                KeyCode key = Input.ParseKey(name);
                Input.Press(key);
                // The key also goes to GUIRecord, so GUI code in the next frame sees it as a key
                // event.
                GUIRecord.KeyEvent(key);
            }
            else
            {
                // The button stays down for one frame of its own and is let go before the caller's
                // frame, which then sees it up.
                Input.SetMouseButton(button, true);
                Frames(1);
                Input.SetMouseButton(button, false);
            }
        }

        private static void SetKey(string name, bool down)
        {
            int button = MouseButton(name);
            if (button >= 0)
                Input.SetMouseButton(button, down);
            else if (down)
                Input.Hold(Input.ParseKey(name));
            else
                Input.Release(Input.ParseKey(name));
        }

        private static int MouseButton(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "mouse0": return 0;
                case "mouse1": return 1;
                default: return -1;
            }
        }

        /// <summary>
        /// What the GUI drew in the last frame, in order.
        /// </summary>
        public static string Screenshot()
        {
            // One line per control, e.g. kind Button, text Play, enabled, rect 10.4, 20, 100, 30
            // gives "Button    Play  @(10,20 100x30)": the kind is padded to nine characters and
            // coordinates are rounded to whole numbers.
            return string.Join("\n", GUIRecord.LastFrame.Select(c =>
                string.Format(CultureInfo.InvariantCulture, "{0,-9} {1}{2}  @({3:0},{4:0} {5:0}x{6:0})",
                    c.Kind, c.Text, c.Enabled ? "" : " [disabled]", c.Rect.x, c.Rect.y, c.Rect.width, c.Rect.height)));
        }

        /// <summary>
        /// The scene's root objects with their positions, rotations and the values that matter for the game.
        /// </summary>
        public static string Objects()
        {
            // Children are left out; rotation and speed appear only when not zero, lifepoints and
            // heat only on objects with a LevelObject or PlayerShip component.
            return string.Join("\n", Engine.SceneObjects.Where(o => o.transform.parent == null).Select(o =>
            {
                string text = string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0.0}, {3:0.0}, {4:0.0})",
                    o.name, o.activeSelf ? "" : " [inactive]", o.transform.position.x, o.transform.position.y, o.transform.position.z);
                Vector3 angles = o.transform.eulerAngles;
                if (angles != Vector3.zero)
                    text += string.Format(CultureInfo.InvariantCulture, " rotation ({0:0.0}, {1:0.0}, {2:0.0})", angles.x, angles.y, angles.z);
                ObjectPool.LevelObject levelObject = o.GetComponent<ObjectPool.LevelObject>();
                if (levelObject != null)
                    text += " lifepoints " + levelObject.CurrentLifepoints;
                ObjectPool.PlayerShip ship = o.GetComponent<ObjectPool.PlayerShip>();
                if (ship != null)
                    text += string.Format(CultureInfo.InvariantCulture, " heat {0:0.0}/{1:0}", ship.HeatLevel, ship.MaxHeatLevel);
                if (o.rigidbody != null && o.rigidbody.velocity != Vector3.zero)
                    text += string.Format(CultureInfo.InvariantCulture, " speed {0:0.0}", o.rigidbody.velocity.magnitude);
                return text;
            }));
        }
    }
}
