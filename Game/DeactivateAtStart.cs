/*
 * Deactivates its game object at start, or already in Awake when use_awake is set.
 */
using UnityEngine;

public class DeactivateAtStart : MonoBehaviour
{

    public bool use_awake = new bool();

    void Awake()
    {

        if ( use_awake )
        {

            gameObject.SetActive( false );

        }

    }

    void Start()
    {

        gameObject.SetActive( false );

    }

}
