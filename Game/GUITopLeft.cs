using UnityEngine;
using UnityEditorFassade;
using Highscore;
using ObjectPool;

/// <summary>
/// Top-left HUD panel with the shop and console buttons and the score, money, hull, heat and kill
/// values.
/// </summary>
public class GUITopLeft : MonoBehaviour {
	
	// Public Variables
	public GUISkin Skin;
	public GUIShop Shop;	
	public GUIErrorConsole ErrorConsole;
	
	/// <summary>
	/// Static so other code can ask whether the cursor is over a HUD button without holding a
	/// reference.
	/// </summary>
	private static bool _mouseOverGUIButton;
	private bool _showErrorConsole;
	private float _fourthOfScreenWidth;
	private float _fourthOfScreenHeight;
	private float _percentOfHullIntergrityLeft;
	private float _heatLevelInPercent;	
	private int _death;
	private int _kill;	
	private IScore _score;
	private int _currentScore;
	private int _tempScore;
	private int _multiplier;
	private int _currentScoreWorkingCopy;	
	private int _currentMoney;
	
	/// <summary>
	/// Gets a value indicating whether [mouse over GUI button].
	/// Should only be read in GUILayering.
	/// </summary>
	/// <value>
	/// <c>true</c> if [mouse over GUI button]; otherwise, <c>false</c>.
	/// </value>
	public static bool MouseOverGuiButton
	{
		get 
		{
			return _mouseOverGUIButton;
		}
	}

	/// <summary>
	/// Start this instance: Initialize _scores event handler
	/// </summary>
	private void Start () {
		_score = GameLogicCoreInterface.Score;
		_score.ScoreChanged += ScoreChangedEventHandler;		
		_score.ScoreComboNewPointsAdded += ScoreComboNewPointsAddedEventHandler;
	}
	
	/// <summary>
	/// Counts this game's deaths and kills of mission-critical objects for the d/k ratio.
	/// </summary>
	private void OnEnable () {
		Messenger<LifePointsDepletedEventArgs>.AddListener("PlayerShipDestroyed", ShipDestroyedEventHandler);
		Messenger<object, Level.LevelObjectDestroyedEventArgs>.AddListener("LevelObjectDestroyed", LevelObjectDestroyedEventHandler);
	}

	private void OnDisable () {
		Messenger<LifePointsDepletedEventArgs>.RemoveListener("PlayerShipDestroyed", ShipDestroyedEventHandler);
		Messenger<object, Level.LevelObjectDestroyedEventArgs>.RemoveListener("LevelObjectDestroyed", LevelObjectDestroyedEventHandler);
	}

	void ShipDestroyedEventHandler (LifePointsDepletedEventArgs e)
	{
		_death++;
	}

	void LevelObjectDestroyedEventHandler (object sender, Level.LevelObjectDestroyedEventArgs e)
	{
		if (e.LevelObject.IsMissionCritical)
		{
			_kill++;
		}
	}

	void ScoreComboNewPointsAddedEventHandler (object sender, ScoreComboEventArgs e)
	{
		_tempScore = e.NewTempScoreValue;
		_multiplier = e.Multiplier;
	}
	
	void ScoreChangedEventHandler (object sender, ScoreChangedEventArgs e)
	{
		_tempScore = 0;
		_multiplier = 0;
		_currentScore = e.NewScoreValue;
	}
		
	private void GUIDrawPoints()
	{
		if (_score == null)
		{
			return;
		}

		// only update points at layout
		if (Event.current.type == EventType.Layout)
		{
			// Score is copied only on Layout so Layout and Repaint draw the same label even if the
			// score changes between them.
			_currentScoreWorkingCopy = _currentScore;	
		}
		
		if (_tempScore != 0)
		{
			// Pending combo points are shown as temp score times multiplier, e.g. 50 and 3 show "+
			// 150".
			GUILayout.Label("Score: "+_currentScoreWorkingCopy + " + " + (_tempScore * _multiplier));
		}	
		else
		{
			GUILayout.Label("Score: "+_currentScoreWorkingCopy);
		}		
	}
	
