using ObjectPool;

/// <summary>
/// A projectile which creates some other sub-ammo objects when hitting a hostile target.
/// Normally used for creating explosions with damage radius.
/// </summary>
public class GenericSubAmmoProjectile : SubAmmoProjectile {
}
