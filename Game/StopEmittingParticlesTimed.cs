/*
 * Time seconds after Start, turns off the emitter's emission, first unparenting the object when
 * Detach is set.
 */
using UnityEngine;

public class StopEmittingParticlesTimed : MonoBehaviour {
	public float Time;
	public bool Detach;

	// Use this for initialization
	void Start () 
	{
		Invoke("StopEmitParticles", Time);
	}
	
	void StopEmitParticles () 
	{
		if(Detach)
			transform.parent = null;
		
		particleEmitter.emit = false;
	}
}
