/*
 * Base for effects that follow the player ship's life cycle. While enabled, it listens on
 * Messenger for level changes, ship spawns, ship destruction and depleted lives, and it removes
 * those listeners when disabled. Subclasses must handle spawn, destruction and depleted lives; the
 * level-change hook is optional and empty by default.
 */
using UnityEngine;

public abstract class ShipRespawnBasedEffect : MonoBehaviour {

    #region Event Handling

    private void OnEnable() {
        Messenger.AddListener("LevelChanged", LevelChangedEventHandler);
        Messenger<ShipSpawnedEventArgs>.AddListener("PlayerShipSpawned", ShipSpawnedEventHandler);
        Messenger.AddListener("PlayerLifesDepleted", LifesDepletedEventHandler);
        Messenger<ObjectPool.LifePointsDepletedEventArgs>.AddListener("PlayerShipDestroyed", ShipDestroyedEventHandler);
    }

    /// <summary>
    /// Removing exactly the handlers that OnEnable added means a disabled or destroyed effect gets
    /// no more broadcasts.
    /// </summary>
    private void OnDisable() {
        Messenger.RemoveListener("LevelChanged", LevelChangedEventHandler);
        Messenger<ShipSpawnedEventArgs>.RemoveListener("PlayerShipSpawned", ShipSpawnedEventHandler);
        Messenger.RemoveListener("PlayerLifesDepleted", LifesDepletedEventHandler);
        Messenger<ObjectPool.LifePointsDepletedEventArgs>.RemoveListener("PlayerShipDestroyed", ShipDestroyedEventHandler);
    }

    protected abstract void ShipSpawnedEventHandler(ShipSpawnedEventArgs e);

    protected abstract void ShipDestroyedEventHandler(ObjectPool.LifePointsDepletedEventArgs e);

    protected abstract void LifesDepletedEventHandler();

    protected virtual void LevelChangedEventHandler() {}

    #endregion
}
