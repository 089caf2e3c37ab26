/*
 * After the other updates each frame, places the object at the target's position plus a fixed
 * world offset. It can also copy chosen Euler axes of the target's rotation.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{


    public Transform target;

    public Vector3 distance;

    public bool x_rotation;
    public bool y_rotation;
    public bool z_rotation;



    void LateUpdate()
    {

        if ( !target )
        {

            return;

        }

        this.gameObject.transform.position = target.position + distance;



        // Axes that are not chosen become zero rather than keeping their old value. For example,
        // with only y_rotation set, the object's x and z rotation become 0.
        Vector3 newRotation = Vector3.zero;

        if ( x_rotation )
        {

            newRotation.x = target.eulerAngles.x;

        }

        if ( y_rotation )
        {

            newRotation.y = target.eulerAngles.y;

        }

        if ( z_rotation )
        {

            newRotation.z = target.eulerAngles.z;

        }

        if ( x_rotation || y_rotation || z_rotation )
        {

            this.gameObject.transform.eulerAngles = newRotation;

        }

    }

}
