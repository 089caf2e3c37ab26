using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InstantiateObjectsInRadius : MonoBehaviour
{

    const int NumberOfSpawnRetries = 3;

    public int NumberOfSpawnedObjects;
    public bool RandomNumberOfSpawnedObjects = true;
    public bool SpawnObjectsAtStart = true;

    public Vector3 SpawnRadius;

    public Transform[] ObjectsToSpawn;

    /// <summary>
    /// This generator is static and created once, so it is shared by all instances.
    /// </summary>
    private static System.Random _random;

    void Start()
    {
        if ( _random == null )
        {
            _random = new System.Random( );
        }
        //spawn our customer objects
        if ( SpawnObjectsAtStart )
        {
            SpawnObjects( );
        }
    }

    void SpawnObjects( )
    {
        //initialization
        Transform objToSpawn;
        int numberOfObjectsToSpawn = NumberOfSpawnedObjects;

        //pick random object
        objToSpawn = ObjectsToSpawn[_random.Next( ObjectsToSpawn.Length )];

        //determine random number
        if ( RandomNumberOfSpawnedObjects )
        {
            // Next(N) returns 0 to N-1. For example, N = 5 spawns 0 to 4 objects, never 5.
            numberOfObjectsToSpawn = _random.Next( NumberOfSpawnedObjects );
        }

        //for every random position of that object
        for ( int i = 0 ; i < numberOfObjectsToSpawn ; i++ )
        {
            Vector3 spawnPosition;
            try
            {
                //find free space
                spawnPosition = FindFreeSpawnPosition( objToSpawn );
            }
            catch ( Level.SpawningFailedException )
            {
                //skip this iteration and go on - spawning failed
                continue;
            }

            //instatiate an object at that position
            Instantiate( objToSpawn , spawnPosition , Quaternion.Euler( UnityEngine.Random.onUnitSphere * 360 ) );
        }
    }

    float GetMaxExtends( Collider c )
    {
        List<float> allSizes = new List<float>( );
        allSizes.Add( c.bounds.extents.x );
        allSizes.Add( c.bounds.extents.y );
        allSizes.Add( c.bounds.extents.z );

        // For example, extents (1, 2, 0.5) give 2, so the free-space check uses a sphere big
        // enough for the widest axis.
        return allSizes.Max( );
    }

    //checks a maximum of NumberOfSpawnRetries times if there is free space to spawn an object
    Vector3 FindFreeSpawnPosition( Transform objectToSpawn )
    {

        int numberOfSpawnRetry = 0;

        Vector3 spawnRadius = SpawnRadius;



        // Up to NumberOfSpawnRetries (3) positions are tried before the exception is thrown.
        while ( numberOfSpawnRetry < NumberOfSpawnRetries )
        {
            numberOfSpawnRetry++;
            //generate random vector
            Vector3 randomVec = transform.position + new Vector3(
                                                                    (float)( _random.NextDouble( ) * 2 - 1 ) * spawnRadius.x ,
                                                                    (float)( _random.NextDouble( ) * 2 - 1 ) * spawnRadius.y ,
                                                                    (float)( _random.NextDouble( ) * 2 - 1 ) * spawnRadius.z
                                                                );

            //check if its free using a sphere check around it with the size of the objectToSpawn
            if ( !Physics.CheckSphere( randomVec , GetMaxExtends( objectToSpawn.collider ) ) )
            {
                return randomVec;
            }
        }

        //we can be realistically certain, that there wont be free space to spawn something here
        throw new Level.SpawningFailedException( );
    }

}
