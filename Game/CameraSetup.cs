/*
 * Places eight cameras around the origin at the level's bounds, one per side and corner, and
 * publishes the GUI camera through a static property at start.
 */
using UnityEngine;

/// <summary>
/// Contains all 8 level cameras
/// </summary>
public class CameraSetup : MonoBehaviour
{

    public Camera CameraUp;
    public Camera CameraDown;
    public Camera CameraLeft;
    public Camera CameraRight;
    public Camera CameraUpLeft;
    public Camera CameraUpRight;
    public Camera CameraDownLeft;
    public Camera CameraDownRight;
    public Camera GuiCamera;

    /// <summary>
    /// The public property to access the gui camera from outside. PlayerInput uses it for touch controls.
    /// </summary>
    public static Camera GUICamera { get; private set; }

    private void Start()
    {
        // The static property holds the GUI camera of whichever instance ran Start last.
        GUICamera = GuiCamera;
        Vector3 bounds = GameLogicCoreInterface.LevelControls.LevelBounds;
        // Up and down use the z extent, left and right the x extent; for bounds (100, 0, 80),
        // CameraUpRight goes to (100, 0, 80) and CameraDownLeft to (-100, 0, -80).
        CameraUp.transform.localPosition = new Vector3(0, 0, bounds.z);
        CameraDown.transform.localPosition = new Vector3(0, 0, -bounds.z);
        CameraRight.transform.localPosition = new Vector3(bounds.x, 0, 0);
        CameraLeft.transform.localPosition = new Vector3(-bounds.x, 0, 0);
        CameraUpRight.transform.localPosition = new Vector3(bounds.x, 0, bounds.z);
        CameraUpLeft.transform.localPosition = new Vector3(-bounds.x, 0, bounds.z);
        CameraDownRight.transform.localPosition = new Vector3(bounds.x, 0, -bounds.z);
        CameraDownLeft.transform.localPosition = new Vector3(-bounds.x, 0, -bounds.z);
    }


}
