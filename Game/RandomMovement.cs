/*
 * Makes this object jitter around its start point through iTween, in one of two modes chosen once
 * in Start. Punch mode plays a position punch, then schedules the next one after a random delay in
 * [0, intervall). Random-movement mode loops through one shared hash table: move by a random
 * offset, return to the start position on completion, then wait a random delay and begin again.
 */
using UnityEngine;
using System.Collections;

public class RandomMovement : MonoBehaviour {
	
	public enum RandomMovementBehaviour
	{
		punch,
		random_movement
	};
	public RandomMovementBehaviour behaviour = RandomMovementBehaviour.punch;	
	
	// time between movements
	public float intervall;
	
	// move x seconds
	public float movement_time;
	
	public Vector3 movement_amount;
	public iTween.EaseType easeType;
	
	private Hashtable ht_randomMovement;
	private Vector3 startPosition;
	
	void Start () {
		startPosition = transform.position;
		
		switch (behaviour)
		{
			case RandomMovementBehaviour.punch:
				Invoke("PunchPosition", Random.Range (0f, intervall));
				break;
				
			case RandomMovementBehaviour.random_movement:
				ht_randomMovement = iTween.Hash(
					"time",movement_time,
					"oncompletetarget", gameObject,
					"oncomplete", "ResetMovement",
					"easetype", easeType
					);
				Invoke("DoRandomMovement", Random.Range (0f, intervall));
				break;
		}
	}
	
	private Vector3 GetRandomizedVector (Vector3 randomizeAmount)
	{
		return new Vector3(	
			Random.Range (-randomizeAmount.x, randomizeAmount.x),
			Random.Range (-randomizeAmount.y, randomizeAmount.y),
			Random.Range (-randomizeAmount.z, randomizeAmount.z)
			);
	}
	
	private void DoRandomMovement ()
	{
		Debug.Log ("Random move ftw!");
		// Each axis is drawn uniformly within plus or minus that axis of movement_amount, so an
		// amount of (2,0,1) moves at most 2 on x, never on y and at most 1 on z.
		ht_randomMovement["amount"] = GetRandomizedVector (movement_amount);
		Debug.Log(ht_randomMovement["amount"]);
		
		// This is set again because ResetMovement points the same table's callback at
		// InvokeRandomMovement, so the key alternates on each step of the loop.
		ht_randomMovement["oncomplete"] = "ResetMovement";
		iTween.MoveAdd (gameObject, ht_randomMovement);
	}
	
	private void ResetMovement ()
	{
		Debug.Log ("Resetting!");
		// The return target is the world position captured in Start, not the position before this
		// move.
		ht_randomMovement["position"] = startPosition;
		ht_randomMovement["oncomplete"] = "InvokeRandomMovement";
		
		iTween.MoveTo (gameObject, ht_randomMovement);
	}
	private void InvokeRandomMovement ()
	{
		Debug.Log ("Invoking new Movement!");
		Invoke ("DoRandomMovement", Random.Range (0f, intervall));
	}
	
	private void PunchPosition ()
	{
		iTween.PunchPosition (gameObject, movement_amount, movement_time);
		Invoke("PunchPosition", Random.Range (0f, intervall));
	}
}
