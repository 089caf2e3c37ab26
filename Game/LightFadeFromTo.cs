/*
 * On start, tweens a value from FadeFromValue to FadeToValue over FadeToTime seconds and writes
 * each step into the attached light's intensity.
 */
using UnityEngine;

public class LightFadeFromTo : MonoBehaviour {
    public float FadeFromValue;
    public float FadeToValue;
    public float FadeToTime = 1.0f;

    private void Start() {
        iTween.ValueTo(gameObject, iTween.Hash("from", FadeFromValue, "to", FadeToValue, "time", FadeToTime, "onupdate", "UpdateLight"));
    }

    private void UpdateLight(float value) {
        light.intensity = value;
    }
}
