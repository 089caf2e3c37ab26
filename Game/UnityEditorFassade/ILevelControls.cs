/*
 * Level front used by the game: loads the first or next level, respawns the player ship, exposes
 * level bounds and objects, and relays spawn, destruction and mission-critical-cleared events.
 */
using UnityEngine;
using ObjectPool;
using System.Collections.Generic;
using Level;

namespace UnityEditorFassade
{
    public interface ILevelControls
    {
        event LevelObjects.LevelObjectSpawnedEventHandler LevelObjectSpawned;
        event LevelObjects.LevelObjectDestroyedEventHandler LevelObjectDestroyed;
        event LevelObjects.AllMissionCriticalObjectsDestroyedEventHandler AllMissionCriticalObjectsDestroyed;
        
        Vector3 LevelBounds { get; }

        List<ILevelObject> LevelObjects { get; }

        void LoadFirstLevel();

        void LoadNextLevel();

        void LoadMainMenue();
        void SpawnNewPlayerShip();
    }
}
