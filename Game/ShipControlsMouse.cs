/*
 * Controls the ship with mouse and keys, active only when the stored control scheme index is 1.
 * Each frame, LateUpdate reads keys into _thrustDirection and triggers item use. FixedUpdate turns
 * those values and the mouse position into PlayerInput calls, rotating the ship toward the cursor.
 * Tapping a side key twice quickly fires a single side boost, then locks steering, thrust and
 * items until the direction keys stay released for engineResetTime. The aim cursor is set up again
 * after a level change or a respawn.
 */
using ObjectPool;
using UnityEngine;
using Object = UnityEngine.Object;
using VoidTools;

public class ShipControlsMouse : ShipControlsBase
{
    #region Global Variables
    public float MouseDeadZone = 0.10f;
    public float PlayerShipThrustMultiplier = 10;
    public float PlayerShipAngularDrag = 10;
    public Transform MouseCursor;
    public Transform ShipAimCursor;

    private Vector3 _mousePosition;
    private Vector3 _directionToMouse;
    private Transform _playerShipTransform;
    private Transform _mouseCursor;
    private Transform _aimCursor;
    /// <summary>
    /// Alternates Fire2 between the left and right slots on each press.
    /// </summary>
    private bool _inputToggleFlag = false;
    /// <summary>
    /// lastTapTime records the latest frame a side key was held; doubleTabReady arms the boost for
    /// the next side press.
    /// </summary>
    private float lastTapTime = 0;
	private float doubleTapTime = 0.2f;
	/// <summary>
	/// sideBoostResetTimer holds the time the keys were first seen released during a lockout; 0
	/// means that time is not yet set.
	/// </summary>
	private float sideBoostResetTimer = 0;
	private float engineResetTime = 0.5f;
	private bool doubleTabReady = false;
	private bool sideBoostLocked = false;
    #endregion

    #region Event Handling

    protected override void OnEnable() {
        if (PlayerPrefs.GetInt("selectedControlSchemeIndex") != 1) { return; } //mouse controls are enabled?

        base.OnEnable();
    }

    protected override void OnDisable() {
        // The scheme chosen when enabled counts: Options may store another one meanwhile.
        if (!_listening) { return; }

        base.OnDisable();
    }

    /// <summary>
    /// Disabling the component when another scheme is chosen stops LateUpdate and FixedUpdate from
    /// running. The ship is set up before the cursor because the cursor is parented to the ship's
    /// transform.
    /// </summary>
    protected override void Start() {
        if (PlayerPrefs.GetInt("selectedControlSchemeIndex") == 1) {
            base.Start();
            SetupPlayerShip();
            SetupMouseCursors();
            Screen.showCursor = false;
            MouseControls = true;
        } else {
            enabled = false;
            return;
        }
    }

    /// <summary>
    /// Clearing _aimCursor forces a new cursor, parented to the new level's ship.
    /// </summary>
    protected override void LevelChangedEventHandler() {
        if (_listening) {
            base.LevelChangedEventHandler();
            SetupPlayerShip();
            _aimCursor = null;
            SetupMouseCursors();
        }
    }

    #endregion

    #region Level Object Setup

    protected void SetupPlayerShip() {
        // The ship is looked up again on each call, so after a respawn or level change the new
        // ship's rigidbody and transform are used.
        GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GameObjectReference().rigidbody.angularDrag = PlayerShipAngularDrag;
        _playerShipTransform = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GameObjectReference().transform;
    }

    protected void SetupMouseCursors() {
        // A new cursor is made only when none exists, for example after the old one has been
        // destroyed.
        if (ShipAimCursor && !_aimCursor) {
            _aimCursor = (Transform)Instantiate(ShipAimCursor);
            _aimCursor.transform.parent = _playerShipTransform;
        }
    }

    protected void UpdateMouseCursors() {
        // Uses the _mousePosition last computed in FixedUpdate.
        _aimCursor.position = _mousePosition;
    }

    protected override void RespawnDelayElapsedEventHandler() {
        base.RespawnDelayElapsedEventHandler();
        SetupPlayerShip();
        SetupMouseCursors();
    }

    #endregion

    #region Update and Fixed Update

