using ObjectPool;
using ObjectPool.Base;
using ObjectPool.Projectiles;
using ObjectPool.Projectiles.Properties;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Required so the thrust can be held back in Start and restored once seeking begins.
/// </summary>
[RequireComponent( typeof( ConstantForce ) )]
public class PropertyTargetSeeking : ProjectilePropertyBase
{
    //helpers
    private bool _seekTargets;
    private List<ILevelObject> _levelObjects;
    private Vector3 _initialForceVector;

    private ProjectileBase _projectileReference;

    public GameObject CurrentTarget { get; private set; }

    /// <summary>
    /// Written only while a target exists. It reads 0 before the first measurement and keeps its
    /// last value after the target is lost.
    /// </summary>
    public float DistanceToTarget { get; private set; }



    /// <summary> Time Delay before this missile is actually searching for a target. </summary>
    public float StartToSeekForTargetsDelay = .5f;

    /// <summary> Tells the missiles how good it is at searching for its targets. Should probably not be above 1!</summary>
    public float TrackingForceMultiplier = .5f;

    private void Start( )
    {
        _projectileReference = BaseClass;

        // StartToSeekTargets is invoked by name; renaming it leaves the missile without thrust or
        // seeking.
        Invoke( "StartToSeekTargets" , StartToSeekForTargetsDelay );

        //reset particle animators for delayed ignition
        if ( constantForce )
        {
            // The configured thrust is kept and zeroed, so the missile is unpowered during the
            // seek delay.
            _initialForceVector = constantForce.relativeForce;
            constantForce.relativeForce = Vector3.zero;
        }


        if ( _projectileReference )
        {
            foreach ( ParticleEmitter emitter in _projectileReference.EffectParticles )
            {
                var animator = emitter.gameObject.GetComponent<ParticleAnimator>( );

                if ( animator )
                {
                    // Autodestruct stays off while emitters are silent; otherwise the animator
                    // would destroy its object for having no particles.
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

        if ( _projectileReference )
        {
            foreach ( ParticleEmitter emitter in _projectileReference.EffectParticles )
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
        // -1 means that nothing has been found yet, because distances are never negative. Ties
        // keep the earlier object. With no mission-critical objects CurrentTarget stays as it was.
        float nearest = -1;

        foreach ( ILevelObject levelObject in _levelObjects )
        {
            if ( !levelObject.IsMissionCritical )
            {
                continue;
            }

            //shooting direction is in SPACE
            current = Level.Tools.CalculateDirectionToTarget( transform.position , levelObject.GameObjectReference( ).transform.position ).magnitude;


            if ( nearest == -1 )
            {
                //first object
                nearest = current;
                CurrentTarget = levelObject.GameObjectReference( );
            }
            else if ( current < nearest )
            {
                nearest = current;
                CurrentTarget = levelObject.GameObjectReference( );
            }
        }
    }

    private void FixedUpdate( )
    {
        // Destroyed targets test false, which triggers a new search. A live target is never
        // swapped for a nearer one.
        if ( !CurrentTarget )
        {
            //we arent seeking anything
            if ( _seekTargets )
            {
                FindNewTarget( );
            }
            return;
        }

        //shooting direction is in SPACE
        Vector3 shootingDirection = Level.Tools.CalculateDirectionToTarget( transform.position , CurrentTarget.transform.position );
        DistanceToTarget = shootingDirection.magnitude;
        // The torque axis is perpendicular to the target direction and the nose. Its magnitude is
        // distance × sin(angle) × multiplier; for example, 10 units at 90° with 0.5 gives 5.
        Vector3 resultingForce = Vector3.Cross( shootingDirection , transform.forward ) * TrackingForceMultiplier;

        // VelocityChange ignores mass, and the torque is added every physics step, so the turn
        // rate builds up.
        rigidbody.AddTorque( resultingForce , ForceMode.VelocityChange );
    }

    protected override void SetPropertyInfo()
    {
        InfoString = "Seeks mission critical targets.";
    }
}
