/*
 * Lists the locally stored highscore entries as name and score rows in a scrollable area placed
 * over a collider's screen rect, with buttons and M and N hotkeys to load the main menu or start a
 * new game. Start shows the cursor, computes the area and reads the entries.
 */
using UnityEngine;
using Tools;

public class GUIHighscore : MonoBehaviour {
	
	public	GUISkin	skin;
	public	Camera GUICamera;
    public  Collider HighscoreColliderForRect;

    private Vector2 _scrollPosition;
    private Rect _highscoresRect;

    /// <summary>
    /// Read once in Start and iterated by every OnGUI pass, so entries added later appear only
    /// after the scene loads again.
    /// </summary>
    private Highscore.HighscoreEntry[] _highscores;
	
	// Use this for initialization
	void Start () {
		Screen.showCursor = true;
		_highscoresRect = GUITools.GetRectFromCollider(GUICamera, HighscoreColliderForRect);
        _highscores = Highscore.HighscoreSource.GetLocalHighscoreEntries();
	}

    private void StartNewGame()
	{
	    Application.LoadLevel("MainScene");
	}

    private void ShowMainMenu()
    {
        Application.LoadLevel("MainMenu");
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown("m"))
		{
            ShowMainMenu();
		}
        
        if (Input.GetKeyDown("n"))
        {
            StartNewGame();
        }
		
	}
	
	void OnGUI() {
		GUI.skin = skin;

		GUILayout.BeginArea(_highscoresRect);
		GUILayout.BeginVertical();

        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
		
		foreach (Highscore.HighscoreEntry entry in _highscores)
		{
		    GUILayout.BeginHorizontal();
		    GUILayout.FlexibleSpace();
		    GUILayout.Label(entry.Name);
		    GUILayout.FlexibleSpace();
		    // Concatenating with string.Empty turns the numeric score into text for the label.
		    GUILayout.Label(string.Empty + entry.Score);
		    GUILayout.FlexibleSpace();
		    GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("(M)ain Menu"))
        {
            ShowMainMenu();
        }

        if (GUILayout.Button("(N)ew Game"))
        {
            StartNewGame();
        }
        GUILayout.EndHorizontal();

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
