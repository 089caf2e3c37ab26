/*
 * Main menu on top of GUIMenue. Start resets the time scale, opens this menu, loads the stored
 * options and saves them back, and registers N, H, O and Q hotkeys that start a game, load the
 * highscore scene, open the options menu or quit. OnGUI draws buttons for the same actions, as
 * wide as the screen rect of a collider.
 */
using UnityEngine;
using Tools;

public class GUIMainMenue : GUIMenue {

	public	bool UseForInitialization;
	public	Camera MainMenueGUICamera;
	public	Collider GUIMainMenueCollider;
	public	GUISkin Skin;
	
	public	GUIOptions Options;
	
	private Rect _menueRect;
	
	private void StartNewGame()
	{
	    Application.LoadLevel("MainScene");
	}

	private void LoadHighscores()
	{
		Application.LoadLevel("Highscore");
	}

    private void LoadOptions()
    {
		Options.ShowMenue();
    }

    private void QuitGame()
    {
        Application.Quit();
    }
	
    private void DrawMainMenueButtons()
    {
        if (GUILayout.Button("(N)ew Game", GUILayout.Width(_menueRect.width)))
        {
            StartNewGame();
        }
        
        if (GUILayout.Button("(H)ighscore", GUILayout.Width(_menueRect.width)))
        {
            LoadHighscores();
        }
        
        if (GUILayout.Button("(O)ptions", GUILayout.Width(_menueRect.width)))
        {
			LoadOptions();
        }

        if (GUILayout.Button("(Q)uit Game", GUILayout.Width(_menueRect.width)))
        {
            QuitGame();
        }
    }
	
	// Use this for initialization
	void Start () {
		Time.timeScale = 1.0f;
		
		ShowMenue();

		Options.LoadSettings();
		// Saving right after loading applies the stored resolution, quality and volume through
		// GUIOptions.
		Options.SaveSettings();
		
		_hotkeys.Add("n", StartNewGame);
        _hotkeys.Add("h", LoadHighscores);
        _hotkeys.Add("o", LoadOptions);
        _hotkeys.Add("q", QuitGame);
	}

	void OnGUI() 
	{
		if (!Visible)
		{
			return;
		}
		GUI.skin = Skin;

        // Recomputed each frame, so the buttons follow the collider's current screen position.
        _menueRect = GUITools.GetRectFromCollider(MainMenueGUICamera, GUIMainMenueCollider);
		GUILayout.BeginArea(_menueRect);
		GUILayout.FlexibleSpace();
		DrawMainMenueButtons();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}

}
