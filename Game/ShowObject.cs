/*
 * show and hide switch this object's renderer on or off, first spawning the matching effect
 * prefab, if one is set, at the object's position and rotation.
 */
using UnityEngine;

public class ShowObject : MonoBehaviour {
	public Transform on_show_effect;
	public Transform on_hide_effect;
	
	// Use this for initialization
	void Start () {
	}
	
	public void show ()
	{
		if (on_show_effect)
			Instantiate (on_show_effect, transform.position, transform.rotation);
		
		renderer.enabled = true;
	}
	
	public void hide ()
	{
		if (on_hide_effect)
			Instantiate (on_hide_effect, transform.position, transform.rotation);
		
		renderer.enabled = false;
	}
}
