/*
 * Loops an iTween hover. After a random initial delay it moves the object by movement_amount,
 * tweens it back to its start position, waits a random time up to intervall, and repeats. One
 * shared hash carries the time, easing and completion callback, and each step rewrites the
 * callback name to chain to the next step.
 */
using System;
using System.Collections;
using UnityEngine;

public class HoveringMovement : MonoBehaviour
{
    public float randomStartingTime;
    public float intervall;
    public float movement_time;
    public Vector3 movement_amount;
    public iTween.EaseType easeType;

    Hashtable ht_randomMovement;
    Vector3 startPosition;

    void Start()
    {
        // Captured only once, so every return tween goes back to this point.
        startPosition = gameObject.transform.position;

        ht_randomMovement = iTween.Hash( "time" , movement_time , "oncompletetarget" , this.gameObject , "oncomplete" , "ResetMovement" , "easetype" , easeType );

        Invoke( "DoHoverMovement" , UnityEngine.Random.Range( 0 , randomStartingTime ) );
    }

    void DoHoverMovement()
    {
        Debug.Log( "Random move ftw!" );
        ht_randomMovement[ "amount" ] = movement_amount;
        Debug.Log( ht_randomMovement[ "amount" ] );
        ht_randomMovement[ "oncomplete" ] = "ResetMovement";

        iTween.MoveAdd( gameObject , ht_randomMovement );
    }

    void ResetMovement()
    {
        Debug.Log( "Resetting!" );
        ht_randomMovement[ "position" ] = startPosition;
        ht_randomMovement[ "oncomplete" ] = "InvokeHoverMovement";

        iTween.MoveTo( gameObject , ht_randomMovement );
    }

    void InvokeHoverMovement()
    {
        Debug.Log( "Invoking new Movement!" );
        Invoke( "DoHoverMovement" , UnityEngine.Random.Range( 0 , intervall ) );
    }

}
