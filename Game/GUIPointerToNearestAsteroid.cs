/*
 * Turns this object to point at the nearest mission-critical level object. FindNearestTarget runs
 * on a timer every SearchAsteroidFrequency seconds, scanning the cached list inherited from
 * LevelObjectDependent and keeping the closest entry that still has a game object. LateUpdate
 * turns toward that target each frame. When there is no target, it refreshes the list.
 */
using UnityEngine;

public class GUIPointerToNearestAsteroid : LevelObjectDependent
{
    public float SearchAsteroidFrequency = 0.5f;

    private ObjectPool.ILevelObject _currentTarget;
    private bool _possibleUpdateProblemDetected;

	// Use this for initialization
	void Start ()
	{
        // First search runs immediately, then repeats at the configured interval; the object fades
        // to 0.6 alpha over one second.
        InvokeRepeating("FindNearestTarget", 0, SearchAsteroidFrequency);
        iTween.FadeTo(gameObject, 0.6f, 1f);
	}

    private void FindNearestTarget()
    {
        if (_levelObjects == null)
            _levelObjects = GameLogicCoreInterface.LevelControls.LevelObjects;


        float distanceToTarget = 0;
        // -1 marks that no candidate has been measured yet, so the first qualifying object always
        // becomes the target.
        float distanceToNearestAsteroid = -1;
        foreach (var o in _levelObjects)
        {
            var levelObject = o as ObjectPool.LevelObject;
            if (levelObject == null)
                continue;
            if (levelObject.GameObjectReference() == null)
                continue;
            if(!levelObject.IsMissionCritical) continue;
            distanceToTarget = Level.Tools.CalculateDirectionToTarget(transform.position,
                                                                     levelObject.GameObjectReference().transform.position).magnitude;
            if (distanceToNearestAsteroid == -1)
            {
                distanceToNearestAsteroid = distanceToTarget;
                _currentTarget = levelObject;
            }
            else if (distanceToTarget < distanceToNearestAsteroid)
            {
                distanceToNearestAsteroid = distanceToTarget;
                _currentTarget = levelObject;
            }
        }

        // Entries that compare equal to null as ObjectPool.LevelObject are pruned; if nothing is
        // left, the list is fetched again from the level controls.
        _levelObjects.RemoveAll(l => (ObjectPool.LevelObject) l == null);
        if (_levelObjects.Count == 0)
        {
            UpdateLevelObjectsList();
        }
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
	    if ((ObjectPool.LevelObject)_currentTarget == null)
	    {
	        // The first frame without a target only sets the flag; after that, each frame without
	        // a target refreshes the level object list.
	        if (_possibleUpdateProblemDetected)
	        {
                UpdateLevelObjectsList();
	        }
            _possibleUpdateProblemDetected = true;
	        return;
	    }
        var direction = Level.Tools.CalculateDirectionToTarget(transform.position,
                                                           _currentTarget.GameObjectReference().transform.position);

        // Rotates to look along the negated direction, with iTween smoothing the turn over one
        // second.
        iTween.RotateUpdate(gameObject, Quaternion.LookRotation(-direction).eulerAngles, 1);
	}
}
