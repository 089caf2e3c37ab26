// Stand-in for Unity's Screen, Resolution, QualitySettings, AudioListener and PlayerPrefs
// (UnityEngine): plain settings holders with no display or sound behind them; PlayerPrefs is kept
// in a plain text file (PlayerPrefs.FilePath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps screen, quality, volume and saved-preference settings as static fields in memory.
    /// PlayerPrefs reads its values from FilePath on first access and writes them back only when
    /// Save is called. Screen.Reset restores the fixed defaults and drops the loaded preferences.
    /// </summary>
    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        private static int _width = 1024, _height = 768;

        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static bool fullScreen;
        public static bool showCursor = true;

        // The display's modes: Reset reports these five; a test may report others.
        public static Resolution[] resolutions;

        /// <summary>
        /// Here this is always the size last set, while Unity reports the desktop resolution when
        /// the player runs windowed.
        /// </summary>
        public static Resolution currentResolution { get { return R(_width, _height); } }

        /// <summary>
        /// The size changes at once here; Unity applies a resolution change only when the current
        /// frame is finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1024, 768, false);
            resolutions = new[] { R(800, 600), R(1024, 768), R(1280, 720), R(1280, 1024), R(1920, 1080) };
            showCursor = true;
            QualitySettings.SetQualityLevel(0);
            AudioListener.volume = 1f;
            PlayerPrefs.Unload();
        }

        private static Resolution R(int w, int h)
        {
            Resolution r = new Resolution();
            r.width = w;
            r.height = h;
            return r;
        }
    }

    public static class QualitySettings
    {
        private static int _level;

        // Unity's six default quality levels.
        public static string[] names
        {
            // This list is fixed here, while Unity returns the quality levels set up in the
            // project.
            get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
        }

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index)
        {
            _level = Math.Max(0, Math.Min(names.Length - 1, index));
        }
    }

    // Only the global volume is used; the component itself does nothing.
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    // Typed values (int, float, string) by key, as Unity keeps them. The file has one entry a line:
    // "type<TAB>key<TAB>value" with backslash escapes for tab, newline and backslash.
    public static class PlayerPrefs
    {
        public static string FilePath = "PlayerPrefs.prefs";

        private static Dictionary<string, object> _values;
        private static string _loadedFrom;

        // A (re)start of the player reads the values from the file again.
        internal static void Unload() { _values = null; }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath) Load();
                return _values;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        // A key stored with another type reads as missing, as in Unity.
        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = kv.Value is float
                    ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        }

        private static void Load()
        {
            _values = new Dictionary<string, object>();
            _loadedFrom = FilePath;
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "int")
                {
                    int i;
                    if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) _values[key] = i;
                }
                else if (parts[0] == "float")
                {
                    float f;
                    if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) _values[key] = f;
                }
                else if (parts[0] == "string") _values[key] = value;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
