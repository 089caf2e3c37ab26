/*
 * On start, finds every collider within Radius of this object's position and gives each one that
 * carries a LevelObject the same Hashtable, holding Damage under "amount" and DamageSource under
 * "source". Damage is dealt once, in Start only; moving the object later deals no more.
 */
using UnityEngine;
using ObjectPool;
using Hashtable = System.Collections.Hashtable;

public class ExplosionDamage : MonoBehaviour {
    public float Radius = 1.0f;
    public int Damage = 1;
    public string DamageSource = string.Empty;

    #region Unity Event Handling

    private void Start() {
        Vector3 explosionPosition = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, Radius);

        Hashtable ht_damage = new Hashtable {
                                            {"amount", Damage},
                                            {"source", DamageSource}
                                        };

        foreach(Collider hit in colliders) {
            // A collider whose object was already destroyed tests false here and is skipped.
            if(!hit) {
                continue;
            }

            LevelObject hitObject = hit.GetComponent<LevelObject>();
            if(hitObject) {
                hitObject.ApplyDamage(ht_damage);
            }
        }
    }

    #endregion
}
