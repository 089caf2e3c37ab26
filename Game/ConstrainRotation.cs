/*
 * Each frame, resets the chosen Euler axes of the object's rotation to their values at start and
 * leaves the other axes free.
 */
using UnityEngine;

public class ConstrainRotation : MonoBehaviour
{

    Vector3 initialRotation;
    Vector3 wantedRotation;

    public bool constrain_x;
    public bool constrain_y;
    public bool constrain_z;



    void Start()
    {

        // Captured only once, so any later change to a locked axis is undone on every Update.
        this.initialRotation = this.gameObject.transform.eulerAngles;

    }



    void Update()
    {

        wantedRotation = this.gameObject.transform.rotation.eulerAngles;

        if ( constrain_x )
        {

            wantedRotation.x = initialRotation.x;

        }

        if ( constrain_y )
        {

            wantedRotation.y = initialRotation.y;

        }

        if ( constrain_z )
        {

            wantedRotation.z = initialRotation.z;

        }

        gameObject.transform.rotation = Quaternion.Euler( wantedRotation );

    }

}
