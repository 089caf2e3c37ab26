/*
 * Each frame swings this object OrbitDegrees degrees around the target's position, about the
 * rotateXYZ axis.
 */
using UnityEngine;

public class OrbitTarget : MonoBehaviour {
	public Transform target;
	public float RotationSpeed = 1f;
	public float OrbitDegrees = 1f;
	public Vector3 rotateXYZ = new Vector3(1f,1f,1f);

	void Update ()
	{		
	   transform.RotateAround(target.position, rotateXYZ, OrbitDegrees);
	}
}
