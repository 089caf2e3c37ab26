/*
 * Inherits EffectOnSelfDestruct as it is and declares nothing of its own.
 */
using ObjectPool.Projectiles.Properties;

public class PropertyEffectOnSelfDestruct : EffectOnSelfDestruct
{
}
