/*
 * Every physics step pushes rigidbodies within range away from this object, skipping its own
 * collider and anything closer than MinimumRange. The acceleration is MaxForce / distance *
 * ForceMultiplier, capped at MaxForce: with the defaults, an object 5 away gets 10 / 5 * 10 = 20,
 * clamped to 10.
 */
using UnityEngine;
using Tools;

public class GravitationalPush : MonoBehaviour {
	
	public float MinimumRange = 3;
	public float MaxForce = 10;
	public float range = 10;
	public float ForceMultiplier = 10;
	
	private void Start() {
		
	}
	
	/// <summary>
	/// Walks up the parents to the first rigidbody, so a child collider moves its parent's body.
	/// </summary>
	private Rigidbody FindAttachedRigidbody(Transform t) {
		if (t.rigidbody) {
			return t.rigidbody;
		}
		if (t.parent) {
			return FindAttachedRigidbody(t.parent);
		}
		return null;
	}
	
	private void FixedUpdate() {
       
    	Collider[] hitColliders = Physics.OverlapSphere(transform.position, range);
    	// A body with several colliders in range is pushed once for each of them.
    	foreach(Collider c in hitColliders) 
    	{
    		if (!c)
    		{
				continue;
			}
    		
			if (c == collider)
			{

				continue;
			}
			
			Rigidbody r = FindAttachedRigidbody(c.transform);
			
			if (!r)
			{
			
				continue;
			}

			var v = c.transform.position - transform.position;
			
			if (v.magnitude < MinimumRange)
			{
				continue;
			}
			
			var forceVector = MaxForce / v.magnitude * v.normalized * ForceMultiplier;

			r.AddForce(Vector3.ClampMagnitude(forceVector, MaxForce), ForceMode.Acceleration);
    	}
	}
}