    private void LateUpdate() {
        // Thrust is cleared each frame and set again from held keys: 1 for Vertical up, 2 for
        // down, 3 for Horizontal left, 4 for right. FixedUpdate reads whatever the latest
        // LateUpdate left.
        _fireMainEngine = false;
        _thrustDirection = 0;
        if (_shipDestroyed) { return; }

        UpdateMouseCursors();
        // While paused the cursor still moves, but no input is read.
        if (Time.timeScale == 0) { return; }
	
        // The double-tap window closes doubleTapTime after the last frame a side key was held, 0.2
        // s by default.
        if(Time.time > lastTapTime + doubleTapTime)
			doubleTabReady = false;
		// The side boost's lockout clears only after all direction keys have been released for
		// engineResetTime, e.g. 0.5 s after release.
		if(Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0){
	        // The release time is stamped once per lockout, on the first frame with no keys held.
	        if(sideBoostLocked && sideBoostResetTimer == 0)
				sideBoostResetTimer = Time.time;
			if(Time.time > sideBoostResetTimer + engineResetTime)
			{
		        sideBoostLocked = false;
				sideBoostResetTimer = 0;
			}
        }
		else
			sideBoostResetTimer = 0;
		

        

        // During a lockout, no thrust, double-tap or item input is taken.
        if (!_shipOverheated && !sideBoostLocked) {

            if (Input.GetAxisRaw("Vertical") > 0) {
                _thrustDirection = 1;
            }

            if (Input.GetAxisRaw("Vertical") < 0) {
                _thrustDirection = 2;
            }

            if (Input.GetAxisRaw("Horizontal") < 0) {
				if(_thrustDirection != 3){
					_thrustDirection = 3;
					// This runs on every frame the side key is held, so the window counts from the
					// last held frame.
					lastTapTime = Time.time;
					if(doubleTabReady)
					{
						// Second tap within the window: one boost of 400 on that side, then the
						// controls stay locked until the keys are released long enough.
						GameLogicCoreInterface.PlayerInput.FireEngine(400, _thrustDirection, false);
						// Clearing the direction keeps FixedUpdate from adding normal thrust on
						// top of the boost.
						_thrustDirection = 0;
						sideBoostLocked = true;
						doubleTabReady = false;
					}
				}else{
					doubleTabReady = true;
					_thrustDirection = 0;
				}
            }

            if (Input.GetAxisRaw("Horizontal") > 0) {
				if(_thrustDirection != 4){
					_thrustDirection = 4;
					lastTapTime = Time.time;
					if(doubleTabReady)
					{
						// Mirrors the left-side boost, using direction 4.
						GameLogicCoreInterface.PlayerInput.FireEngine(400, _thrustDirection, false);
						_thrustDirection = 0;
						sideBoostLocked = true;
						doubleTabReady = false;
					}
				}else{
					doubleTabReady = true;
					_thrustDirection = 0;
				}
            }
			
			if(Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0){
				// Re-arms the double tap while no keys are held. A side press keeps it armed only
				// within the window: released at 1.00 s and pressed at 1.15 s boosts, but pressed
				// at 1.30 s does not.
				doubleTabReady = true;
				_thrustDirection = 0;
			}

            if (Input.GetButtonDown("UseItem1")) {
                GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.right);
            }

            if (Input.GetButtonDown("UseItem2")) {
                GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.front);
            }

            if (Input.GetButtonDown("UseItem3")) {
                GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.left);
            }

            // Mouse buttons are ignored while the pointer is over a GUI button.
            if (!GUITopLeft.MouseOverGuiButton) {
                if (Input.GetButtonDown("Fire1")) {
                    GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.front);
                }

                if (Input.GetButtonDown("Fire2")) {
                    if (_inputToggleFlag) {
                        _inputToggleFlag = false;
                        GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.right);
                    } else {
                        _inputToggleFlag = true;
                        GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.left);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rotation flags are worked out here on every physics step; thrust values come from
    /// LateUpdate.
    /// </summary>
    private void FixedUpdate() {
        _rotateLeft = false;
        _rotateRight = false;

        if (_shipDestroyed) { return; }
        if (Time.timeScale == 0) { return; }

        // Uses the GUI camera's height as the depth; when that camera looks straight down, this
        // puts the point on the plane y = 0.
        _mousePosition = _currentCameraSetup.GuiCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _currentCameraSetup.GuiCamera.transform.position.y));

        _directionToMouse = _mousePosition - _playerShipTransform.position;

        if (!_shipOverheated && !sideBoostLocked) {
            float angleToFace = _playerShipTransform.forward.GetAngleToFaceTarget(_directionToMouse, Vector3.up);
            // Angles within MouseDeadZone either way set neither flag, so the rotation is slowed
            // instead.
            if (Mathf.Abs(angleToFace) > MouseDeadZone) {
                if (angleToFace > 0) {
                    _rotateRight = true;
                } else if (angleToFace < 0) {
                    _rotateLeft = true;
                }
            }

            if (_fireMainEngine) {
                GameLogicCoreInterface.PlayerInput.FireMainEngine();
            }

            if (_thrustDirection > 0) {
                // Held keys give a thrust of 1 per physics step, while a boost gives 400 once.
                GameLogicCoreInterface.PlayerInput.FireEngine(1, _thrustDirection, false);
            }

            if (_rotateRight) {
                // The turn scales with the signed angle; for example, 90 with a multiplier of 10
                // gives 2.5. RotateLeft receives a negative value.
                GameLogicCoreInterface.PlayerInput.RotateRight(angleToFace / 360 * PlayerShipThrustMultiplier);
            } else if (_rotateLeft) {
                GameLogicCoreInterface.PlayerInput.RotateLeft(angleToFace / 360 * PlayerShipThrustMultiplier);
            } else {
                GameLogicCoreInterface.PlayerInput.SlowDownRotation(PlayerShipThrustMultiplier);
            }
        }
    }

    #endregion
}
