/*
 * Draws a two-point line from this object to targetTransform and stretches the line material's
 * texture scale in proportion to their distance. Start configures the renderer and records the
 * original texture scale. LateUpdate then moves the end point and rescales the texture every
 * frame.
 */
using System;
using UnityEngine;

public class LineRendererHelper : MonoBehaviour
{

    public Transform targetTransform;

    public LineRenderer lineRenderer;



    Vector2 initialScaling;
    public Vector2 scaleDirection;
    public float scaleFactor;
    bool scaleX = true;
    bool scaleY = true;



    void Start()
    {

        if ( !lineRenderer )
        {

            Debug.LogError( "Please assign a lineRenderer." );
            return;

        }

        // Afterwards, only whether each axis of scaleDirection is zero matters. A zero vector
        // leaves both axes unscaled.
        scaleDirection.Normalize( );
        scaleDirection *= scaleFactor;

        if ( scaleDirection.x == 0 )
        {

            scaleX = false;

        }

        if ( scaleDirection.y == 0 )
        {

            scaleY = false;

        }

        initialScaling.x = lineRenderer.material.mainTextureScale.x;
        initialScaling.y = lineRenderer.material.mainTextureScale.y;

        lineRenderer.SetVertexCount( 2 );
        lineRenderer.SetPosition( 0 , Vector3.zero );
        lineRenderer.SetPosition( 1 , Vector3.zero );
        // Local space keeps the start point at the origin, while the end point is converted with
        // InverseTransformPoint.
        lineRenderer.useWorldSpace = false;

    }



    void LateUpdate()
    {

        if ( !lineRenderer || !targetTransform )
        {

            return;

        }

        Vector3 targetPosition = transform.InverseTransformPoint( targetTransform.position );
        lineRenderer.SetPosition( 1 , targetPosition );

        float distance = Vector3.Distance( transform.position , targetTransform.position );

        Vector2 newScaling = Vector2.zero;

        if ( scaleX )
        {
            // For example, an initial scale of 1, a distance of 4 and a scaleFactor of 0.5 give a
            // scale of 2.
            newScaling.x = initialScaling.x * distance * scaleFactor;
        }
        else
        {
            newScaling.x = initialScaling.x;
        }

        if ( scaleY )
        {
            newScaling.y = initialScaling.y * distance * scaleFactor;
        }
        else
        {
            newScaling.y = initialScaling.y;
        }

        lineRenderer.material.mainTextureScale = newScaling;

    }



}
