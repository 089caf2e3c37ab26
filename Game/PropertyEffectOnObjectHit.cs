/*
 * A public class that takes everything from EffectOnObjectHit and adds no members.
 */
using ObjectPool.Projectiles.Properties;

public class PropertyEffectOnObjectHit : EffectOnObjectHit
{
}
