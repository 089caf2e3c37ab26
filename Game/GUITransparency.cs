using UnityEngine;



public class GUITransparency : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// A duration of zero sets half alpha at once when the object starts.
		iTween.FadeTo(gameObject, 0.5f, 0.0f);
	}
}
