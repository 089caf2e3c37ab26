using UnityEngine;

namespace VoidTools
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// The angle in degrees to turn this direction around up until it faces the target
        /// direction: positive when the target is to the right, negative when it is to the left.
        /// </summary>
        public static float GetAngleToFaceTarget(this Vector3 direction, Vector3 target, Vector3 up)
        {
            float angle = Vector3.Angle(direction, target);
            if (Vector3.Dot(Vector3.Cross(direction, target), up) < 0)
            {
                return -angle;
            }
            return angle;
        }
    }
}
