using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Highscore
{
    /// <summary>
    /// A class for storing high scores on a local highscore board.
    /// Has methods for storing a new highscore locally and retrieving them again.
    /// </summary>
    public class HighscoreSource
    {
        /// <summary>
        /// Slots are numbered 0 to 9, and both reading and saving always cover all of them.
        /// </summary>
        private const int LocalHighscoreCapacity = 10;

        private static string GetLocalName(int id)
        {
            string listKey = "highscoreName" + id;
            // A slot that was never saved reads as "-" with score 0, so the board always has ten
            // entries.
            return PlayerPrefs.GetString(listKey, "-");
        }

        private static void SetLocalName(int id, string name)
        {
            string listKey = "highscoreName" + id;
            PlayerPrefs.SetString(listKey, name);
            PlayerPrefs.Save();
        }

        private static int GetLocalScore(int id)
        {
            string listKey = "highscoreScore" + id;
            return PlayerPrefs.GetInt(listKey, 0);
        }

        private static void SetLocalScore(int id, int score)
        {
            string listKey = "highscoreScore" + id;
            PlayerPrefs.SetInt(listKey, score);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Saves the specified score to the local highscore board.
        /// </summary>
        public static void SaveScoreToLocalHighscore(HighscoreEntry scoreEntry)
        {
            // Reading always yields ten entries, so after the add the list holds eleven and
            // indexing up to nine cannot run out.
            List<HighscoreEntry> entries = new List<HighscoreEntry>(GetLocalHighscoreEntries());
            entries.Add(scoreEntry);
            // OrderByDescending is a stable sort, so a new score that ties an existing one lands
            // below it.
            entries = new List<HighscoreEntry>(entries.OrderByDescending(x => x.Score));

            // Only the top ten are written back, so the eleventh, lowest entry is dropped.
            for (int i = 0; i < LocalHighscoreCapacity; i++)
            {
                // Each setter calls Save, so one merge writes to storage twenty times.
                SetLocalName(i, entries[i].Name);
                SetLocalScore(i, entries[i].Score);
            }
        }

        /// <summary>
        /// Retrieves all of the highscore entries from the local highscore board.
        /// </summary>
        public static HighscoreEntry[] GetLocalHighscoreEntries()
        {
            HighscoreEntry[] entries = new HighscoreEntry[LocalHighscoreCapacity];
            for (int i = 0; i < LocalHighscoreCapacity; i++)
            {
                entries[i] = new HighscoreEntry(GetLocalName(i), GetLocalScore(i));
            }

            return entries;
        }
    }
}
