/*
 * Takes all behaviour unchanged from ShieldedPlayerShip and declares no members.
 */
using ObjectPool;

public class PlayerShip : ShieldedPlayerShip
{
    
}
