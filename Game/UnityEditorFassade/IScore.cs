/*
 * Score front: adds points, reports and resets the current score, raises combo and score-change
 * events, and reads and saves local highscore entries.
 */
using System;
using Highscore;
using UnityEditorFassade;
using UnityEngine;

namespace UnityEditorFassade
{
    public interface IScore
    {
        event ScoreSystem.ScoreComboEventHandler ScoreComboNewPointsAdded;
        event ScoreSystem.ScoreChangedEventHandler ScoreChanged;

        void AddScore(int amount);

        Int32 CurrentScore { get; }
        void AddLocalScoreEntry(HighscoreEntry scoreEntry);
        HighscoreEntry[] GetLocalScoreEntries();
        void ResetScore();
    }
    
}
