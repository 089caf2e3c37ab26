using System.Collections.Generic;
using ObjectPool;
using ItemPool;

namespace UnityEditorFassade
{
    /// <summary>
    /// The upgrade and buy methods act on the ship set by the most recent level load or ship spawn.
    /// </summary>
    public interface IPlayerInput
    {
        // Including Bounty and Combo bonus. So this attribute encompasses the three elements represented in Score GUI.
        int Money { get; }

        IPlayerShip GetPlayerShipReference();

        // Active item control
        void UseItem(ObjectPool.ShipItemSlot slot); // Is called, when the user uses an active item.

        // Movement control methods
        void RotateLeft();
        void RotateRight();
        void SlowDownRotation();

        void RotateLeft(float percentageOfMaxEngineOutput);
        void RotateRight(float percentageOfMaxEngineOutput);
        void SlowDownRotation(float percentageOfMaxEngineOutput);


        void FireMainEngine();
        void FireMainEngine(float percentageOfMaxEngineOutput);
        void FireEngine(float percentageOfMaxEngineOutput, int direction, bool cardinal);

        // Item transactions
        void BuyItem(IItem item, ShipItemSlot itemSlot);
        void SellItem(IItem item);

        List<IItem> GetAllItems();

        // Player ship unit upgrades
        void UpgradeArmor();
        void UpgradeHeatsink();
        void UpgradeMainEngine();

        void ResetItemsAndMoney();
    }
}
