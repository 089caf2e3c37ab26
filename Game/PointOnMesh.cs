/*
 * Finds a point on this object's collider by casting a ray back toward the object from one
 * bounds-diagonal away, reaching twice that far so it spans the whole collider.
 */
using UnityEngine;
using System;
public class PointOnMesh : MonoBehaviour {
	
	public RaycastHit  GetRandomPointOnMesh()
	{
		RaycastHit hit;
		float distance = collider.bounds.size.magnitude;
		Vector3 _rayDir = UnityEngine.Random.onUnitSphere;

		Ray ray = new Ray(transform.position + (_rayDir * distance), -_rayDir);
		collider.Raycast(ray, out hit, distance * 2);

		return hit;
	}
	
	public RaycastHit GetPointOnMesh(Vector3 direction)
	{
		RaycastHit hit;
		float distance = collider.bounds.size.magnitude;
		Ray ray;

		// With a rigidbody the ray aims at its world centre of mass instead of the transform
		// pivot.
		if(rigidbody)
			ray= new Ray(rigidbody.worldCenterOfMass + (direction * distance), -direction);
		else
			ray = new Ray(transform.position + (direction * distance), -direction);
		
		collider.Raycast(ray, out hit, distance * 2);
		
		return hit;
	}
}
