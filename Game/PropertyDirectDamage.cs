/*
 * Reuses DirectDamage unchanged under this internal class name and declares no members.
 */
using ObjectPool.Projectiles.Properties;

class PropertyDirectDamage : DirectDamage
{

}
