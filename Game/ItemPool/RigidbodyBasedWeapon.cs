using UnityEngine;

namespace ItemPool
{
    /// <summary>
    /// A weapon that fires one projectile prefab (a level object with a rigidbody) from the item's
    /// position, in the item's direction.
    /// </summary>
    public abstract class RigidbodyBasedWeapon : Item
    {
        public Transform ProjectileReference;

        public override void UseItem()
        {
            SpawnObject(ProjectileReference, transform.position, transform.rotation);
        }
    }
}
