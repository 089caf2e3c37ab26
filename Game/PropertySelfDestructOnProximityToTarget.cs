/*
 * Polls the sibling target-seeking component every tenth of a second. Once its current target is
 * closer than SelfDestructDistance, it self-destructs the projectile.
 */
using ObjectPool.Projectiles.Properties;
using UnityEngine;

[RequireComponent(typeof(PropertyTargetSeeking))]
public class PropertySelfDestructOnProximityToTarget : ProjectilePropertyBase
{
    private PropertyTargetSeeking _targetSeeking;


    /// <summary>Destruction distance for triggering self destruction.</summary>
    public float SelfDestructDistance = 1.0f;

    void Start( )
    {
        base.Start( );

        _targetSeeking = gameObject.GetComponent<PropertyTargetSeeking>();

        // Polling starts 0.1 seconds after seeking begins, so with the default 0.5 second delay
        // the first check runs at 0.6 seconds.
        InvokeRepeating( "CheckDistanceToTarget" , _targetSeeking.StartToSeekForTargetsDelay + .1f, .1f );
    }

    /// <summary>Field update for distance checks.</summary>
    private void CheckDistanceToTarget( )
    {
        if ( _targetSeeking.CurrentTarget && _targetSeeking.DistanceToTarget < SelfDestructDistance )
        {
            BaseClass.SelfDestruct( );
        }
    }
}
