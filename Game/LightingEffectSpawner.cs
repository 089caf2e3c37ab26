/*
 * Spawns a lightning effect as a child and keeps aiming it at a random collider in range. A child
 * trigger sphere of radius LightingRange feeds enter, stay and exit events into a list of
 * non-trigger colliders. Every TargetCheckFrequency seconds one entry is picked, a ray is cast
 * toward it, and the bolt's target is moved to the hit point. The bolt is switched off when the
 * list is empty or the pick has been destroyed. _lightingActive tracks whether the bolt is on, so
 * DeactivateLightning is only sent when it is.
 */
using System.Collections;
using System.Collections.Generic;
using ObjectPool.Base;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class LightingEffectSpawner : MonoBehaviour {
    #region Global Variables
    public float TargetCheckFrequency = 0.1f;
    public float LightingRange = 10.0f;
    public Transform effectPrefab;

    private MonobehaviourEvents _targetChecker;
    private bool _lightingActive;
    private List<Collider> _possibleLightingTargets;
    private Lightning LightingEffect;
    private LightingTarget TargetScript;
    #endregion

    #region Event Handling

    /// <summary>
    /// Runs as a coroutine: setup happens once, and then the polling loop never ends on its own.
    /// </summary>
    private IEnumerator Start() {
        LightingEffect = (Instantiate(effectPrefab, transform.position, transform.rotation) as Transform).GetComponent<Lightning>();
        LightingEffect.transform.parent = transform;

        TargetScript = LightingEffect.GetComponent<LightingTarget>();

        // The sphere sits on its own child object, so its radius is separate from any collider on
        // this object. Its trigger events reach the handlers subscribed below.
        _targetChecker = new GameObject("targetChecker", typeof(MonobehaviourEvents), typeof(SphereCollider)).GetComponent<MonobehaviourEvents>();

        _targetChecker.transform.parent = transform;
        _targetChecker.transform.localPosition = Vector3.zero;

        // As a trigger, the sphere detects colliders in range without physically blocking them.
        _targetChecker.collider.isTrigger = true;

        SphereCollider sphere = (SphereCollider)_targetChecker.collider;
        sphere.radius = LightingRange;

        _possibleLightingTargets = new List<Collider>();

        _targetChecker.OnTriggerEnterEvent += OnTriggerEnterEventHandler;
        _targetChecker.OnTriggerExitEvent += OnTriggerExitEventHandler;
        _targetChecker.OnTriggerStayEvent += OnTriggerStayEventHandler;

        while(true) {
            CheckForLightingTargets();
            yield return new WaitForSeconds(TargetCheckFrequency);
        }
    }

    private void OnTriggerEnterEventHandler(Collider c) {
        // Skips this object's own collider and every trigger collider, so only solid colliders
        // become targets.
        if(c != collider && !c.isTrigger) {
            _possibleLightingTargets.Add(c);
        }
    }

    // A collider dropped after a missed ray is taken back while it stays in range.
    private void OnTriggerStayEventHandler(Collider c) {
        if(!_possibleLightingTargets.Contains(c)) {
            OnTriggerEnterEventHandler(c);
        }
    }

    private void OnTriggerExitEventHandler(Collider c) {
        if(c != collider && !c.isTrigger) {
            _possibleLightingTargets.Remove(c);
        }
    }

    #endregion

    #region Lightning Engine

    private void CheckForLightingTargets() {
        if(_possibleLightingTargets.Count > 0) {
            // With int bounds, Random.Range excludes the maximum; with 3 entries the index is 0, 1
            // or 2.
            Collider possibleTarget = _possibleLightingTargets[Random.Range(0, _possibleLightingTargets.Count)];
            // A destroyed collider raises no exit event, so it is removed here and the bolt is
            // switched off for this tick.
            if(!possibleTarget) {
                DeactivateLighting();
                _possibleLightingTargets.Remove(possibleTarget);
                return;
            }

            Transform target = possibleTarget.transform;

            SpawnLightning(target.position - transform.position, possibleTarget);
        } else {
            DeactivateLighting();
        }
    }

    private void DeactivateLighting() {
        if(_lightingActive) {
            _lightingActive = false;
            LightingEffect.DeactivateLightning();
        }
    }

    private void SpawnLightning(Vector3 direction, Collider c) {
        Ray ray = new Ray(transform.position, direction);
        RaycastHit hit;
        // The ray stops at the first collider along the line, which may not be the one that was
        // picked.
        if(Physics.Raycast(ray, out hit, LightingRange)) {
            TargetScript.SetTargetPosition(hit.point);
        } else {//we got a false positive so we'll remove the collider for this cycle to not raycast it
            _possibleLightingTargets.Remove(c);
        }

        // The bolt is switched on even after a miss; its target then stays at the last position
        // that was set.
        LightingEffect.ActivateLightning();
        _lightingActive = true;
    }

    #endregion
}
