/*
 * A class type in the ObjectPool namespace that declares no members.
 */
using ItemPool;

namespace ObjectPool
{
    public class ShipItemAmmo
    {

    }
}
