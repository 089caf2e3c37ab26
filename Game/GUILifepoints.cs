using UnityEngine;

public class GUILifepoints : MonoBehaviour
{
    private void OnGUI()
    {
        // The cast to ILevelObject is needed to reach CurrentLifepoints on the ship reference.
        GUI.Label(new Rect(Screen.width/10, Screen.height/8, 300, 100),
                  "HullIntegrityPoints: " +
                  ((ObjectPool.ILevelObject)GameLogicCoreInterface.PlayerInput.GetPlayerShipReference()).CurrentLifepoints);
    }
}
