/*
 * Concrete MultiProjectileRigidbodyBasedWeapon with no added behaviour, usable as a component.
 */
using ItemPool;

public class GenericMultiProjectileWeapon : MultiProjectileRigidbodyBasedWeapon {
	
}
