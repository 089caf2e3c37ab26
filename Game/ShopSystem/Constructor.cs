/*
 * Wires the shop together: one Money is created here and the same instance goes to
 * ItemTransactions, so buying and selling change the balance that MoneyInterface exposes.
 */
using ItemPool;

namespace ShopSystem
{
    public class Constructor
    {
        private IWeapons WeaponItems { get; set; }
        private IUtilityItems UtilityItems { get; set; }
        public IItemTransactions ItemTransactionsInterface { get; private set; }
        public IMoney MoneyInterface { get; private set; }

        /// <summary>
        /// Creates an instance of ItemTransactions and Money.
        /// </summary>
        public Constructor(IWeapons weaponItems, IUtilityItems utilityItems)
        {
            WeaponItems = weaponItems;
            UtilityItems = utilityItems;
            MoneyInterface = new Money();
            // MoneyInterface must be assigned first, because ItemTransactions keeps the reference
            // it is given.
            ItemTransactionsInterface = new ItemTransactions(weaponItems, utilityItems, MoneyInterface);
        }
    }
}
