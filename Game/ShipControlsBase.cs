using ObjectPool;
using UnityEngine;

/// <summary>
/// The playershipcontrols. Used in the main scene. The subclass defines what kind of controls should be used (keyboard, mouse, touch or all at once)
/// </summary>
public class ShipControlsBase : MonoBehaviour
{
    #region protected variables
    /// <summary>
    /// This prefab is instantiated per level and per respawn. Its root needs CameraSetup and
    /// FollowTransform components.
    /// </summary>
    public Transform CameraSetup;
    public int NumberOfLifes = 3;
    public float RespawnDelayInSeconds = 3;
    protected bool _shipOverheated;
    protected bool _shipDestroyed;
    protected bool _rotateLeft;
    protected bool _rotateRight;
    protected bool _fireMainEngine;
    protected int _thrustDirection;
    protected int _lifesRemaining; //Holds the number of remaining lifes
    protected int _deaths;
    protected int _kills;
    protected CameraSetup _currentCameraSetup;
    protected bool _listening; //True while the listeners of OnEnable are added
    #endregion

    #region public variables
    /// <summary>
    /// These are copied once into _deaths and _kills at Start. The counters only change those
    /// copies.
    /// </summary>
    public int Deaths;
    public int Kills;

    #endregion

    /// <summary>
    /// Property to check if we currently use the mouse for controlling the player ship.
    /// Static, so each inherited class (for example the mousecontrols) can alter it
    /// </summary>
    public static bool MouseControls = false;

    protected virtual void OnEnable()
    {
        // Subscribing in OnEnable means the component listens before the first level is loaded
        // from a Start.
        Messenger.AddListener("LevelChanged", LevelChangedEventHandler);
        Messenger.AddListener("FirstLevelLoaded", FirstLevelLoadedEventHandler);
        // Handlers leave the old ship on LevelChangeImminent and join the new one on LevelChanged,
        // so each ship is hooked once.
        Messenger.AddListener("LevelChangeImminent", UnregisterEventHandlers);
        _listening = true;
    }

    protected virtual void OnDisable()
    {
        Messenger.RemoveListener("LevelChanged", LevelChangedEventHandler);
        Messenger.RemoveListener("FirstLevelLoaded", FirstLevelLoadedEventHandler);
        Messenger.RemoveListener("LevelChangeImminent", UnregisterEventHandlers);
        _listening = false;
    }

    protected virtual void Start()
    {
        _lifesRemaining = NumberOfLifes;
        _deaths = Deaths;
        _kills = Kills;
    }

    protected virtual void LevelChangedEventHandler()
    {
        HeatBackToNormalEventHandler(); // the new ship starts cold: the warnings end
        // The new level's ship takes the place of a respawn that is still pending.
        if (IsInvoking("RespawnDelayElapsedEventHandler"))
        {
            CancelInvoke("RespawnDelayElapsedEventHandler");
            _shipDestroyed = false;
        }

        RegisterEventHandlers();
        SetupCameras();

        //Get the Player Ship
        Messenger<ShipSpawnedEventArgs>.Broadcast("PlayerShipSpawned", new ShipSpawnedEventArgs(GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GameObjectReference().transform.position));
    }

    private void FirstLevelLoadedEventHandler()
    {
        _lifesRemaining = NumberOfLifes;
        _shipDestroyed = false;
        _shipOverheated = false;
    }

    //Registers event handlers that are interesting for the playership (heat, destruction,...)
    private void RegisterEventHandlers()
    {
        IPlayerShip playerShip = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference();
        playerShip.HeatBackToNormal += HeatBackToNormalEventHandler;
        playerShip.HeatlimitExceeded += OverheatedEventHandler;
        playerShip.LifepointsDepleted += ShipDestroyedEventHandler;

        // Shield events exist only on IShieldedPlayerShip; other ships skip them.
        if (playerShip is IShieldedPlayerShip)
        {
            IShieldedPlayerShip shieldedShip = (IShieldedPlayerShip)playerShip;
            shieldedShip.ShieldsDownEvent += ShieldsDownEventHandler;
            shieldedShip.ShieldsUpEvent += ShieldsUpEventHandler;
        }
    }

    //As this is a monobehaviour, we have to unregister our events when leaving the scene, because the playership will go on existing for quite some time
    //The time will be the terror time, to do give a graphical representation of its death.
    //If we wouldnt unregister, will would get dead object referneces after the lifetime of a playership
    private void UnregisterEventHandlers()
    {
        // This may run twice, on destruction and again on LevelChangeImminent. With default event
        // accessors, removing a handler that is not attached does nothing.
        if (GameLogicCoreInterface.PlayerInput.GetPlayerShipReference() != null)
        {
            IPlayerShip playerShip = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference();
            playerShip.HeatBackToNormal -= HeatBackToNormalEventHandler;
            playerShip.HeatlimitExceeded -= OverheatedEventHandler;
            playerShip.LifepointsDepleted -= ShipDestroyedEventHandler;

            if (playerShip is IShieldedPlayerShip)
            {
                IShieldedPlayerShip shieldedShip = (IShieldedPlayerShip)playerShip;
                shieldedShip.ShieldsDownEvent -= ShieldsDownEventHandler;
                shieldedShip.ShieldsUpEvent -= ShieldsUpEventHandler;
            }
        }
    }

