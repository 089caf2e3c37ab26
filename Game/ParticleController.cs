/*
 * Each LateUpdate copies the legacy particle emitter's particles and measures each one's distance
 * from this object against MaxParticleDistance.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {
	Particle[] _particles;
	public float MaxParticleDistance = 10;

	void Start () 
	{
	}
	
	void LateUpdate () 
	{
		_particles = particleEmitter.particles;
		
		foreach (Particle p in _particles) {
			float distance = Vector3.Distance(transform.position, p.position);
			if (distance > MaxParticleDistance)
			{
			}
		}
	}
}
