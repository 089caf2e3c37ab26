/*
 * Places effects around the ship's life cycle. On a level change, it can replace the wormhole at
 * half of LevelBounds. On destruction, it places a respawn delay effect there unless lives have
 * run out. On spawn, it places the spawn effect at the ship and removes the delay effect.
 * _lifesDepleted is never cleared once set, so no delay effect appears after that.
 */
using UnityEngine;
using System.Collections;

public class ShipRespawnEffect : ShipRespawnBasedEffect {
    #region Global Variables
    public bool SetupWormhole;
    public Transform ShipSpawnEffect;
    public Transform ShipRespawnDelayEffect;
    public Transform LifesDepletedEffect;
    public Transform WormholeEffect;

    protected bool _lifesDepleted = false;
    protected bool _scorePosted = false;

    protected Transform _shipRespawnDelayEffectObjectReference;
    protected Transform _wormholeObjectReference;
    #endregion

    #region Event Handling

    protected override void LevelChangedEventHandler() {
        if(SetupWormhole) {
            // The old wormhole is destroyed first, so only one exists after each level change.
            if(_wormholeObjectReference) {
                Destroy(_wormholeObjectReference.gameObject);
            }

            if(WormholeEffect) {
                _wormholeObjectReference = Instantiate(WormholeEffect, GameLogicCoreInterface.LevelControls.LevelBounds/2f, default(Quaternion)) as Transform;
            }
        }
    }

    protected override void ShipSpawnedEventHandler(ShipSpawnedEventArgs e) {
        if(ShipSpawnEffect) {
            Instantiate(ShipSpawnEffect, e.ShipPosition, default(Quaternion));
        }

        // The delay effect is removed once the ship is back.
        if(_shipRespawnDelayEffectObjectReference) {
            Destroy(_shipRespawnDelayEffectObjectReference.gameObject);
        }
    }

    protected override void ShipDestroyedEventHandler(ObjectPool.LifePointsDepletedEventArgs e) {
        //spawn ShipRespawnDelayEffect
        if(ShipRespawnDelayEffect && !_lifesDepleted) {
            // Keeping this reference lets the next spawn remove the effect.
            _shipRespawnDelayEffectObjectReference = Instantiate(ShipRespawnDelayEffect, GameLogicCoreInterface.LevelControls.LevelBounds/2f, default(Quaternion)) as Transform;
        }
    }

    protected override void LifesDepletedEventHandler() {
        if(!_lifesDepleted) {
            _lifesDepleted = true;
        }
    }

    private IEnumerator LoadFirstLevelDelayed() {
        yield return null;
        Messenger.Broadcast("LoadFirstLevel");
    }

    #endregion

    private void Update() {}
}
