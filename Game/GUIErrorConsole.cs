/*
 * Collects every message Unity passes to the log callback while this component is enabled and
 * shows them in a scrolling window. HandleLog stores each message with its stack trace and sets
 * the flag behind GotMessages. OnGUI draws nothing until that flag is set, and then only while the
 * menu is Visible. The window is a centred rectangle half the screen wide and half the screen
 * tall.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIErrorConsole : GUIMenue
{
    public GUISkin Skin;

    private Vector2 _scrollViewPosition;
    private bool _gotMessages;

    private List<ConsoleOutput> _outputList;

    public bool GotMessages
    {
        get { return _gotMessages; }
    }

    private void OnEnable()
    {
        // The callback is registered after the base setup runs and is removed again in OnDisable
        // by passing null, so log messages are collected only while this component is enabled.
        base.OnEnable();
        Application.RegisterLogCallback(HandleLog);
    }
    
    private void OnDisable()
    {
        base.OnDisable();
        Application.RegisterLogCallback(null);
    }

    private void Start()
    {
    }

    private void Test()
    {
        Debug.Log("TEST");
    }

    public void OnGUI()
    {
        GUI.skin = Skin;
        if(!GotMessages) return;
        // Integer division: on a 1920x1080 screen this gives 480 and 270, so the area is the
        // rectangle (480, 270, 960, 540).
        _fourthOfScreenWidth = Screen.width/4;
        _fourthOfScreenHeight = Screen.height/4;

        if (Visible)
        {
            var guiRect = new Rect(_fourthOfScreenWidth, _fourthOfScreenHeight, _fourthOfScreenWidth*2, _fourthOfScreenHeight*2);
            GUILayout.BeginArea(guiRect);
            GUILayout.Label("There console has reported one or more messages. This isn't necessarily a bad thing. If there is an exception, please report it, so I can fix it :).\n\n");

            _scrollViewPosition = GUILayout.BeginScrollView(_scrollViewPosition);

            // _outputList is non-null here because the GotMessages check above only passes after
            // HandleLog has created the list and added to it.
            foreach (var consoleOutput in _outputList)
            {
                GUILayout.Label(string.Empty);
                GUILayout.TextArea("Output: \n\n" + consoleOutput.Output + "\n\nStacktrace: \n\n" + consoleOutput.Stack);
                GUILayout.Label(string.Empty);
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Accepts every LogType, so plain Debug.Log output is listed alongside warnings and
    /// exceptions; the list is created on the first message.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (_outputList == null) _outputList = new List<ConsoleOutput>();
        _gotMessages = true;
        _outputList.Add(new ConsoleOutput(logString, stackTrace));
    }
}

/// <summary>
/// Immutable pair of a log message and its stack trace; both values are set only through the
/// constructor.
/// </summary>
struct ConsoleOutput{
    private string _output;

    public ConsoleOutput(string output, string stack)
    {
        _output = output;
        _stack = stack;
    }

    public string Output
    {
        get { return _output; }
        private set { _output = value; }
    }

    private string _stack;

    public string Stack
    {
        get { return _stack; }
        private set { _stack = value; }
    }
}
