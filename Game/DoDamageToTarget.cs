using UnityEngine;

public class DoDamageToTarget : MonoBehaviour
{


    public bool isTrigger;
    public LayerMask observedLayers;
    public bool useSpecificCollider;
    public Collider specificCollider;
    public bool colliderMustBeHitExclusively;

    public GameObject target;

    public int damage_amount;

    void OnCollisionEnter( Collision c )
    {

        //make sure we only check if its in layers we want to know
        if ( ( observedLayers & ( 1 << c.collider.gameObject.layer ) ) == 0 )
        {
            return;
        }

        // If any contact uses specificCollider, this succeeds. In exclusive mode, any contact on
        // another collider cancels the hit.
        if ( useSpecificCollider )
        {
            //wait until we found the right collider in the collisioninfo
            bool success = false;
            foreach ( ContactPoint contactPoint in c.contacts )
            {
                if ( contactPoint.thisCollider == specificCollider )
                {
                    success = true;
                }
                else if ( colliderMustBeHitExclusively )
                {
                    //we cant continue doing anything since we must be exclusively hit!
                    return;
                }
            }
            if ( !success )
            {
                return;
            }
        }

        // The effect hook runs before damage. Damage always goes to target, not to the object that
        // was hit, so target must be assigned.
        specialEffect(c.collider);
        target.SendMessage( "ApplyDamage" , damage_amount , SendMessageOptions.DontRequireReceiver );
    }


    void OnTriggerEnter( Collider c )
    {
        // Trigger hits count only when isTrigger is set. The specificCollider rule does not apply
        // to triggers.
        if ( !isTrigger )
        {
            return;
        }

        //make sure we only check if its in layers we want to know
        if ( ( observedLayers & ( 1 << c.gameObject.layer ) ) == 0 )
        {
            return;
        }
        specialEffect( c );
        target.SendMessage( "ApplyDamage" , damage_amount , SendMessageOptions.DontRequireReceiver );
    }

    protected virtual void specialEffect(Collider c)
    {
        
    }

}
