/*
 * Destroys its game object timedDestructionDelay seconds after start. Invoke finds DestroyThis by
 * name, so the string and the method name must match.
 */
using System;
using UnityEngine;

public class AutomaticallyDestroy : MonoBehaviour
{

    public float timedDestructionDelay;

    void Start()
    {

        Invoke( "DestroyThis" , timedDestructionDelay );

    }

    void DestroyThis()
    {

        UnityEngine.Object.Destroy( this.gameObject );

    }

}
