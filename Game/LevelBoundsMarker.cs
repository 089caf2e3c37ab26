using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level bounds marker place special zones which has to be defined for each level.
/// </summary>
public class LevelBoundsMarker : MonoBehaviour
{
	public List<Vector3> levelBoundPositions;
	private LineRenderer linerenderer;
	
	private void Start ()
	{
		// Adds a LineRenderer when none exists, so the marker works on a bare object.
		if (GetComponent<LineRenderer>() == null)
		{
			gameObject.AddComponent <LineRenderer>();
		}
		linerenderer = gameObject.GetComponent<LineRenderer>();
		
		// Vertex count must be set before the positions, or SetPosition indices beyond it are out
		// of range.
		linerenderer.SetVertexCount(levelBoundPositions.Count);
		for (int i = 0; i < levelBoundPositions.Count; i++) {
			linerenderer.SetPosition(i,levelBoundPositions[i]);
		}
		
	}
}
