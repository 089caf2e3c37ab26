/*
 * Keeps the player's owned items and moves money with each purchase or sale. The catalogue is read
 * fresh from the weapon and utility pools on every call. Affordability is judged against the
 * shared balance. Buying takes money before adding the item, and selling adds money before
 * removing it.
 */
using ItemPool;
using System;
using System.Collections.Generic;

namespace ShopSystem
{
    public class NotEnoughMoneyToBuyItemException : Exception
    {
        public NotEnoughMoneyToBuyItemException() : base() { }
    }

    internal class ItemTransactions : IItemTransactions
    {
        private List<IItem> _ownedItems;
        public IWeapons Weapons { get; private set; }
        public IUtilityItems UtilityItems { get; private set; }
        public IMoney Money { get; private set; }

        internal ItemTransactions(IWeapons weapons, IUtilityItems utilityItems, IMoney money)
        {
            Weapons = weapons;
            UtilityItems = utilityItems;
            Money = money;
            _ownedItems = new List<IItem>();
        }

        public List<IItem> GetAllItems()
        {
            List<IItem> returnItems = new List<IItem>();
            returnItems.AddRange(Weapons.GetAllWeapons());
            returnItems.AddRange(UtilityItems.GetAllUtilityItems());
            return returnItems;
        }

        public List<IItem> GetAllAffordableItems()
        {
            List<IItem> returnList = GetAllItems();
            // The bound is inclusive: with 100 money, an item priced 100 is listed.
            return returnList.FindAll(i => i.Price <= Money.CurrentMoney);
        }

        public List<IItem> GetOwnedItems()
        {
            // Returns a copy, so callers can't change the owned list through it.
            return new List<IItem>(_ownedItems);
        }

        public void RemoveAllOwnedItems()
        {
            _ownedItems.Clear();
        }

        public void BuyItem(IItem item)
        {
            if(item.Price > Money.CurrentMoney)
            {
                throw new NotEnoughMoneyToBuyItemException();
            }

            // RemoveMoney checks the balance again under its lock; if the balance dropped since
            // the check above, it throws OutOfMoneyException and the item isn't added.
            Money.RemoveMoney(item.Price);
            _ownedItems.Add(item);
        }

        public void SellItem(IItem item)
        {
            Money.AddMoney(item.Price);
            RemoveItem(item);
        }

        internal void RemoveItem(IItem item)
        {
            // List.Remove drops only the first matching entry, so an item bought twice stays owned
            // once.
            _ownedItems.Remove(item);
        }
    }
}
