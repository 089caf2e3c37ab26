using ObjectPool;
using UnityEngine;

/// <summary>
/// Keyboard scheme, active only when the stored control scheme index is 0; the mouse scheme uses
/// index 1.
/// </summary>
public class ShipControlsKeyboard : ShipControlsBase {
    protected override void Start() {
        // Disables itself rather than being removed, so both schemes can sit on the same object
        // and only the chosen one runs.
        if (PlayerPrefs.GetInt("selectedControlSchemeIndex") != 0) {
            enabled = false;
            return;
        }

        base.Start();
    }

    protected override void OnEnable() {
        // Skips base subscription when this scheme is not selected, so an inactive scheme never
        // reacts to events.
        if (PlayerPrefs.GetInt("selectedControlSchemeIndex") != 0) {
            return;
        }

        base.OnEnable();
    }

    protected override void OnDisable() {
        // The scheme chosen when enabled counts: Options may store another one meanwhile.
        if (!_listening) {
            return;
        }

        base.OnDisable();
    }

    private void LateUpdate() {
        // Flags are cleared every frame so a released key stops turning or thrusting on the next
        // frame.
        _rotateLeft = false;
        _rotateRight = false;
        _fireMainEngine = false;

        if (_shipDestroyed) { return; }
        if (Time.timeScale == 0) { return; }

        if (!_shipOverheated) {
            if (Input.GetAxis("Vertical") > 0) {
                Debug.Log("Fire Vertical Main Engine");
                _fireMainEngine = true;
            }

            if (Input.GetAxis("Horizontal") > 0) {
                _rotateRight = true;
            } else if (Input.GetAxis("Horizontal") < 0) {
                _rotateLeft = true;
            }

            // Button names and slots do not line up one to one: as in the shop, UseItem1 maps to the
            // right slot, UseItem2 to the front and UseItem3 to the left.
            if (Input.GetButtonDown("UseItem1")) {
                GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.right);
            }

            if (Input.GetButtonDown("UseItem2")) {
                GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.front);
            }

            if (Input.GetButtonDown("UseItem3")) {
                GameLogicCoreInterface.PlayerInput.UseItem(ShipItemSlot.left);
            }
        }
    }
}
