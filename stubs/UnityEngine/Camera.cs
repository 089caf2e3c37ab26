// Stand-in for Unity's Camera (UnityEngine): nothing is drawn; it is a pinhole projection from its
// transform over the whole screen (Screen.width x Screen.height), with screen points in pixels
// (bottom-left origin) and z = distance along the camera's forward axis.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;     // vertical, in degrees

        // Focal length in pixels: half the screen height over tan(half the vertical field of view).
        private float Focal
        {
            get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Vector3.Dot(d, r * Vector3.right);
            float y = Vector3.Dot(d, r * Vector3.up);
            float z = Vector3.Dot(d, r * Vector3.forward);
            float f = Focal;
            return new Vector3(Screen.width * 0.5f + x * f / z, Screen.height * 0.5f + y * f / z, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            float f = Focal, z = position.z;
            float x = (position.x - Screen.width * 0.5f) * z / f;
            float y = (position.y - Screen.height * 0.5f) * z / f;
            return transform.position + r * Vector3.right * x + r * Vector3.up * y + r * Vector3.forward * z;
        }
    }
}
