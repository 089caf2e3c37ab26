/*
 * Fades the attached object between two alpha values with iTween over FadeTime seconds, and blinks
 * it by having StartBlinking reschedule itself through Invoke every FadeTime, flipping fadedIn on
 * each call. FadeIn and FadeOut cancel a pending blink before fading.
 */
using UnityEngine;

public class FadeObject : MonoBehaviour {

	private bool fadedIn = false;
	private bool blinking = false;

	public float FadedOutAlphaValue = 0.0f;
	public float FadedInAlphaValue = 1.0f;
	public float FadeTime = 0.3f;
	
	
	/// <summary>
	/// Every fade in this class goes through here, so subclasses override it to change how an alpha
	/// is applied.
	/// </summary>
	protected virtual void FadeTo(float AlphaValue) {
		iTween.FadeTo(this.gameObject,AlphaValue,FadeTime);
	}
	
	public void FadeOut() {
		fadedIn = false;
		StopBlinking();
		FadeTo(FadedOutAlphaValue); // make it invisible

	}

	public void FadeIn() {
		fadedIn = true;
		StopBlinking();
		FadeTo (FadedInAlphaValue);
	}
	
	public void StartBlinking() {
		if (!blinking) {
			blinking = true;
			FadeTo(FadedInAlphaValue);
			fadedIn = true;
		}
		
		if (fadedIn) {
			FadeTo (FadedOutAlphaValue); // make it invisible
			fadedIn = false;
		}
		else {
			FadeTo (FadedInAlphaValue); // make it visible
			fadedIn = true;
		}
		
		this.Invoke("StartBlinking",FadeTime);

	}
	
	public void StopBlinking() {
		if (blinking) {
			if (this.IsInvoking("StartBlinking")) {
				blinking = false;
				this.CancelInvoke("StartBlinking");
			}
		}
	}
}
