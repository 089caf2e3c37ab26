/*
 * Shows the player ship's heat as a row of rings, fading in one ring per equal share of the
 * maximum heat. Above the maximum, every ring blinks instead. The overheated flag makes blinking
 * start once per crossing of the limit rather than on every frame.
 */
using UnityEngine;
public class GUIHeatIndicatorRing : MonoBehaviour
{
    public FadeObject[]  Rings;

    private bool overheated = false;

	// Use this for initialization
	void Start ()
	{
	    foreach (var ring in Rings)
	    {
	        ring.FadeOut();
	    }
	}
	
	// Update is called once per frame
	void LateUpdate () {

        // Both values are truncated to int, so the ring thresholds below use whole heat units.
        var currentHeatLevel = (int)(GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().HeatLevel);
        var maximumHeatLevel = (int)GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().MaxHeatLevel;
        if (currentHeatLevel > maximumHeatLevel)
	    {
	        if (!overheated)
	        {
	            overheated = true;
                    foreach (var ring in Rings)
                    {
                        ring.StartBlinking();
                    }
	        }
	        return;
	    }
        // Clearing the flag here means the next time the limit is crossed, the rings start
        // blinking again.
        overheated = false;

	    // For example, a maximum of 100 with 4 rings gives a step of 25; a heat of 60 gives index
	    // 2, so rings 0 and 1 fade in and rings 2 and 3 fade out.
	    var singleRingHeatLevelStep = maximumHeatLevel/Rings.Length;
	    int fadeInUntilIndex;
	    if(currentHeatLevel > 0)
	    {
	        fadeInUntilIndex = currentHeatLevel/singleRingHeatLevelStep;
	    }
	    else
	    {
	        fadeInUntilIndex = 0;
	    }

	    var i = 0;
	    for (i = 0; i < fadeInUntilIndex; i++)
	    {
	        Rings[i].FadeIn();
	    }
	    for (i = fadeInUntilIndex; i < Rings.Length; i++)
	    {
	        Rings[i].FadeOut();
	    }

	}
}
