/*
 * Reacts only to ship destruction: it enables every MonoBehaviour on this object and plays
 * audioEffect if one is set. Spawn and lives-depleted messages are ignored.
 */
using UnityEngine;

public class ShipRespawnCameraEffect : ShipRespawnBasedEffect {
    public AudioSource audioEffect;

    private void Start() {}

    private void Update() {}

    protected override void ShipSpawnedEventHandler(ShipSpawnedEventArgs e) {
        //not used here
    }

    protected override void ShipDestroyedEventHandler(ObjectPool.LifePointsDepletedEventArgs e) {
        //reenable scripts
        foreach(MonoBehaviour script in GetComponents<MonoBehaviour>()) {
            // Any script on this object that was disabled is turned back on each time the ship is
            // destroyed.
            script.enabled = true;
        }

        if(audioEffect) {
            audioEffect.Play();
        }
    }

    protected override void LifesDepletedEventHandler() {
        //not used here
    }
}
