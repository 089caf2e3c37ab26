/*
 * Reuses EffectOnLifeTimeEnd unchanged under this name and adds no members.
 */
using ObjectPool.Projectiles.Properties;

public class PropertyEffectOnLifeTimeEnd : EffectOnLifeTimeEnd
{
}
