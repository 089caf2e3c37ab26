using UnityEngine;
using ObjectPool;

namespace ItemPool
{
    /// <summary>
    /// Base implementation of an item. The item does not spawn anything itself: it raises
    /// ObjectSpawnRequested, and the ship it is mounted on hands the request on to the level.
    /// </summary>
    public abstract class Item : MonoBehaviour, IItem
    {
        public string NameValue = "";
        public int PriceValue = 0;
        public string DescriptionValue = "";
        public Texture2D PictureValue;
        public int HeatGeneratedValue = 0;

        public delegate void ObjectSpawnRequestedEventHandler(IItem sender, ObjectSpawnRequestedEventArgs e);
        public event ObjectSpawnRequestedEventHandler ObjectSpawnRequested;

        /// <summary>
        /// The ship this item is mounted on; set by the ship, null while the item is not mounted.
        /// </summary>
        public GameObject ShipGameobject { get; set; }

        public string Name { get { return NameValue; } }
        public int Price { get { return PriceValue; } }
        public string Description { get { return DescriptionValue; } }
        public Texture2D Picture { get { return PictureValue; } }
        public int HeatGenerated { get { return HeatGeneratedValue; } }
        public virtual bool Ready { get { return true; } }

        /// <summary>
        /// Items are handed around as their prefabs, so the prefab is the item's own transform.
        /// </summary>
        public Transform PrefabReference { get { return transform; } }

        public abstract void UseItem();

        /// <summary>
        /// Requests the spawning of a level object. While the item is mounted on a ship with a
        /// rigidbody, the new object starts with the ship's velocity.
        /// </summary>
        protected void SpawnObject(Transform objectToSpawn, Vector3 position, Quaternion rotation)
        {
            if (ObjectSpawnRequested == null)
                return;
            ILevelObject levelObject = objectToSpawn.GetComponent(typeof(AbstractLevelObject)) as ILevelObject;
            if (ShipGameobject != null && ShipGameobject.rigidbody)
                ObjectSpawnRequested(this, new ObjectSpawnRequestedEventArgs(levelObject, position, rotation, ShipGameobject.rigidbody.velocity));
            else
                ObjectSpawnRequested(this, new ObjectSpawnRequestedEventArgs(levelObject, position, rotation));
        }
    }
}