	/// <summary>
	/// Draws the Percentage of Hullintegrity left
	/// </summary>
	private void GUIDrawHullIntegrity()
	{
		if (Event.current.type == EventType.Layout)
		{
			float hullIntegrityLeft = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().CurrentLifepoints;
			
			// Maximum hull is 1 plus the armor upgrade count, e.g. 2 upgrades and 1.5 lifepoints
			// give 50%.
			float  maxHullIntegrity = 1 + GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().ArmorUpgrades;
		
			if (hullIntegrityLeft > 0)
			{
				_percentOfHullIntergrityLeft = (hullIntegrityLeft / maxHullIntegrity) * 100;
			}
			else
			{
				_percentOfHullIntergrityLeft = 0;	
			}				
		}				
		GUILayout.Label("HullIntegrity: "+_percentOfHullIntergrityLeft + "%");
	}
	
	/// <summary>
	/// Draws the money.
	/// </summary>
	private void GUIDrawMoney()
	{
		if (Event.current.type == EventType.Layout)
		{
			_currentMoney = GameLogicCoreInterface.PlayerInput.Money;
		}
		GUILayout.Label("Money: "+_currentMoney + " Credits");
	}
	
	/// <summary>
	/// Draws the Percentage of OverHeatedness left
	/// </summary>	
	private void GUIDrawHeatLevel()
	{
		if (Event.current.type == EventType.Layout)
		{
			float heatLevel = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().HeatLevel;
			float maxHeatLevel = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().MaxHeatLevel;
			_heatLevelInPercent = 0;
			if (heatLevel > 0)
			{
				// Heat is cast to a whole percent, e.g. 37 of 80 shows 46%.
				_heatLevelInPercent = (int)((heatLevel / maxHeatLevel) * 100);
			}
			else
			{
				_heatLevelInPercent = 0;
			}
		}
		GUILayout.Label("HeatLevel: "+_heatLevelInPercent + "%");
	}
	
	/// <summary>
	/// Draws the Death / Kill Ratio
	/// </summary>
	private void GUIDrawDeathKillRatio()
	{
		GUILayout.Label("d/k = "+_death+"/"+_kill);
	}
	/// <summary>
	/// Draws a shop-sign button.
	/// </summary>
	private void OnGUI()
	{			
		// We don't want to spam the Frame with this code...
		// In its current form the Shop would flicker...
		// We need to draw all informations which do not change during a frame 
		// on the same time.
		if (Event.current.type == EventType.Layout)
		{
			_showErrorConsole = ErrorConsole.GotMessages;
		}

		// Initializing variables
		GUI.skin = Skin;
		// Recomputed each OnGUI so the panel follows screen size changes.
		_fourthOfScreenWidth = Screen.width / 4;
		_fourthOfScreenHeight = Screen.height / 4;
				
		// Beginning measurements of points, hull integrity, etc..		
		Rect standardSign = new Rect(10, 10, _fourthOfScreenWidth, _fourthOfScreenHeight * 2);
		
		GUILayout.BeginArea(standardSign);			
		GUILayout.BeginVertical();
		
		// Draw the shop on/off button
		if (GUILayout.Button("Shop (E)"))
		{					
			_mouseOverGUIButton = true;
			if (Shop.Visible)
			{
				Shop.CloseMenue();
			}
			else
			{
				Shop.ShowMenue();
			}
		}
		else if (Event.current.type == EventType.repaint)
		{
			// Mouse Cursor over the shop button?
			if (GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition))
			{
				_mouseOverGUIButton = true;
			}
			else
			{
				_mouseOverGUIButton = false;
			}
		}
		
		// Are there any messages in the error console that have not been viewed by the user :)? :(
		if (_showErrorConsole && GUILayout.Button("Show Console Output"))
		{			
			if (ErrorConsole.Visible)
			{
				ErrorConsole.CloseMenue();
			}
			else
			{
				ErrorConsole.ShowMenue();
			}
		}
		else if (Event.current.type == EventType.repaint)
		{
			// Mouse Cursor over the error console button?
			if (GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition))
			{
				_mouseOverGUIButton = true;
			}
		}
		
		// draw the actual status values
		GUIDrawPoints();
		GUIDrawMoney();
		GUIDrawHullIntegrity();
		GUIDrawHeatLevel();
		GUIDrawDeathKillRatio();
		
		// Finishing area				
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();		
		GUILayout.EndArea();		
	}	
}
