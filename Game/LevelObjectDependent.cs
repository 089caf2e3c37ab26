/*
 * Base class that keeps a cached list of the current level's objects in _levelObjects and
 * refreshes it on level events from Messenger. Spawn and destroy events refresh the list only
 * between a LevelChanged event and the next LevelChangeImminent event. The flag starts set, so
 * nothing is refreshed until the first LevelChanged. Subclasses read _levelObjects and can call
 * UpdateLevelObjectsList themselves.
 */
using System.Collections.Generic;
using ObjectPool;
using Level;
using UnityEngine;

public class LevelObjectDependent : MonoBehaviour
{
    protected List<ILevelObject> _levelObjects;

    bool ignoreLevelChanges = true;
    private void LevelChangeImminentEventHandler()
    {
        // While a level change is pending, spawn and destroy events are ignored, so objects from
        // the outgoing level do not trigger refreshes.
        ignoreLevelChanges = true;
    }

    private void LevelChangedEventHandler()
    {
        ignoreLevelChanges = false;
        // Accepts later spawn and destroy events again and loads the new level's object list.
        UpdateLevelObjectsList();
    }

    private void LevelObjectSpawnedEventHandler(object sender, LevelObjectSpawnedEventArgs e)
    {
        if (!ignoreLevelChanges)
        {
            UpdateLevelObjectsList();
        }
    }

    private void LevelObjectDestroyedEventHandler(object sender, LevelObjectDestroyedEventArgs e)
    {
        if (!ignoreLevelChanges)
        {
            UpdateLevelObjectsList();
        }
    }

    private void OnEnable()
    {
        Messenger.AddListener("LevelChangeImminent", LevelChangeImminentEventHandler);
        Messenger.AddListener("LevelChanged", LevelChangedEventHandler);
        Messenger<object, LevelObjectSpawnedEventArgs>.AddListener("LevelObjectSpawned", LevelObjectSpawnedEventHandler);
        Messenger<object, LevelObjectDestroyedEventArgs>.AddListener("LevelObjectDestroyed", LevelObjectDestroyedEventHandler);
    }


    private void OnDisable()
    {
        Messenger.RemoveListener("LevelChangeImminent", LevelChangeImminentEventHandler);
        Messenger.RemoveListener("LevelChanged", LevelChangedEventHandler);
        Messenger<object, LevelObjectSpawnedEventArgs>.RemoveListener("LevelObjectSpawned", LevelObjectSpawnedEventHandler);
        Messenger<object, LevelObjectDestroyedEventArgs>.RemoveListener("LevelObjectDestroyed", LevelObjectDestroyedEventHandler);

    }

    protected void UpdateLevelObjectsList()
    {
        // Takes whatever list the level controls currently expose; callers such as the asteroid
        // pointer also use this when their own copy runs empty.
        _levelObjects = GameLogicCoreInterface.LevelControls.LevelObjects;
    }
}
