/*
 * Concrete ExplosiveProjectile with no added behaviour, usable as a component.
 */
using ObjectPool;

public class GenericExplosiveProjectile : ExplosiveProjectile {

}
