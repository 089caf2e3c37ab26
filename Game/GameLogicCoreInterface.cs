using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditorFassade;
using Level;
using UnityEngine;
using ItemPool;
using ObjectPool;

/// <summary>
/// This class serves as our "core", it contains and controls all the other objects: Fassade, objectpool, itempool, level    
/// </summary>
public class GameLogicCoreInterface : MonoBehaviour {

    #region public vars
    public PlayerShip DefaultPlayerShip;
    public int LevelOfDifficultyIncreaseFrequency = 3;
    public Vector3 LevelMinimumSize = new Vector3(100, 0, 0);
    public int NextLevelSizeIncrease = 10;
    public int BaseNumberOfAsteroids = 4;
    public int IncreaseInAsteroidsPerLevel = 4;
    public float PointsComboIntervall = 500;
    public LevelOfDifficulty[] DifficultyLevelsForAsteroids;
    public Asteroid[] Asteroids;
    public Item[] DefaultItemsForPlayerShip;
    public Item[] WeaponItems;
    public Item[] UtilityItems;
    #endregion

    #region private vars
    private UnityEditorFassade.Constructor _constructor;
    //Stores the playershiptypes. The Key is some sort of nametag
    private Dictionary<string, IPlayerShip> _playerShips;
    //Stores the asteroids, where the key is the level of difficulty and the value is a list of asteroids
    //So for every level of difficulty, we can later on spawn different kind of asteroids
    private Dictionary<LevelOfDifficulty, List<IAsteroid>> _asteroids;
    /// <summary>
    /// These are static so other scripts can reach them through the class. They are only set in
    /// Awake, so any Start that reads them finds them filled.
    /// </summary>
    private static IPlayerInput _playerInput;
    private static ILevelControls _levelControls;
    private static IScore _score;
    #endregion

    #region public properties
    public static IPlayerInput PlayerInput
    {
        get { return _playerInput; }
    }

    public static ILevelControls LevelControls
    {
        get { return _levelControls; }
    }

    public static IScore Score
    {
        get { return _score; }
    }
    #endregion
    private string[] ShipClassNames;
    private PlayerShip[] PlayerShips;

    private void OnEnable()
    {
        // LevelChanger broadcasts FirstLevelLoaded only after ResetItemsAndMoney, so the default
        // items are added after that reset.
        Messenger.AddListener("FirstLevelLoaded", InitializePlayerItems);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("FirstLevelLoaded", InitializePlayerItems);
    }

    private void Awake()
    {
        if (DefaultPlayerShip == null)
            throw new ArgumentException("DefaultPlayerShip must not be null! Please assign one in the inspector.");

        // Exactly one ship class is registered, under the key "default".
        ShipClassNames = new string[1];
        PlayerShips = new PlayerShip[1];
        ShipClassNames[0] = "default";
        PlayerShips[0] = DefaultPlayerShip;

        //Check if enough previously build arrays are filled and not null-refs
        if (ShipClassNames.Length == 0 || PlayerShips.Length == 0 || DifficultyLevelsForAsteroids.Length == 0 || Asteroids.Length == 0)
            throw new ArgumentException("One or more arrays have no elements assigned.");
        //Check if the arrays have the same size
        if (ShipClassNames.Length != PlayerShips.Length)
            throw new ArgumentException("Arrays must be of same size!");
        // The arrays are paired by index: Asteroids[i] belongs to difficulty
        // DifficultyLevelsForAsteroids[i].
        if (DifficultyLevelsForAsteroids.Length != Asteroids.Length)
            throw new ArgumentException("Arrays must be of same size!");

        //Put all in a dictionary
        _playerShips = new Dictionary<string, IPlayerShip>();
        _asteroids = new Dictionary<LevelOfDifficulty, List<IAsteroid>>();

        for (int i = 0; i < PlayerShips.Length; i++)
            _playerShips.Add(ShipClassNames[i], PlayerShips[i]);

        // Duplicate difficulties share one list. For difficulties [A, A, B] and asteroids [x, y,
        // z], the map becomes A -> [x, y] and B -> [z].
        for (int i = 0; i < DifficultyLevelsForAsteroids.Length; i++)
        {
            //Add a new key with a list of asteroids in it. If the key already exists, the list remains unchanged.
            if (!_asteroids.ContainsKey(DifficultyLevelsForAsteroids[i]))
                _asteroids.Add(DifficultyLevelsForAsteroids[i], new List<IAsteroid>());
        }

        for (int i = 0; i < DifficultyLevelsForAsteroids.Length; i++)
        {
            //Add asteroids to its corresponding list
            //At this point we are sure that the key exists (from the previous loop) and that the arrays have the same size
            if (Asteroids[i] == null)
                throw new Exception("Asteroid must not be null! Please check the inspector for missing references.");
            else
                _asteroids[DifficultyLevelsForAsteroids[i]].Add(Asteroids[i]);
        }


        // The item arrays are copied into new lists. A null WeaponItems or UtilityItems array
        // throws here.
        FassadeVars vars = new FassadeVars(
            new List<IItem>(WeaponItems),
            new List<IItem>(UtilityItems),
            BaseNumberOfAsteroids,
            LevelOfDifficultyIncreaseFrequency,
            IncreaseInAsteroidsPerLevel,
            NextLevelSizeIncrease,
            PointsComboIntervall,
            LevelMinimumSize,
            DefaultPlayerShip,
            _playerShips,
            _asteroids);

        _constructor = new UnityEditorFassade.Constructor(vars);

        _playerInput = _constructor.PlayerInput;
        _levelControls = _constructor.LevelControls;
        _score = _constructor.Score;

        // Level events are forwarded through Messenger so that listeners need no reference to
        // LevelControls.
        _levelControls.LevelObjectSpawned += LevelObjectSpawnedEventHandler;
        _levelControls.LevelObjectDestroyed += LevelObjectDestroyedEventHandler;
    }

    private void Start()
    {
        // This is broadcast in Start rather than Awake. By then LevelChanger has subscribed in
        // OnEnable and LevelControls exists.
        Messenger.Broadcast("LoadFirstLevel");
    }

    private void LevelObjectDestroyedEventHandler(object sender, Level.LevelObjectDestroyedEventArgs e)
    {
        Messenger<object, Level.LevelObjectDestroyedEventArgs>.Broadcast("LevelObjectDestroyed", sender, e);
    }

    private void LevelObjectSpawnedEventHandler(object sender, LevelObjectSpawnedEventArgs e)
    {
        Messenger<object, Level.LevelObjectSpawnedEventArgs>.Broadcast("LevelObjectSpawned", sender, e);
    }

    private void InitializePlayerItems()
    {
        // Slots are filled in enumeration order. With 3 slots and 2 items, the third slot stays
        // empty. With 3 slots and 5 items, the last two items are unused.
        IPlayerShip playerShip = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference();

        int i = 0;
        foreach (ShipItemSlot slot in playerShip.GetAvailableItemSlots())
        {
            if (i < DefaultItemsForPlayerShip.Length)
            {
                IItem item = DefaultItemsForPlayerShip[i];
                playerShip.AddItem(item, slot);
                i++;
            }
            else
                break;
        }
    }
}
