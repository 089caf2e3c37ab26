/*
 * Carries the score after a change and the world position tied to it, such as where the last
 * scoring kill happened.
 */
using UnityEngine;

namespace UnityEditorFassade
{
    public class ScoreChangedEventArgs
    {
        public int NewScoreValue { get; private set; }
        public Vector3 Position { get; private set; }

        internal ScoreChangedEventArgs(int newScoreValue, Vector3 position)
        {
            NewScoreValue = newScoreValue;
            Position = position;
        }
        
    }
}
