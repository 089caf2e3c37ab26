/*
 * Gives the attached rigidbody a one-time randomized linear and angular velocity when the object
 * starts.
 */
using System;
using UnityEngine;

[RequireComponent( typeof( Rigidbody ) )]
public class ApplyRandomVelocity : MonoBehaviour
{

    public Vector3 baseVelocity;
    public Vector3 randomVeloctiy;

    public Vector3 randomAngularVelocity;

    void Start()
    {

        // Each axis adds a random value between minus and plus that axis of randomVeloctiy to
        // baseVelocity. For example, base (0,5,0) with random (1,0,0) gives x anywhere in -1..1, y
        // exactly 5 and z exactly 0.
        rigidbody.velocity = baseVelocity + new Vector3( UnityEngine.Random.Range( -randomVeloctiy.x , randomVeloctiy.x ) ,
                                                        UnityEngine.Random.Range( -randomVeloctiy.y , randomVeloctiy.y ) ,
                                                        UnityEngine.Random.Range( -randomVeloctiy.z , randomVeloctiy.z ) );

        // Angular velocity has no base term, so it centres on zero.
        rigidbody.angularVelocity = new Vector3( UnityEngine.Random.Range( -randomAngularVelocity.x , randomAngularVelocity.x ) ,
                                                            UnityEngine.Random.Range( -randomAngularVelocity.y , randomAngularVelocity.y ) ,
                                                            UnityEngine.Random.Range( -randomAngularVelocity.z , randomAngularVelocity.z ) );



    }



}
