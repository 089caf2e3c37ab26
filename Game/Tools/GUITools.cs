using UnityEngine;

namespace Tools
{
    /// <summary>
    /// The menus place their GUI areas on colliders of the scene, as seen by a GUI camera.
    /// </summary>
    public static class GUITools
    {
        /// <summary>
        /// The screen rectangle covered by the collider's bounds as seen by the camera, as a GUI
        /// rect (origin top left).
        /// </summary>
        public static Rect GetRectFromCollider(Camera camera, Collider collider)
        {
            Bounds bounds = collider.bounds;
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 point = new Vector3((corner & 1) == 0 ? bounds.min.x : bounds.max.x,
                                            (corner & 2) == 0 ? bounds.min.y : bounds.max.y,
                                            (corner & 4) == 0 ? bounds.min.z : bounds.max.z);
                Vector3 screenPoint = camera.WorldToScreenPoint(point);
                xMin = Mathf.Min(xMin, screenPoint.x);
                xMax = Mathf.Max(xMax, screenPoint.x);
                yMin = Mathf.Min(yMin, screenPoint.y);
                yMax = Mathf.Max(yMax, screenPoint.y);
            }
            // Screen points start bottom left, GUI rects top left.
            return new Rect(xMin, Screen.height - yMax, xMax - xMin, yMax - yMin);
        }
    }
}
