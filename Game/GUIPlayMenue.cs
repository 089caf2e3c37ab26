/*
 * Runs the in-game menu, which pauses the game while visible and offers new game, options, main
 * menu and quit. Each action is reachable by button or by the hotkey letter shown in brackets in
 * the button caption. The menu's screen rectangle is taken from a collider seen through a GUI
 * camera and recomputed on every OnGUI call.
 */
using Tools;
using UnityEngine;

public class GUIPlayMenue : GUIMenue
{

    public Camera MainMenueGUICamera;
    public Collider GUIMainMenueCollider;

    public GUISkin Skin;
    public GUIOptions Options;

    private Rect _menueRect;


    private void StartNewGame()
    {
        // Time.timeScale is global and stays as it is across level loads, so it is reset here in
        // case the menu had paused the game.
        Time.timeScale = 1;
        Application.LoadLevel("MainScene");
    }

    private void ShowOptions()
    {
        Options.ShowMenue();
    }

    private void MainMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    private void QuitApplication()
    {
        Application.Quit();
    }

    private void DrawMainMenueButtons()
    {
        if (GUILayout.Button("(N)ew Game", GUILayout.Width(_menueRect.width)))
        {
            StartNewGame();
        }
        if (GUILayout.Button("(O)ptions", GUILayout.Width(_menueRect.width)))
        {
            ShowOptions();
        }
        if (GUILayout.Button("(M)ain Menu"))
        {
            MainMenu();
        }
        if (GUILayout.Button("(Q)uit Game", GUILayout.Width(_menueRect.width)))
        {
            QuitApplication();
        }
    }

    private void Start()
    {
        // Opening the menu pauses the game through this handler. The hotkeys map each bracketed
        // caption letter to the same action as its button.
        MenueVisibilityChanged += VisibilityChangedEventHandler;

        _hotkeys.Add("n", StartNewGame);
        _hotkeys.Add("o", ShowOptions);
        _hotkeys.Add("m", MainMenu);
        _hotkeys.Add("q", QuitApplication);
    }

    private void VisibilityChangedEventHandler(object sender, MenueVisibilityChangedEventArgs e)
    {
        if (e.Visible)
        {
            Screen.showCursor = true;
            Time.timeScale = 0;
        }
        else
        {
            // Only a close by the user resumes the game and hides the cursor; any other reason for
            // hiding leaves time and the cursor as they are.
            if (e.Reason == MenueVisibilityChangedEventArgs.ReasonForVisibilityChange.ClosedByUser)
            {
                Screen.showCursor = false;
                Time.timeScale = 1;
            }
        }
    }

    private void OnGUI()
    {
        if (!Visible) return;
        GUI.skin = Skin;

        // Computed before the buttons are drawn, because DrawMainMenueButtons sizes them from
        // _menueRect.width.
        _menueRect = GUITools.GetRectFromCollider(MainMenueGUICamera, GUIMainMenueCollider);
        GUILayout.BeginArea(_menueRect);
        // Flexible space above and below the buttons centres them vertically in the area.
        GUILayout.FlexibleSpace();

        DrawMainMenueButtons();

        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }
}
