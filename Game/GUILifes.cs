/*
 * Builds and updates a row of life icons in front of the GUI camera, driven by Messenger events.
 * Initialisation destroys any earlier icons and spawns one icon per life, placed leftwards from a
 * screen-derived anchor and parented to the camera. Updates fade icons out from the end of the row
 * down to the remaining count, and fade the rest in.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUILifes : MonoBehaviour
{
    public float DistanceBetweenLifeIcons = 1;
    public Vector3 positionModifier = Vector3.one;

    public Transform LifeIconPrefab;

    private Vector3 _lifepointsDisplayPosition;
    private List<FadeObject> _lifeIcons;

    private void OnEnable()
    {
        Messenger<int, Camera>.AddListener("GUIInitializeLifes", InitalizeLifesDisplay);
        Messenger<int>.AddListener("GUIUpdateLifes", UpdateLifesDisplay);
    }

    private void OnDisable()
    {
        Messenger<int, Camera>.RemoveListener("GUIInitializeLifes", InitalizeLifesDisplay);
        Messenger<int>.RemoveListener("GUIUpdateLifes", UpdateLifesDisplay);
    }

    private void InitalizeLifesDisplay(int numberOfLifes, Camera guiCamera)
    {
        // Quarter of the screen in pixels, by integer division.
        var cameraHeight = Screen.height /4;
        var cameraWidth = Screen.width / 4;

        if (_lifeIcons == null)
        {
            _lifeIcons = new List<FadeObject>();
        }
        else
        {
            foreach (var lifeIcon in _lifeIcons)
            {
                Destroy(lifeIcon.gameObject);
            }
            _lifeIcons.Clear();
        }

        // The modifier's x scales the screen width and its z scales the screen height. Its y
        // scales the depth, taken from the camera's y position.
        _lifepointsDisplayPosition = guiCamera.ScreenToWorldPoint(
                                                                  new Vector3(cameraWidth * positionModifier.x, cameraHeight*positionModifier.z, guiCamera.transform.position.y * positionModifier.y));

        for (var i = 0; i < numberOfLifes; i++)
        {
            var newObject = Instantiate(LifeIconPrefab,
                                      _lifepointsDisplayPosition + Vector3.left * i * DistanceBetweenLifeIcons,
                                      LifeIconPrefab.rotation) as Transform;
            _lifeIcons.Add(newObject.GetComponent<FadeObject>());
            newObject.parent = guiCamera.transform;
        }
    }

    /// <summary>
    /// Needs GUIInitializeLifes to have run first, because that is where _lifeIcons is created.
    /// </summary>
    private void UpdateLifesDisplay(int remainingLifes)
    {
        var i = _lifeIcons.Count-1;
        // With 5 icons and 3 lives remaining, i starts at 4. This loop fades out icons 4 and 3,
        // and the loop below fades in icons 2, 1 and 0. A count of zero or less fades out every
        // icon.
        for (; i > remainingLifes-1 ; i--)
        {
            _lifeIcons[i].FadeOut();
        }

        for (; i >= 0; i--)
        {
            _lifeIcons[i].FadeIn();
        }

        Debug.Log("Lives: " + _lifeIcons.Count);
    }
}
