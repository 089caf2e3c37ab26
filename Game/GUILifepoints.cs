/*
 * Draws the player ship's current lifepoints as an on-screen text label on each OnGUI pass.
 */
using UnityEngine;

public class GUILifepoints : MonoBehaviour
{
    private void OnGUI()
    {
        // Position scales with the screen, e.g. 1920x1080 gives (192, 135), while the 300x100 size
        // stays fixed.
        GUI.Label(new Rect(Screen.width/10, Screen.height/8, 300, 100),
                  "HullIntegrityPoints: " +
                  GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().CurrentLifepoints);
    }
}
