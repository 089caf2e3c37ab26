using ItemPool;
using UnityEngine;

/// <summary>
/// Test item that spawns the assigned prefab at the item's own position and rotation.
/// </summary>
public class DummyItem : Item
{
	public Transform test;
	// implement abstract item behavior
	public override void UseItem ()
	{
		// load the prefab for the test rocket and spawn it at item spawnandle positin
		base.SpawnObject (test, base.transform.position, base.transform.rotation);
	}

}
