/*
 * Options menu for resolution, fullscreen, quality level, audio volume and, when
 * ShowControlsDialog is set, a control scheme, all kept in PlayerPrefs. Start gathers the choices
 * and writes defaults for volume and control scheme when absent. ShowMenue and LoadSettings read
 * PlayerPrefs into the fields, the arrows and slider in OnGUI change only those fields, and
 * SaveSettings writes them back and applies them in a coroutine. Back opens PreviousMenue, which
 * closes this one through the base class's "MenueOpened" message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tools;

public class GUIOptions : GUIMenue {
	public	GUISkin Skin;
	public	Camera GUICamera;
	public	Collider OptionsCollider;
	public	GUIMenue PreviousMenue;
	
	public	bool ShowControlsDialog;
	
	private Rect _optionsRect;

	private float _audioVolume;
	private Resolution[] _resolutions;
	/// <summary>
	/// Only its length is used, to wrap the quality selection index.
	/// </summary>
	private System.Array _qualityLevels;
	
	private int _selectedResolutionIndex;
	private Resolution _selectedResolution;
	
	private int _selectedQualityLevel;
	
	private ControlScheme _selectedControlScheme;
	private System.Array _controlSchemes;
	private int _selectedControlSchemeIndex;
	
	private bool _fullscreen;
	
	public enum	ControlScheme{Keyboard, KeyboardAndMouse}
	
	
	void Start () 
	{
		_qualityLevels = QualitySettings.names;
		_controlSchemes = System.Enum.GetValues(typeof(ControlScheme));
		
		_resolutions = Screen.resolutions;
		// Resolutions below 1024x768 are dropped, unless the display reports none that large: then
		// all are kept.
		Resolution[] largeResolutions = System.Array.FindAll(_resolutions, resolution => resolution.width >= 1024 && resolution.height >= 768);
		if (largeResolutions.Length > 0)
		{
			_resolutions = largeResolutions;
		}
		
		// A default of -1 marks a missing key, so on a first run volume 0.5 is stored and applied
		// at once.
		if (PlayerPrefs.GetFloat("audioVolume", -1) == -1)
		{
			PlayerPrefs.SetFloat("audioVolume", 0.5f);
			AudioListener.volume = 0.5f;
			PlayerPrefs.Save();
		}
		
		if (PlayerPrefs.GetInt("selectedControlSchemeIndex", -1) == -1)
		{
			// Stores the enum's int value, 1 for KeyboardAndMouse, which is the same index the
			// controls selector uses.
			PlayerPrefs.SetInt("selectedControlSchemeIndex", (int)ControlScheme.KeyboardAndMouse);
			PlayerPrefs.Save();
		}

		_hotkeys.Add("b", ShowPreviousMenu);
		_hotkeys.Add("s", SaveSettings);
	}
	
	public override void ShowMenue()
	{
		base.ShowMenue();

		LoadSettings();
	}

	private void DrawVideoOptions()
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<"))
		{
			// The arrows wrap around: with 4 resolutions, < at index 0 goes to 3 and > at index 3
			// goes to 0.
			if (_selectedResolutionIndex - 1 < 0)
			{
				_selectedResolutionIndex = _resolutions.Length - 1;
			}
			else
			{
				_selectedResolutionIndex--;
			}
		}
		GUILayout.FlexibleSpace();
		
		GUILayout.Label(_selectedResolution.width + " x " + _selectedResolution.height);
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(">"))
		{
			if (_selectedResolutionIndex + 1 >= _resolutions.Length)
			{
				_selectedResolutionIndex = 0;
			}
			else
			{
				_selectedResolutionIndex++;
			}
		}
		
		if (_selectedResolutionIndex > _resolutions.Length || _selectedResolutionIndex < 0)
		{
			_selectedResolutionIndex = 0;
		}
		
		// Follows the index every pass, so after a click the label shows the new choice on the
		// next frame.
		_selectedResolution = _resolutions[_selectedResolutionIndex];
		GUILayout.EndHorizontal();
		_fullscreen = GUILayout.Toggle(_fullscreen, "Fullscreen:");
		
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<"))
		{
			if (_selectedQualityLevel - 1 < 0)
			{
				_selectedQualityLevel = _qualityLevels.Length - 1;
			}
			else
			{
				_selectedQualityLevel--;
			}
		}
		GUILayout.FlexibleSpace();
		
		// Indexes QualitySettings.names directly, so _selectedQualityLevel has to lie within its
		// range.
		GUILayout.Label("" + QualitySettings.names[_selectedQualityLevel]);
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(">"))
		{
			if (_selectedQualityLevel + 1 >= _qualityLevels.Length)
			{
				_selectedQualityLevel = 0;
			}
			else
			{
				_selectedQualityLevel++;
			}
		}
		GUILayout.EndHorizontal();

	}
	
	private void DrawAudioOptions()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Audio Volume: ", GUILayout.ExpandWidth(false));
		_audioVolume = GUILayout.HorizontalSlider(_audioVolume, 0.0f, 1.0f, GUILayout.ExpandWidth(true));
		// The slider's 0..1 value is shown as a whole percent; the cast truncates, so 0.456 shows
		// 45%.
		GUILayout.Label((int)(_audioVolume * 100) + "%", GUILayout.ExpandWidth(false));
		GUILayout.Label(" ", GUILayout.ExpandWidth(false));
		GUILayout.EndHorizontal();
	}

	private void DrawControlsOptions()
	{
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<"))
		{
			if (_selectedControlSchemeIndex - 1 < 0)
			{
				_selectedControlSchemeIndex = _controlSchemes.Length - 1;
			}
			else
			{
				_selectedControlSchemeIndex--;
			}
		}
		GUILayout.FlexibleSpace();
		
		// GetName with the int index works because the enum values are 0 and 1, the same as the
		// indexes.
		GUILayout.Label("" + System.Enum.GetName(typeof(ControlScheme), _selectedControlSchemeIndex));
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(">"))
		{
			if (_selectedControlSchemeIndex + 1 >= _controlSchemes.Length)
			{
				_selectedControlSchemeIndex = 0;
			}
			else
			{
				_selectedControlSchemeIndex++;
			}
		}
		GUILayout.EndHorizontal();
	}
	
	private void ShowPreviousMenu()
	{
		// Opening PreviousMenue broadcasts "MenueOpened", which closes this menu.
		PreviousMenue.ShowMenue();
	}
	
	private IEnumerator ExecuteSaveSettings()
	{
		PlayerPrefs.SetFloat("audioVolume", _audioVolume);
		PlayerPrefs.SetInt("selectedResolutionIndex", _selectedResolutionIndex);
		PlayerPrefs.SetInt("selectedControlSchemeIndex", _selectedControlSchemeIndex);
		PlayerPrefs.SetInt("selectedQualityLevel", _selectedQualityLevel);

		if (_fullscreen)
		{
			PlayerPrefs.SetInt("fullScreen", 1);
		}
		else
		{
			PlayerPrefs.SetInt("fullScreen", 0);
		}
		PlayerPrefs.Save();

		// The display mode is changed only when size or fullscreen differ from the current screen.
		if (Screen.currentResolution.width != _selectedResolution.width ||
			Screen.currentResolution.height != _selectedResolution.height ||
			_fullscreen != Screen.fullScreen)
		{
			Screen.SetResolution(_selectedResolution.width, _selectedResolution.height, _fullscreen);
		}
		// Waits one frame after a resolution change before setting quality and volume.
		yield return null;
		
		QualitySettings.SetQualityLevel(_selectedQualityLevel);
		AudioListener.volume = _audioVolume;
	}
	
	void OnGUI() 
	{
		if (!Visible)
		{
			return;
		}
		GUI.skin = Skin;

        _optionsRect = GUITools.GetRectFromCollider(GUICamera, OptionsCollider);
		GUILayout.BeginArea(_optionsRect);
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		DrawVideoOptions();
		DrawAudioOptions();
		if (ShowControlsDialog)
		{
			DrawControlsOptions();
		}
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("(B)ack"))
		{
			ShowPreviousMenu();
		}
		
		if (GUILayout.Button("(S)ave Settings"))
		{
			SaveSettings();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
	
	public void LoadSettings()
	{
		_audioVolume = PlayerPrefs.GetFloat("audioVolume"); // no have to be set, because it is already set when not present.
		
		// GetInt returns 0 for a missing key, and an index outside the current, filtered
		// resolution list also falls back to 0.
		int resolutionIndex = PlayerPrefs.GetInt("selectedResolutionIndex");
		if (resolutionIndex < 0 || resolutionIndex >= _resolutions.Length)
		{
			_selectedResolutionIndex = 0;
		}
		else
		{
			_selectedResolutionIndex = resolutionIndex;
		}
		
		
		int controlSchemeIndex = PlayerPrefs.GetInt("selectedControlSchemeIndex");
		if (controlSchemeIndex < 0 || controlSchemeIndex >= _controlSchemes.Length)
		{
			_selectedControlSchemeIndex = 0;
		}
		else
		{
			_selectedControlSchemeIndex = controlSchemeIndex;
		}
		
		// Any stored value other than 1, a missing key included, means windowed.
		if (PlayerPrefs.GetInt("fullScreen") == 1)
		{
			_fullscreen = true;
		}
		else
		{
			_fullscreen = false;
		}
		
		_selectedResolution = _resolutions[_selectedResolutionIndex];
		_selectedQualityLevel = PlayerPrefs.GetInt("selectedQualityLevel");
	}

	public void SaveSettings()
	{
		// Runs as a coroutine so ExecuteSaveSettings can wait a frame between the resolution
		// change and the rest.
		StartCoroutine(ExecuteSaveSettings());
	}
}
