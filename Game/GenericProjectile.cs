/*
 * Concrete Projectile with no added behaviour, usable as a component.
 */
using ObjectPool;

public class GenericProjectile : Projectile {

}
