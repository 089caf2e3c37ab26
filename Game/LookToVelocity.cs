/*
 * Turns the object toward the velocity of an assigned rigidbody. It uses only the chosen axes,
 * then applies a magnitude threshold and a per-axis modifier. Each frame the turn blends from the
 * current rotation by smoothTime.
 */
using UnityEngine;

public class LookToVelocity : MonoBehaviour
{

    public Rigidbody observedRigidbody;

    public bool lookX;
    public bool lookY;
    public bool lookZ;

    public float velocityThreshhold;

    public bool smoothRotationChange;
    public float smoothTime;

    Vector3 resultingVelocity;

    public Vector3 modifier = Vector3.one;



    void Start()
    {

        if ( !observedRigidbody )
        {

            Debug.LogError( "LookToVelocity needs a rigidbody assigned to work. Please assign one in the inspector." );

        }

    }



    void LateUpdate()
    {

        if ( !observedRigidbody )
        {

            return;

        }

        resultingVelocity = Vector3.zero;

        if ( lookX )
        {

            resultingVelocity.x = observedRigidbody.velocity.x;

        }

        if ( lookY )
        {

            resultingVelocity.y = observedRigidbody.velocity.y;

        }

        if ( lookZ )
        {

            resultingVelocity.z = observedRigidbody.velocity.z;

        }

        // The threshold applies to the masked velocity before the modifier. For example, velocity
        // (0,0,3) with only lookX set becomes zero, and the object does not turn.
        if ( resultingVelocity.magnitude < velocityThreshhold )
        {

            resultingVelocity = Vector3.zero;

        }

        resultingVelocity = Vector3.Scale( resultingVelocity , modifier );

        // With nothing to look along, the object keeps its rotation.
        if ( resultingVelocity == Vector3.zero )
        {

            return;

        }

        // Lerp clamps smoothTime to the range 0 to 1, so 1 snaps straight to the heading and 0
        // never turns.
        transform.rotation = Quaternion.Lerp( transform.rotation , Quaternion.LookRotation( resultingVelocity ) , smoothTime );

    }

}