    private void ShieldsDownEventHandler()
    {
        Messenger.Broadcast("PlayerShipShieldsDown");
    }

    private void ShieldsUpEventHandler()
    {
        Messenger.Broadcast("PlayerShipShieldsUp");
    }

    private void HeatBackToNormalEventHandler()
    {
        // The flag makes each broadcast fire only on a change of state, so repeated ship events
        // send one message per transition.
        if (_shipOverheated)
        {
            _shipOverheated = false;
            Messenger.Broadcast("PlayerShipHeatBackToNormal");
        }
    }

    private void OverheatedEventHandler()
    {
        if (!_shipOverheated)
        {
            _shipOverheated = true;
            Messenger.Broadcast("PlayerShipHeatLimitExceeded");
        }
    }

    private void ShipDestroyedEventHandler(ILevelObject sender, ObjectPool.LifePointsDepletedEventArgs e)
    {
        // Handlers are unhooked first so that the dying ship raises no more events into this
        // component while it lingers.
        UnregisterEventHandlers();
        _shipDestroyed = true;
        _deaths++;
        _lifesRemaining--;
        // The last life ends the game instead of a respawn; it is told before the ship's
        // destruction, so that no respawn effect starts.
        if (_lifesRemaining <= 0)
            Messenger.Broadcast("PlayerLifesDepleted");
        Messenger<ObjectPool.LifePointsDepletedEventArgs>.Broadcast("PlayerShipDestroyed", e);
        Messenger<int>.Broadcast("GUIUpdateLifes", _lifesRemaining);
        if (_lifesRemaining <= 0)
            return;
        // Invoke finds the method by name, so renaming it stops respawning. The delay is scaled by
        // Time.timeScale.
        Invoke("RespawnDelayElapsedEventHandler", RespawnDelayInSeconds);
    }

    /// <summary>
    /// A new ship must exist before cameras and handlers attach to the reference returned by
    /// GetPlayerShipReference.
    /// </summary>
    protected virtual void RespawnDelayElapsedEventHandler()
    {
        GameLogicCoreInterface.LevelControls.SpawnNewPlayerShip();

        SetupCameras();

        Messenger<ShipSpawnedEventArgs>.Broadcast("PlayerShipSpawned", new ShipSpawnedEventArgs(GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GameObjectReference().transform.position));

        _shipDestroyed = false;
        HeatBackToNormalEventHandler(); // the new ship starts cold: the warnings end
        RegisterEventHandlers();
    }

    //Setups the cameras when the ship is spawned. As the cameras are part of a prefab we have to do it manually
    private void SetupCameras()
    {
        //Destroy the old camera
        if (_currentCameraSetup)
            Destroy(_currentCameraSetup.gameObject);

        // A fresh rig means CameraSetup.Start runs again with the current level bounds.
        Transform actCameraTransform = Instantiate(CameraSetup) as Transform;
        _currentCameraSetup = actCameraTransform.gameObject.GetComponent<CameraSetup>();

        //Setup the camera to follow the player ship.
        FollowTransform followTransform = _currentCameraSetup.GetComponent<FollowTransform>();
        // If the prefab lacks FollowTransform, GetComponent returns null and this line throws.
        followTransform.target = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GameObjectReference().transform;

        Messenger<int, Camera>.Broadcast("GUIInitializeLifes", _lifesRemaining, _currentCameraSetup.GuiCamera);
    }

    protected virtual void FixedUpdate()
    {
        // Input flags still change while destroyed or overheated, but no thrust or rotation is
        // applied.
        if (_shipDestroyed || (GameLogicCoreInterface.PlayerInput.GetPlayerShipReference() as PlayerShip) == null)
            return;

        if (_shipOverheated)
            return;

        if (_fireMainEngine)
        {
            GameLogicCoreInterface.PlayerInput.FireMainEngine();
        }

        // Right wins when both flags are set. With neither set, rotation is damped each physics
        // step.
        if (_rotateRight == true)
        {
            GameLogicCoreInterface.PlayerInput.RotateRight();
        }
        else if (_rotateLeft == true)
        {
            GameLogicCoreInterface.PlayerInput.RotateLeft();
        }
        else
        {
            GameLogicCoreInterface.PlayerInput.SlowDownRotation();
        }
    }
}

/// <summary>
/// This carries the ship position sent with PlayerShipSpawned after a level change or respawn.
/// </summary>
public class ShipSpawnedEventArgs
{
    public Vector3 ShipPosition { get; private set; }
    public ShipSpawnedEventArgs(Vector3 shipPosition)
    {
        ShipPosition = shipPosition;
    }
}
