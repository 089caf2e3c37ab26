/*
 * Public contracts for the shop: IItemTransactions covers the catalogue, owned items, buying and
 * selling, while IMoney covers the balance and its changes.
 */
using ItemPool;
using System.Collections.Generic;

namespace ShopSystem
{
    public interface IItemTransactions
    {
        List<IItem> GetAllItems();
        List<IItem> GetOwnedItems();

        void RemoveAllOwnedItems();
        void BuyItem(IItem item);
        void SellItem(IItem item);
    }

    public interface IMoney
    {
        int CurrentMoney { get; }

        void AddMoney(int amount);
        void RemoveMoney(int amount);
        void RemoveAllMoney();
    }

    /// <summary>
    /// Selling goes through IItemTransactions.SellItem.
    /// </summary>
    public interface ISellItems
    {
    }
}
