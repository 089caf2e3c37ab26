/*
 * Passes every ship command of the player input straight to _activePlayerShip, so each call needs
 * that field set beforehand and acts on whichever ship it holds at that moment. The overloads with
 * percentageOfMaxEngineOutput hand the share through unchanged and leave any range check to the
 * ship; the ones without it let the ship pick the strength. ResetItemsAndMoney clears the economy
 * in a fixed order: the ship's installed items, then the owned items and money kept by
 * _itemTransactions and _money, then the upgrades.
 */
using ObjectPool;

namespace UnityEditorFassade
{
    /// <summary>
    /// The ship controls of IPlayerInput. Like the upgrades, they act on the ship last pushed in by
    /// LevelControls.
    /// </summary>
    public partial class PlayerInput
    {
        public void UseItem(ShipItemSlot slot)
        {
            _activePlayerShip.UseItem(slot);
        }

        public void RotateLeft()
        {
            _activePlayerShip.RotateLeft();
        }

        public void RotateRight()
        {
            _activePlayerShip.RotateRight();
        }

        public void SlowDownRotation()
        {
            _activePlayerShip.SlowDownRotation();
        }

        public void RotateLeft(float percentageOfMaxEngineOutput)
        {
            _activePlayerShip.RotateLeft(percentageOfMaxEngineOutput);
        }

        public void RotateRight(float percentageOfMaxEngineOutput)
        {
            _activePlayerShip.RotateRight(percentageOfMaxEngineOutput);
        }

        public void SlowDownRotation(float percentageOfMaxEngineOutput)
        {
            _activePlayerShip.SlowDownRotation(percentageOfMaxEngineOutput);
        }

        public void FireMainEngine()
        {
            _activePlayerShip.FireMainEngine();
        }

        public void FireMainEngine(float percentageOfMaxEngineOutput)
        {
            _activePlayerShip.FireMainEngine(percentageOfMaxEngineOutput);
        }

        public void FireEngine(float percentageOfMaxEngineOutput, int direction, bool cardinal)
        {
            // direction and cardinal reach the ship unchanged; this class reads neither of them.
            _activePlayerShip.FireEngine(percentageOfMaxEngineOutput, direction, cardinal);
        }

        /// <summary>
        /// A new game starts with empty slots, no owned items, no money and no upgrades.
        /// </summary>
        public void ResetItemsAndMoney()
        {
            foreach (ShipItemSlot slot in _activePlayerShip.GetAvailableItemSlots())
            {
                _activePlayerShip.RemoveItem(slot);
            }
            // Owned items go only after every slot is empty, so no installed item is left on the
            // ship once the owned list is cleared.
            _itemTransactions.RemoveAllOwnedItems();
            _money.RemoveAllMoney();
            _activePlayerShip.ResetUpgrades();
        }
    }
}
