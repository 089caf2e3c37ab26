using UnityEngine;

namespace ObjectPool.Tools
{
    public static class Vector3Random
    {
        /// <summary>
        /// Each axis is random within plus or minus the given amount, e.g. (2, 0, 1) gives x in
        /// [-2, 2], y 0 and z in [-1, 1].
        /// </summary>
        public static Vector3 GetRandomizedVector3(Vector3 amount)
        {
            return new Vector3(Random.Range(-amount.x, amount.x),
                               Random.Range(-amount.y, amount.y),
                               Random.Range(-amount.z, amount.z));
        }
    }
}
