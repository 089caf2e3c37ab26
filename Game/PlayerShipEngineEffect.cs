/*
 * Shows one engine firing: Start subscribes FireEngine to PlayerShip's left, right or main engine
 * event, chosen by WantedEngine. Each firing emits particles, sets the light to LightIntensity and
 * the audio volume to AudioVolume, then restarts a coroutine that sets both to zero after
 * LightDuration. While firings come faster than LightDuration, each one restarts the coroutine
 * before it ends, so light and sound stay on until LightDuration after the last firing.
 */
using System.Collections;
using UnityEngine;
using Timer = System.Timers.Timer;

[RequireComponent(typeof(ParticleEmitter))]
[RequireComponent(typeof(AudioSource))]
public class PlayerShipEngineEffect : MonoBehaviour {
    #region Global Variables
    public float LightIntensity;
    public float LightDuration = 0.1f;
    public float AudioVolume = 1;
    public EngineChooser WantedEngine;
    public Rigidbody ShipRigidbody;
    public PlayerShip PlayerShip;
    public Light EffectLight;

    private Timer _timer;
    private ParticleEmitter _emitter;
    #endregion

    #region Event Handling

    private void Start() {
        _emitter = gameObject.GetComponent<ParticleEmitter>();
        switch(WantedEngine) {
            case EngineChooser.left:
                PlayerShip.LeftEngineFirering += new ObjectPool.PlayerShip.LeftEngineFireingEventHandler(FireEngine);
                break;
            case EngineChooser.right:
                PlayerShip.RightEngineFireing += new ObjectPool.PlayerShip.RightEngineFireingEventHandler(FireEngine);
                break;
            case EngineChooser.main:
                PlayerShip.MainEngineFireing += new ObjectPool.PlayerShip.MainEngineFireingEventHandler(FireEngine);
                break;
        }
    }

    #endregion

    #region Timer Update Methods

    private void ResetTimer() {
        // Stopping first cancels any pending fade, so only the newest timer can switch the effect
        // off.
        StopAllCoroutines();
        StartCoroutine(FadeLight());
    }

    private IEnumerator FadeLight() {
        yield return new WaitForSeconds(LightDuration);

        if(EffectLight) {
            EffectLight.intensity = 0;
        }

        if(audio) {
            audio.volume = 0;
        }
    }

    private void UpdateLight(float value) {
        EffectLight.intensity = value;
    }

    #endregion

    #region Firing Engines

    public void FireEngine() {
        if(_emitter) {
            _emitter.Emit();
        }

        if(EffectLight) {
            EffectLight.intensity = LightIntensity;
        }

        if(audio) {
            audio.volume = AudioVolume;
        }

        ResetTimer();
    }

    #endregion

    /// <summary>
    /// Selects which PlayerShip engine event Start subscribes to.
    /// </summary>
    public enum EngineChooser {
        left,
        right,
        main
    }
}
