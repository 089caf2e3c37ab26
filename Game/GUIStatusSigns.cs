/*
 * Shows heat and shield warning signs for the player ship. Message handlers, registered only while
 * the component is enabled, set the overheated and shields-down flags and start or stop the
 * attached audio for heat. Update compares each flag with whether its sign is shown and fades the
 * sign only on a change, so each fade call happens once per transition.
 */
using UnityEngine;

public class GUIStatusSigns : MonoBehaviour {

	public FadeObject HeatSign;
	public FadeObject ShieldDownSign;
	
	private bool _overheated;
	private bool _shieldsDown;
	private bool _heatSignActive;
	private bool _shieldsSignActive;
	
	private void Start ()
	{
		// Both signs start faded out, matching the inactive flags.
		HeatSign.FadeOut();
		ShieldDownSign.FadeOut();
	}
	
	private void OnEnable ()
	{
		Messenger.AddListener("PlayerShipHeatLimitExceeded", OverheatedEventHandler);
		Messenger.AddListener("PlayerShipHeatBackToNormal", HeatBackToNormalEventHandler);
		Messenger.AddListener("PlayerShipShieldsDown", ShieldsDownEventHandler);	
		Messenger.AddListener("PlayerShipShieldsUp", ShieldsUpEventHandler);	
	}
	
	private void OnDisable ()
	{
		Messenger.RemoveListener ("PlayerShipHeatLimitExceeded", OverheatedEventHandler);
		Messenger.RemoveListener ("PlayerShipHeatBackToNormal", HeatBackToNormalEventHandler);
		Messenger.RemoveListener("PlayerShipShieldsDown", ShieldsDownEventHandler);	
		Messenger.RemoveListener("PlayerShipShieldsUp", ShieldsUpEventHandler);			
	}
	
	private void ShieldsUpEventHandler ()
	{		
		_shieldsDown = false;
	}
	
	private void ShieldsDownEventHandler ()
	{		
		_shieldsDown = true;
	}
	
	private void OverheatedEventHandler ()
	{		
		audio.Play ();
		_overheated = true;
	}
	
	private void HeatBackToNormalEventHandler ()
	{		
		audio.Stop();
		_overheated = false;
	}	
	
	private void Update ()
	{
		// Fades only when the flag and the shown state differ, not every frame.
		if (_overheated && !_heatSignActive)
		{
			_heatSignActive = true;
			HeatSign.FadeIn();			
		} else if (!_overheated && _heatSignActive)
		{
			HeatSign.FadeOut();	
			_heatSignActive = false;
		}
		if (_shieldsDown && !_shieldsSignActive)
		{
			_shieldsSignActive = true;
			ShieldDownSign.FadeIn();			
		} else if (!_shieldsDown && _shieldsSignActive)
		{
			ShieldDownSign.FadeOut();	
			_shieldsSignActive = false;
		}
	}
}
