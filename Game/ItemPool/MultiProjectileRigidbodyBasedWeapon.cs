using System.Collections;
using ObjectPool.Tools;
using UnityEngine;

namespace ItemPool
{
    /// <summary>
    /// A weapon that fires a burst of NumberOfProjectiles, SpawnDelay seconds apart, each turned by
    /// a random angle of up to WeaponSpread degrees per axis.
    /// </summary>
    public abstract class MultiProjectileRigidbodyBasedWeapon : RigidbodyBasedWeapon
    {
        public int NumberOfProjectiles = 1;
        public float SpawnDelay = 0;
        public Vector3 WeaponSpread;

        private bool _firing;

        public override bool Ready
        {
            get { return !_firing; }
        }

        public override void UseItem()
        {
            StartCoroutine(FireBurst());
        }

        private IEnumerator FireBurst()
        {
            _firing = true;
            for (int i = 0; i < NumberOfProjectiles; i++)
            {
                if (i > 0 && SpawnDelay > 0)
                    yield return new WaitForSeconds(SpawnDelay);
                Quaternion spread = Quaternion.Euler(Vector3Random.GetRandomizedVector3(WeaponSpread));
                SpawnObject(ProjectileReference, transform.position, transform.rotation * spread);
            }
            _firing = false;
        }
    }
}
