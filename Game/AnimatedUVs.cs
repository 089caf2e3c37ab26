/*
 * Scrolls one material's texture offset at a constant rate per second.
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour
{

    public int materialIndex = new int();

    public Vector2 uvAnimationRate = new Vector2( 1.0f , 0.0f );

    public string textureName = "_MainTex";



    Vector2 uvOffset = Vector2.zero;



    void LateUpdate()
    {

        uvOffset += ( uvAnimationRate * Time.deltaTime );

        // The offset keeps accumulating while the renderer is disabled, so scrolling resumes
        // further along.
        if ( renderer.enabled )
        {

            renderer.materials[materialIndex].SetTextureOffset( textureName , uvOffset );

        }

    }

}
