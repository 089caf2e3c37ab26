/*
 * Sets where the bolt ends: SetTargetPosition moves the target transform, and SetTarget hands a
 * transform to a sibling LightningBolt.
 */
using UnityEngine;

public class LightingTarget : MonoBehaviour {
    public Transform target;

    public void SetTarget(Transform target) {
        GetComponent<LightningBolt>().target = target;
    }

    public void SetTargetPosition(Vector3 position) {
        target.position = position;
    }
}
