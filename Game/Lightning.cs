/*
 * Draws a jagged bolt from this object to EffectTarget by placing the attached emitter's particles
 * by hand. ActivateLightning emits once, keeps that particle array and starts a coroutine that
 * rebuilds the path every LightningUpdateRate seconds. Each rebuild makes Zigs points with random
 * sideways offsets along the line, spreads particles evenly between consecutive points, and moves
 * the optional end lights and emitters. DeactivateLightning clears the particles and stops the
 * coroutine. Start must run before activation, because it allocates the point array and the
 * direction helper.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (ParticleEmitter))]
public class Lightning : MonoBehaviour {
    #region Global Variables
    private const float LightningUpdateRate = 0.025f;
    private Particle[] _particles;
    private Vector3[] _zigPositions;
    private Transform _directionHelper;
    private bool _lightningActive;

    public Transform EffectTarget;
    public float ZigDeviation;
    public Light StartLight;
    public ParticleEmitter StartParticles;
    public Light EndLight;
    public ParticleEmitter EndParticles;

    public int Zigs = 10;
    #endregion

    #region Event Handling

    private void OnEnable() {}

    private void OnDisable() {}

    private void Start() {
        // With automatic emission off, particles exist only after the explicit Emit in
        // ActivateLightning.
        particleEmitter.emit = false;
        _zigPositions = new Vector3[Zigs];

        _directionHelper = new GameObject("directionHelper").transform;
        _directionHelper.parent = transform;
        _directionHelper.localPosition = Vector3.zero;
    }

    #endregion

    private IEnumerator LightningUpdater() {
        while(true) {
            UpdateLightning();
            yield return new WaitForSeconds(LightningUpdateRate);
        }
    }

    private void UpdateLightning() {
        // Integer division drops the remainder; for example, 53 particles over 10 zigs gives 5 per
        // zig and leaves the last 3 particles unplaced.
        int particlesPerZig = _particles.Length/Zigs;

        Vector3 dirT = transform.position-EffectTarget.position;

        // A target at the same position gives no direction, so the frame is skipped.
        if(dirT == Vector3.zero) {
            return;
        }
        if(!_directionHelper) {
            return;
        }

        float zigInterval = dirT.magnitude/Zigs;

        // Turning the helper toward the target makes its local +z run along the bolt; points are
        // built in that space and mapped to world space with TransformPoint.
        _directionHelper.LookAt(EffectTarget);

        for(int i = 0; i < Zigs; i++) {
            // x and y jitter within plus or minus ZigDeviation, and z steps along the bolt; a
            // length of 10 with 10 zigs puts point i at z = i.
            _zigPositions[i] = new Vector3(Random.Range(-ZigDeviation, ZigDeviation), Random.Range(-ZigDeviation, ZigDeviation), i*zigInterval);
        }
        // The last point has no jitter and sits at the full length, so the bolt ends exactly on
        // the target.
        _zigPositions[_zigPositions.Length - 1] = new Vector3(0, 0, Zigs*zigInterval);

        // Starting from point 0 makes the first segment zero length, so all of its particles sit
        // on point 0.
        Vector3 previousPos = _zigPositions[0];
        int particleIndex = 0;

        for(int i = 0; i < _zigPositions.Length; i++) {
            Vector3 dif = _zigPositions[i] - previousPos;

            float xDif = dif.x/particlesPerZig;
            float yDif = dif.y/particlesPerZig;
            float zDif = dif.z/particlesPerZig;

            Vector3 differenceVector = new Vector3(xDif, yDif, zDif);

            for(int y = 0; y < particlesPerZig; y++) {
                // Particle y of a segment lies y/particlesPerZig of the way from the previous
                // point; the segment's end is covered by the next segment's first particle.
                _particles[y + particleIndex].position = _directionHelper.TransformPoint(previousPos + differenceVector*y);
                _particles[y + particleIndex].color = Color.white;
                _particles[y + particleIndex].energy = 1.0f;
            }

            particleIndex += particlesPerZig;
            previousPos = _zigPositions[i];
        }

        // Changes to the particle array take effect only once it is assigned back to the emitter.
        particleEmitter.particles = _particles;


        // Lights and side emitters follow the first and last particle of the array.
        if(StartLight) {
            StartLight.transform.position = _particles[0].position;
        }

        if(StartParticles) {
            StartParticles.transform.position = _particles[0].position;
            StartParticles.emit = true;
        }

        if(EndLight) {
            EndLight.transform.position = _particles[_particles.Length - 1].position;
        }

        if(EndParticles) {
            EndParticles.transform.position = _particles[_particles.Length - 1].position;
            EndParticles.emit = true;
        }
    }

    #region Public Lightning Controls

    public void ActivateLightning() {
        // The guard stops repeated calls from starting a second updater coroutine.
        if(!_lightningActive) {
            _lightningActive = true;

            particleEmitter.Emit();
            // The array taken just after Emit is reused on every update, so the particle count
            // stays fixed until the next activation.
            _particles = particleEmitter.particles;

            if(StartParticles) {
                StartParticles.emit = true;
            }

            if(EndParticles) {
                EndParticles.emit = true;
            }

            StartCoroutine(LightningUpdater());
        }
    }

    public void DeactivateLightning() {
        if(_lightningActive) {
            _lightningActive = false;

            particleEmitter.ClearParticles();

            if(StartParticles) {
                StartParticles.emit = false;
            }

            if(EndParticles) {
                EndParticles.emit = false;
            }


            // This stops LightningUpdater, the only coroutine this class starts.
            StopAllCoroutines();
        }
    }

    #endregion
}
