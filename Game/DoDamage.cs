using UnityEngine;

public class DoDamage : MonoBehaviour
{

    public int damage_amount;

    void OnCollisionEnter( Collision c )
    {
        //i'll use OnCollisionEnter for now as player projectiles don't intersect with trigger colliders
        c.gameObject.SendMessage( "ApplyDamage" , damage_amount , SendMessageOptions.DontRequireReceiver );
    }

    void OnTriggerEnter( Collider c )
    {
        c.gameObject.SendMessage( "ApplyDamage" , damage_amount , SendMessageOptions.DontRequireReceiver );
    }

}
