namespace Highscore
{
    /// <summary>
    /// A class representing a highscore entry with a name and score.
    /// </summary>
    public class HighscoreEntry
    {
        /// <summary>
        /// Set only in the constructor, so an entry never changes after creation.
        /// </summary>
        private string _name;
        private int _score;

        /// <summary>
        /// Gets the name of the player for this highscore entry.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the score of this highscore entry.
        /// </summary>
        public int Score
        {
            get { return _score; }
        }

        /// <summary>
        /// Creates a new highscore entry with the specified name and score.
        /// </summary>
        public HighscoreEntry(string name, int score)
        {
            // The name is stored as given; null or empty is not rejected.
            _name = name;
            _score = score;
        }
    }
}
