/*
 * Sets the material alpha at once instead of tweening, so FadeTime only paces blinking.
 */
using UnityEngine;

class FadeObjectUpdate : FadeObject {
	
	protected override void FadeTo(float AlphaValue) {
		Color newColor;
		newColor = renderer.material.color;
		newColor.a = AlphaValue;
		renderer.material.color = newColor;
	}
}
