using System.Collections.Generic;

namespace ItemPool
{
    /// <summary>
    /// Class that provides the interfaces to the items the game knows.
    /// </summary>
    public class Constructor
    {
        public IWeapons IWeaponsInterface;
        public IUtilityItems IUtilityItemsInterface;

        public Constructor(List<IItem> weapons, List<IItem> utilityItems)
        {
            IWeaponsInterface = new ItemList(weapons);
            IUtilityItemsInterface = new ItemList(utilityItems);
        }
    }

    /// <summary>
    /// A fixed list of items; callers get a copy, so they cannot change it.
    /// </summary>
    internal class ItemList : IWeapons, IUtilityItems
    {
        private readonly List<IItem> _items;

        internal ItemList(List<IItem> items)
        {
            _items = items;
        }

        public List<IItem> GetAllWeapons()
        {
            return new List<IItem>(_items);
        }

        public List<IItem> GetAllUtilityItems()
        {
            return new List<IItem>(_items);
        }
    }
}
