/*
 * Concrete RigidbodyBasedWeapon with no added behaviour, usable as a component.
 */
using ItemPool;

public class GenericProjectileWeapon : RigidbodyBasedWeapon {

}
