/*
 * A public class that takes everything from ReleaseSubAmmoOnObjectHit and adds no members.
 */
using ObjectPool.Projectiles.Properties;

public class PropertyReleaseSubAmmoOnObjectHit : ReleaseSubAmmoOnObjectHit
{
}
