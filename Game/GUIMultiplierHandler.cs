/*
 * Spawns a floating multiplier popup at the scored position whenever the score system reports
 * combo points with a multiplier above 1. The handler is attached to the score event only while
 * this component is enabled. Setting Multiplier on the new popup fills in its text.
 */
using System.Collections.Generic;
using UnityEditorFassade;
using UnityEngine;

public class GUIMultiplierHandler : MonoBehaviour
{
    private List<GUIPointsMultiplier> _activePointsMultiplier;
    public Transform ScoreComboItem;

    private void Start()
    {
        _activePointsMultiplier = new List<GUIPointsMultiplier>();
    }

    private void OnEnable()
    {
        GameLogicCoreInterface.Score.ScoreComboNewPointsAdded += ScoreComboNewPointsAddedEventHandler;
    }

    private void OnDisable()
    {
        GameLogicCoreInterface.Score.ScoreComboNewPointsAdded -= ScoreComboNewPointsAddedEventHandler;
    }

    /// <summary>
    /// Removes a finished popup from _activePointsMultiplier, using the sender passed by
    /// GUIPointsMultiplier.GUIPointsDestroyed.
    /// </summary>
    private void GUIPointsDestroyedEventHandler(GUIPointsMultiplier sender, GUIPointsDestroyedEventArgs e)
    {
        _activePointsMultiplier.Remove(sender);
    }

    private void ScoreComboNewPointsAddedEventHandler(object sender, ScoreComboEventArgs e)
    {
        // Plain points with a multiplier of 1 or less get no popup; a multiplier of 3 spawns one
        // that reads "3x".
        if (e.Multiplier <= 1) return;
        var scoreComboItem = (Transform) Instantiate(ScoreComboItem, e.Position, ScoreComboItem.rotation);
        var pointsMultiplier = scoreComboItem.GetComponent<GUIPointsMultiplier>();
        pointsMultiplier.Multiplier = e.Multiplier;
    }
}
