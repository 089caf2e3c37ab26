/*
 * On start, uses iTween to grow the object's scale by size over time seconds at a constant rate.
 * When the tween ends, iTween calls DestroyShockwaveEffect, which removes the object only if this
 * component is still enabled.
 */
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class ExplosionShockwaveEffect : MonoBehaviour {
    #region Unity Event Handling

    public float time = 0.30f;
    public Vector3 size = new Vector3(2, 2, 2);
    private Hashtable ht_shockwaveEffect;

    private void Start() {
        ht_shockwaveEffect = new Hashtable();
        ht_shockwaveEffect.Add("amount", size);
        ht_shockwaveEffect.Add("time", time);
        // The completion callback is found by its name string, so renaming DestroyShockwaveEffect
        // stops the cleanup.
        ht_shockwaveEffect.Add("oncomplete", "DestroyShockwaveEffect");
        ht_shockwaveEffect.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleAdd(gameObject, ht_shockwaveEffect);
    }

    private void DestroyShockwaveEffect() {
        if(enabled)
            Destroy(gameObject);
    }

    #endregion
}
