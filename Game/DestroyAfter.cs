/*
 * Destroys its game object lifetime seconds after start, one second by default.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{

    public float lifetime = 1.0f;

    void Start()
    {

        Invoke( "DestroyObject" , lifetime );

    }

    void DestroyObject()
    {

        Destroy( this.gameObject );

    }

}
