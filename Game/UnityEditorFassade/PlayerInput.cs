/*
 * Player-facing front for buying, selling and upgrading, backed by the shop's item transactions
 * and money interfaces and by the level objects. Item and upgrade methods act on the ship held in
 * ActivePlayerShip, which LevelControls sets after each level load or ship spawn. Calling them
 * before that leaves no ship to act on. Money reads straight through to the shop's current
 * balance.
 */
using System.Collections.Generic;
using UnityEngine;
using ObjectPool;
using ItemPool;
using ShopSystem;
using Level;


namespace UnityEditorFassade
{
    public partial class PlayerInput : IPlayerInput
    {
        #region Members
        private readonly ILevelOperations _levelOperations;
        private readonly ILevelObjects _levelObjects;
        private readonly IItemTransactions _itemTransactions;
        private readonly IMoney _money;

        private IPlayerShip _activePlayerShip;
        #endregion Members

        #region Constructor
        /// <summary>
        /// Write-only from outside this class: LevelControls sets the ship here, while readers use
        /// GetPlayerShipReference.
        /// </summary>
        internal IPlayerShip ActivePlayerShip
        {
            private get { return _activePlayerShip; }
            set { _activePlayerShip = value; }
        }

        public PlayerInput(ILevelOperations levelOperations, ILevelObjects levelObjects, IItemTransactions itemTransactions, IMoney money)
        {
            _levelOperations = levelOperations;
            _levelObjects = levelObjects;
            _itemTransactions = itemTransactions;
            _money = money;
        }
        #endregion Constructor

        #region IPlayerInput Member

        public int Money
        {
            get { return _money.CurrentMoney; }
        }

        /// <summary>
        /// Asks the level objects on every call instead of returning the stored ship, so the result
        /// reflects the current ship even before LevelControls has pushed it.
        /// </summary>
        public IPlayerShip GetPlayerShipReference()
        {
            return _levelObjects.GetActivePlayerShip();
        }

        #region IPlayerShipControls Member

        /// <summary>
        /// The old item is removed and sold before the new one is bought. If BuyItem throws, the
        /// old item is bought back into its slot before the exception goes on, so the ship and the
        /// money are as they were.
        /// </summary>
        public void BuyItem(IItem item, ShipItemSlot slot)
        {
            // The order matters: the slot is emptied and its item sold before the purchase, so a
            // failed purchase has to undo both steps, as the catch block does.
            IItem oldItem = _activePlayerShip.RemoveItem(slot);
            SellItem(oldItem);
            try
            {
                _itemTransactions.BuyItem(item);
            }
            catch (NotEnoughMoneyToBuyItemException)
            {
                // Rebuys the old item and puts it back into the same slot, then rethrows the
                // original exception so the caller still sees the failure.
                _itemTransactions.BuyItem(oldItem);
                _activePlayerShip.AddItem(oldItem, slot);
                throw;
            }
            _activePlayerShip.AddItem(item, slot);
        }

        public void SellItem(IItem item)
        {
            _itemTransactions.SellItem(item);
        }

        public List<IItem> GetAllItems()
        {
            return _itemTransactions.GetAllItems();
        }

        public void UpgradeArmor()
        {
            try
            {
                // Money is removed before the upgrade, so when RemoveMoney throws
                // OutOfMoneyException the ship is left unchanged.
                _money.RemoveMoney(_activePlayerShip.ArmorUpgradeCost);
                _activePlayerShip.UpgradeArmor();
            }
            catch (OutOfMoneyException)
            {
                // The shortfall is only logged; the caller gets no exception or return value
                // saying the upgrade failed. The two other upgrade methods follow the same
                // pattern.
                Debug.Log("You cannot afford to buy this upgrade.");
            }
        }

        public void UpgradeHeatsink()
        {
            try
            {
                _money.RemoveMoney(_activePlayerShip.HeatSinkUpgradeCost);
                _activePlayerShip.UpgradeHeatSink();
            }
            catch (OutOfMoneyException)
            {
                Debug.Log("You cannot afford to buy this upgrade.");
            }
        }

        public void UpgradeMainEngine()
        {
            try
            {
                _money.RemoveMoney(_activePlayerShip.MainEngineUpgradeCost);
                _activePlayerShip.UpgradeMainEngine();

            }
            catch (OutOfMoneyException)
            {
                Debug.Log("You cannot afford to buy this upgrade.");
            }
        }
        #endregion IPlayerShipControls Member

        #endregion IPlayerInput Member
    }
}
