/*
 * Loops audioClip on the attached AudioSource and each frame sets its volume from the rigidbody's
 * speed: minVolume below minVelocity, maxVolume above maxVelocity, linear in between.
 */
using UnityEngine;

[ RequireComponent(typeof(AudioSource)) ]
[ RequireComponent(typeof(Rigidbody)) ]
public class VelocityDependentSound : MonoBehaviour {
	public AudioClip audioClip;
	public float minVelocity;
	public float maxVelocity;
	public float minVolume;
	public float maxVolume;
	private float deltaVelocity;
	private float deltaVolume;
	
	// Use this for initialization
	void Start () {
		// The spans are fixed at Start, so later edits to the limits move the clamps but not the
		// slope.
		deltaVelocity = maxVelocity - minVelocity;
		deltaVolume = maxVolume - minVolume;
		audio.loop = true;
		audio.clip = audioClip;
		audio.Play();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (rigidbody.velocity.magnitude < minVelocity)
			audio.volume = minVolume;
		
		else if (rigidbody.velocity.magnitude > maxVelocity)
			audio.volume = maxVolume;
		
		else {
			float currentDeltaVelocity = rigidbody.velocity.magnitude - minVelocity; 
			
			// For example, with velocities 2 to 10 and volumes 0.2 to 1, a speed of 6 gives 4/8 =
			// 0.5, so the volume is 0.2 + 0.8 × 0.5 = 0.6.
			float volumeMultiplicator = currentDeltaVelocity / deltaVelocity;
			
			audio.volume = minVolume + deltaVolume * volumeMultiplicator;
		}
	}
}
