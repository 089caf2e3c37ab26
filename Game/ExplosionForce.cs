/*
 * On start, pushes every rigidbody whose collider lies within Radius away from this object's
 * position once, applying Power as an immediate velocity change with no upward lift.
 */
using UnityEngine;

public class ExplosionForce : MonoBehaviour {
    #region Unity Event Handling

    public float Radius = 1.0f;
    public float Power = 1.0f;

    private void Start() {
        Vector3 explosionPosition = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, Radius);
        foreach(Collider hit in colliders) {
            if(!hit) {
                continue;
            }
            // A collider with no rigidbody of its own falls back to its direct parent's rigidbody;
            // a body with several colliders in range is pushed once for each of them.
            if(hit.rigidbody || (hit.transform.parent != null && hit.transform.parent.rigidbody != null)) {
                Rigidbody rigidbodyObject = hit.rigidbody;
                if(!rigidbodyObject) {
                    rigidbodyObject = hit.transform.parent.rigidbody;
                }
                rigidbodyObject.AddExplosionForce(Power, transform.position, Radius, 0.0f, ForceMode.VelocityChange);
            }
        }
    }

    #endregion
}
