/*
 * Displays the current score as a label, updated from the score system's ScoreChanged event. The
 * subscription is made lazily inside OnGUI, and OnDisable drops it so the next enable subscribes
 * again.
 */
using UnityEditorFassade;
using UnityEngine;

public class GUIPoints : MonoBehaviour
{
    private IScore _score = null;

    private int _currentScore = 0;

    private void ScoreChangedEventHandler(object sender, ScoreChangedEventArgs e)
    {
        _currentScore = e.NewScoreValue;
    }

    private void OnGUI()
    {
        // The frame that subscribes draws no label; until the first change event arrives, the
        // label shows 0.
        if (_score == null)
        {
            _score = GameLogicCoreInterface.Score;
            _score.ScoreChanged += ScoreChangedEventHandler;
            return;
        }
        GUI.Label(new Rect(Screen.width / 10, Screen.height / 14, 100, 100), "Score: " + _currentScore);
    }

    private void OnDisable()
    {
        // The score source outlives this label, so the handler is removed; OnGUI subscribes again.
        if (_score != null)
        {
            _score.ScoreChanged -= ScoreChangedEventHandler;
            _score = null;
        }
    }
}
