/*
 * Spawns the effect prefab at collision contacts, facing along each contact normal, when the
 * impact's relative speed reaches threshold; one collision per cooldown period is considered.
 */
using UnityEngine;

public class SpawnEffectOnCollision : MonoBehaviour
{
	public float threshold;
	public float cooldown;
	public Transform effect;
	public bool spawnOnlyOneEffectPerCollisionEvent = true;
	
	bool ready = true;
	
	void cooldownEnded ()
	{
		ready = true;
	}
	
	void OnCollisionEnter (Collision c)
	{
		if (!ready) return;
		ready = false;
		// The cooldown starts before the speed check, so a soft bump below threshold still blocks
		// a hard hit that follows within cooldown seconds.
		Invoke ("cooldownEnded", cooldown);
		
		if (c.relativeVelocity.magnitude < threshold) return;
		if (spawnOnlyOneEffectPerCollisionEvent)
			Instantiate (effect, c.contacts [0].point, Quaternion.LookRotation (c.contacts [0].normal));
		else
			foreach (ContactPoint contact in c.contacts) {
				Instantiate (effect, contact.point, Quaternion.LookRotation (contact.normal)); 
			}
	}
}
