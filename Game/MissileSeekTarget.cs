using ObjectPool;
using ObjectPool.Base;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Behaviour For Missiles that want to seek a target </summary>
public class MissileSeekTarget : MonoBehaviour
{
    //helpers
    private bool _seekTargets;
    private List<ILevelObject> _levelObjects;
    private GameObject _currentTarget;
    private Vector3 _initialForceVector;

    public ObjectPool.Projectiles.ProjectileBase ProjectileReference;

    /// <summary> Time Delay before this missile is actually searching for a target. </summary>
    public float StartToSeekForTargetsDelay = .5f;

    /// <summary> Tells the missiles how good it is at searching for its targets. Should probably not be above 1!</summary>
    public float TrackingForceMultiplier = .5f;

    private void Start( )
    {
        // StartToSeekTargets is called by name, so renaming it means the missile never thrusts or
        // seeks.
        Invoke( "StartToSeekTargets" , StartToSeekForTargetsDelay );

        //reset particle animators for delayed ignition
        if ( constantForce )
        {
            // Thrust is stored and zeroed, so the missile drifts unpowered until
            // StartToSeekTargets restores it after the delay.
            _initialForceVector = constantForce.relativeForce;
            constantForce.relativeForce = Vector3.zero;
        }


        if ( ProjectileReference )
        {
            foreach ( ParticleEmitter emitter in ProjectileReference.EffectParticles )
            {
                var animator = emitter.gameObject.GetComponent<ParticleAnimator>( );

                if ( animator )
                {
                    // Autodestruct is off while emission is paused, because an autodestructing
                    // animator destroys its object once no particles remain.
                    animator.autodestruct = false;
                }

                emitter.emit = false;
            }
        }
    }

    /// <summary> Enables the missile for seeking targets, and enables motor for forward force. </summary>
    private void StartToSeekTargets( )
    {
        _seekTargets = true;

        if ( constantForce )
        {
            constantForce.relativeForce = _initialForceVector;
        }

        if ( ProjectileReference )
        {
            foreach ( ParticleEmitter emitter in ProjectileReference.EffectParticles )
            {
                var animator = emitter.gameObject.GetComponent<ParticleAnimator>( );

                emitter.emit = true;
                if ( animator )
                {
                    animator.autodestruct = true;
                }
            }
        }
    }

    /// <summary> Goes through all the available mission recognized objects and finds the nearest one around, setting it as the new target. </summary>
    private void FindNewTarget( )
    {
        _levelObjects = GameLogicCoreInterface.LevelControls.LevelObjects;

        float current = 0;
        // -1 marks that nothing has been found yet, since real distances are never negative. On a
        // tie the earlier object wins. With no mission-critical objects the target is left
        // unchanged.
        float nearest = -1;

        foreach ( ILevelObject levelObject in _levelObjects )
        {
            if ( !levelObject.IsMissionCritical )
            {
                continue;
            }

            //shooting direction is in SPACE
            current = Level.Tools.CalculateDirectionToTarget( transform.position, levelObject.GameObjectReference( ).transform.position ).magnitude;


            if ( nearest == -1 )
            {
                //first object
                nearest = current;
                _currentTarget = levelObject.GameObjectReference( );
            }
            else if ( current < nearest )
            {
                nearest = current;
                _currentTarget = levelObject.GameObjectReference( );
            }
        }
    }

    private void FixedUpdate( )
    {
        // A destroyed target tests false here, so losing it starts a new search. A live target is
        // kept even if a nearer one appears.
        if ( !_currentTarget )
        {
            //we arent seeking anything
            if ( _seekTargets )
            {
                FindNewTarget( );
            }
            return;
        }
        else
        {
            //shooting direction is in SPACE
            Vector3 shootingDirection = Level.Tools.CalculateDirectionToTarget( transform.position , _currentTarget.transform.position );
            // Torque axis is perpendicular to target direction and nose. Its size is distance ×
            // sine of angle × multiplier; for example, 10 units at 90° with 0.5 gives 5.
            Vector3 resultingForce = Vector3.Cross( shootingDirection , transform.forward ) * TrackingForceMultiplier;

            rigidbody.AddTorque( resultingForce , ForceMode.VelocityChange );
        }
    }


}
