/*
 * Spins the object continuously. Without a rigidbody, Update turns the transform by rotation_axis
 * times rotation_speed times frame time, in world or local space. With a rigidbody, it passes the
 * hash built in Start to iTween.RotateAdd each frame.
 */
using UnityEngine;
using System.Collections;

public class RotateObject : MonoBehaviour {
	public Vector3 rotation_axis;
	public float rotation_speed;
	public bool rotate_in_world_space;
	public bool ignoreTimescale = false;
	
	private Hashtable _htRotate;
	
	void Start () {
		Space space;
		if (rotate_in_world_space)
			space = Space.World;
		else
			space = Space.Self;
		
		// The space is fixed here once, so toggling rotate_in_world_space later changes the direct
		// path but not the iTween one.
		_htRotate = iTween.Hash ("speed", rotation_speed , "amount", rotation_axis, "space", space, "easetype", iTween.EaseType.linear, "ignoretimescale", ignoreTimescale);
	}
	
	void Update () 
	{
		if (!rigidbody){
			if (rotate_in_world_space)
				transform.Rotate (rotation_axis * rotation_speed * Time.deltaTime, Space.World);
			else
				transform.Rotate (rotation_axis * rotation_speed * Time.deltaTime, Space.Self);
		}else{
			iTween.RotateAdd (gameObject, _htRotate);
		}
	}
}
