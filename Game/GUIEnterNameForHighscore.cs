/*
 * Shows a name entry box once the player's lives run out, submits the score under that name and
 * offers a new game or the highscore scene. The first "PlayerLifesDepleted" message broadcasts
 * "DisableMenus", shows the cursor and arms the GUI; later ones are ignored. OnGUI draws nothing
 * before that; Enter or keypad Enter ends input and submits the score, after which LateUpdate
 * takes N and H as hotkeys and the buttons show those letters.
 */
using UnityEngine;
using Tools;

public class GUIEnterNameForHighscore : MonoBehaviour {
	
	public	GUISkin	skin;
	public	Camera GUICamera;
	public	Collider EnterNameGUICollider;

    private Rect _guiRect;

    private bool _lifesDepleted = false;
	/// <summary>
	/// Default text of the name field, submitted unchanged if the player only presses Enter.
	/// </summary>
	private string _playerName = "UnplayedNamer";
    private bool _focusTextFieldPlayerName = true;
	private bool _playerNameInputFinished = false;

	private void OnEnable()
	{
		Messenger.AddListener("PlayerLifesDepleted", LifesDepletedEventHandler);
	}
	
	private void OnDisable()
	{
		Messenger.RemoveListener("PlayerLifesDepleted", LifesDepletedEventHandler);
	}
	
	void Start () {
	    // Computed once, from the screen rect of EnterNameGUICollider as seen by GUICamera; later
	    // moves of either are not followed.
	    _guiRect = GUITools.GetRectFromCollider(GUICamera, EnterNameGUICollider);
	}

	private void LifesDepletedEventHandler()
	{
		if (_lifesDepleted)
		{
			return;
		}
		
		Messenger.Broadcast("DisableMenus");
		Screen.showCursor = true;
		_lifesDepleted = true;
        
        // Makes the next OnGUI pass give keyboard focus to the name field.
        _focusTextFieldPlayerName = true;
    }
    
    private void NewGame()
	{
		Application.LoadLevel("MainScene");
	}

	private void ShowHighscore()
	{
		Application.LoadLevel("Highscore");
	}

    private void SubmitScore()
    {
        GameLogicCoreInterface.Score.AddLocalScoreEntry(new Highscore.HighscoreEntry(_playerName, GameLogicCoreInterface.Score.CurrentScore));
    }
    
	void LateUpdate () {
		// The hotkeys belong to the submitted screen: before that, N and H are letters of the name.
		if (!_lifesDepleted || !_playerNameInputFinished)
		{
			return;
		}
		
		if (Input.GetKeyDown(KeyCode.N))
		{
			NewGame();
		}

		if (Input.GetKeyDown(KeyCode.H))
		{
			ShowHighscore();
		}
	}

    void OnGUI() {
		if (!_lifesDepleted)
		{
			return;
		}
		GUI.skin = skin;

		GUILayout.BeginArea(_guiRect);
		GUILayout.BeginVertical();

        // Checked before the field is drawn; because _playerNameInputFinished is set first, later
        // Enter presses skip this block and the score is added only once.
        if (!_playerNameInputFinished && Event.current.type == EventType.KeyDown)
        {
            if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
            {
                _playerNameInputFinished = true;
                SubmitScore();
            }
        }
        
		GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
		if (!_playerNameInputFinished)
		{
			GUI.SetNextControlName("TextFieldPlayerName");
			// The field takes at most 39 characters and is as wide as the GUI area.
			_playerName = GUILayout.TextField(_playerName, 39, GUILayout.Width(_guiRect.width));
            
			if (_focusTextFieldPlayerName)
            {
                _focusTextFieldPlayerName = false;
                GUI.FocusControl("TextFieldPlayerName");
            }
		}
		else
		{
			GUILayout.Label("Score for " + _playerName + " successfully submitted.", GUILayout.ExpandHeight(false));
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if (!_playerNameInputFinished)
		{
			if (GUILayout.Button("New Game"))
			{
				NewGame();
			}
	
			if (GUILayout.Button("Show HighScore"))
			{
				ShowHighscore();
			}
		}
		else
		{
			if (GUILayout.Button("(N)ew Game"))
			{
				NewGame();
			}
	
			if (GUILayout.Button("Show (H)ighScore"))
			{
				ShowHighscore();
			}
		}
		GUILayout.EndHorizontal();
		
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
