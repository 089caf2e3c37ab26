/*
 * Each physics step zeroes the emitter's local velocity and gives it the observed rigidbody's
 * scaled velocity as world velocity, with its length capped at LocalVelocityThreshhold.
 */
using UnityEngine;

public class ParticleEmitterLocalVelocityToRigidbodyVelocity : MonoBehaviour {
	public Rigidbody ObservedRigidbody;
	public float ObservedRigidbodyVelocitySkalar;
	public ParticleEmitter Emitter;
	public float LocalVelocityThreshhold;
	
	void FixedUpdate () 
	{
		if(!Emitter)
			return;
		
		Emitter.localVelocity = Vector3.zero;
		Emitter.worldVelocity = Vector3.ClampMagnitude(ObservedRigidbody.velocity * ObservedRigidbodyVelocitySkalar, LocalVelocityThreshhold);
	}
}
