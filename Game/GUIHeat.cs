/*
 * Shows the player ship's current heat level as a text label, with a warning appended while the
 * ship is overheated. Messenger events set and clear the overheated flag: an exceeded-limit event
 * sets it, and a back-to-normal event or a level change clears it.
 */
using UnityEngine;
public class GUIHeat : MonoBehaviour
{
    private bool _overheated;

    private void OnEnable()
    {
        // A level change uses the same handler as the back-to-normal event, so a warning left over
        // from the previous level is cleared.
        Messenger.AddListener("LevelChanged", HeatBackToNormalEventHandler);
        Messenger.AddListener("PlayerShipHeatLimitExceeded", HeatlimitExceededEventHandler);
        Messenger.AddListener("PlayerShipHeatBackToNormal", HeatBackToNormalEventHandler);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("LevelChanged", HeatBackToNormalEventHandler);
        Messenger.RemoveListener("PlayerShipHeatLimitExceeded", HeatlimitExceededEventHandler);
        Messenger.RemoveListener("PlayerShipHeatBackToNormal", HeatBackToNormalEventHandler);
    }

	// Use this for initialization
	private void Start ()
	{
    }
	
    private void HeatBackToNormalEventHandler()
    {
        _overheated = false;
    }

    private void HeatlimitExceededEventHandler()
    {
        _overheated = true;
    }

	private void OnGUI ()
	{
	    // The heat value is read from the ship on every OnGUI call, so the number is current; only
	    // the warning suffix depends on the events.
	    var heatLevelText = "HeatLevel: " + GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().HeatLevel;
	    if (_overheated)
	        heatLevelText += " !!!HEAT LIMIT EXCEEDED!!!";
		GUI.Label(new Rect(Screen.width /10, Screen.height / 10, 300, 100), heatLevelText);
	}
}
