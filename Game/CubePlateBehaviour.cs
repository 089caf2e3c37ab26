/*
 * Loops a plate animation: Start links the completion event to a handler that restarts the
 * coroutine, so each finished cycle starts the next. Each cycle moves the object out by
 * RotationAxis while turning it 180 degrees about it, then moves it back over the same random
 * time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// StarPlate behaviour. Animated as VIRIDIAN_CUBEPLATE & passive
/// </summary>
public class CubePlateBehaviour : MonoBehaviour 
{	
	private const float MinRotationTime = 0.5f;
	private const float RotationAmount = 180;
	public Vector3 RotationAxis = Vector3.up;
	public float MaxRotationTime = 1;
	public float AnimationDelay = 1;
	
	private delegate void RotationCycleCompletedEvent (RotationCycleCompletedEventArgs e);
	private event RotationCycleCompletedEvent RotationCycleCompleted;
	
	private void Start()
	{
		RotationCycleCompleted += RotationCycleCompletedEventHandler;

		StartCoroutine(RotatePlate());
	}
	
	private void RotationCycleCompletedEventHandler (RotationCycleCompletedEventArgs e)
	{
		StartCoroutine(RotatePlate());
	}
	
	private IEnumerator RotatePlate ()
	{
		float rotationTime = Random.Range(MinRotationTime,MaxRotationTime);
		iTween.MoveAdd (gameObject, RotationAxis, rotationTime);
		// Normalized so the turn stays 180 degrees for any axis length; the move above uses the
		// raw axis, whose length sets the travel distance.
		iTween.RotateAdd (gameObject, RotationAxis.normalized * RotationAmount, rotationTime);
		yield return new WaitForSeconds (rotationTime);
		iTween.MoveAdd (gameObject, -RotationAxis, rotationTime);
		yield return new WaitForSeconds (rotationTime);
		if (RotationCycleCompleted != null)
		{
			RotationCycleCompleted(new RotationCycleCompletedEventArgs());
		}
	}
	
}
public class RotationCycleCompletedEventArgs
{
}
