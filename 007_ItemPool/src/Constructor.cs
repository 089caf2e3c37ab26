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
            IWeaponsInterface = new Weapons(weapons);
            IUtilityItemsInterface = new UtilityItems(utilityItems);
        }
    }

    internal class Weapons : IWeapons
    {
        private readonly List<IItem> _weapons;

        internal Weapons(List<IItem> weapons)
        {
            _weapons = weapons;
        }

        public List<IItem> GetAllWeapons()
        {
            return new List<IItem>(_weapons);
        }
    }

    internal class UtilityItems : IUtilityItems
    {
        private readonly List<IItem> _utilityItems;

        internal UtilityItems(List<IItem> utilityItems)
        {
            _utilityItems = utilityItems;
        }

        public List<IItem> GetAllUtilityItems()
        {
            return new List<IItem>(_utilityItems);
        }
    }
}
