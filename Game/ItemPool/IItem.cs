using System.Collections.Generic;
using UnityEngine;

namespace ItemPool
{
    /// <summary>
    /// An item the shop sells and a ship carries in one of its slots.
    /// </summary>
    public interface IItem
    {
        string Name { get; }
        int Price { get; }
        string Description { get; }
        Texture2D Picture { get; }

        /// <summary>
        /// Heat the ship takes on each use of this item.
        /// </summary>
        int HeatGenerated { get; }

        /// <summary>
        /// False while the item cannot be used, e.g. while a burst is still firing.
        /// </summary>
        bool Ready { get; }

        /// <summary>
        /// The prefab a ship instantiates into its slot.
        /// </summary>
        Transform PrefabReference { get; }

        void UseItem();
    }

    public interface IWeapons
    {
        List<IItem> GetAllWeapons();
    }

    public interface IUtilityItems
    {
        List<IItem> GetAllUtilityItems();
    }
}
