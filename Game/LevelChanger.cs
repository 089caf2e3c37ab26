/*
 * Runs level transitions: it loads the first or next level through the core's level controls,
 * optionally redraws boundary markers, and broadcasts messages around each change. Transitions
 * start from the "LoadFirstLevel" and "LoadNextLevel" messages, or when the level controls report
 * all mission-critical objects destroyed. Each one broadcasts "LevelChangeImminent" before loading
 * and "LevelChanged" after.
 */
using System.Collections.Generic;
using Level;
using UnityEngine;

public class LevelChanger : MonoBehaviour
{
    public bool DrawLevelBounds = false;
    public Transform LevelBoundaryPrefab;
    private List<LevelBoundsMarker> levelMarker;
 
    private void OnEnable()
    {
        Messenger.AddListener("LoadNextLevel", LoadNextLevel);
        Messenger.AddListener("LoadFirstLevel", LoadFirstLevel);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("LoadNextLevel", LoadNextLevel);
        Messenger.RemoveListener("LoadFirstLevel", LoadFirstLevel);
    }

    private void Awake()
    {
        // The marker list exists only when DrawLevelBounds is set at Awake; SetupLevelBorders
        // relies on it.
        if (DrawLevelBounds)
            levelMarker = new List<LevelBoundsMarker>();
    }

    private void Start()
    {
        GameLogicCoreInterface.LevelControls.AllMissionCriticalObjectsDestroyed += LoadNextLevel;
    }

    private void SetupLevelBorders()
    {
        Vector3 bounds = GameLogicCoreInterface.LevelControls.LevelBounds;
        foreach (LevelBoundsMarker marker in levelMarker)
        {
            Destroy(marker.gameObject);
        }
        levelMarker.Clear();
        // Five points close a rectangle from the origin to (bounds.x, bounds.z); each adjacent
        // pair becomes one marker, giving four edges.
        List <Vector3> levelBounds = new List<Vector3> (new Vector3[] { Vector3.zero, new Vector3 (0, 0, bounds.z), new Vector3 (bounds.x, 0, bounds.z), new Vector3 (bounds.x, 0, 0), Vector3.zero });
        for (int i = 0; i < levelBounds.Count - 1; i++)
        {
            LevelBoundsMarker m = ((Transform) Instantiate(LevelBoundaryPrefab)).GetComponent<LevelBoundsMarker>();
            m.levelBoundPositions = levelBounds.GetRange(i, 2);
            levelMarker.Add (m);
        }
    }

    public void LoadFirstLevel()
    {
        Messenger.Broadcast("LevelChangeImminent");
        // Score, items and money are reset only here, so next-level loads keep them.
        GameLogicCoreInterface.Score.ResetScore();
        GameLogicCoreInterface.LevelControls.LoadFirstLevel();
        GameLogicCoreInterface.PlayerInput.ResetItemsAndMoney();

        if (DrawLevelBounds)
            SetupLevelBorders();

        Messenger.Broadcast("FirstLevelLoaded");
        Messenger.Broadcast("LevelChanged");
    }

    public void LoadNextLevel()
    {
        Messenger.Broadcast("LevelChangeImminent");
        GameLogicCoreInterface.LevelControls.LoadNextLevel();

        if (DrawLevelBounds)
            SetupLevelBorders();

        Messenger.Broadcast("LevelChanged");
    }
}
