/*
 * Carries a pending combo's running point total, its multiplier so far and the position of the
 * last kill, reported before the combo is paid into the score.
 */
using UnityEngine;

namespace UnityEditorFassade
{
    public class ScoreComboEventArgs
    {
        public int NewTempScoreValue { get; private set; }
        public int Multiplier { get; private set; }
        public Vector3 Position { get; private set; }

        internal ScoreComboEventArgs(int newTempScoreValue, int multiplier, Vector3 position)
        {
            NewTempScoreValue = newTempScoreValue;
            Multiplier = multiplier;
            Position = position;
        }
        
    }
}
