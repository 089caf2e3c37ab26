/*
 * A public class that takes everything from ExplodeOnObjectHit and adds no members.
 */
using ObjectPool.Projectiles.Properties;

public class PropertyExplodeOnObjectHit : ExplodeOnObjectHit
{
}
