using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using ObjectPool;
using ObjectPool.Base;

namespace ObjectPool
{
	/// <summary>
	/// Simple Asteroid implementation which checks for each collision if the colliding object is a LevelObject,
	/// and if so, doing X amount of damage to it.
	///
	/// You can just inherit from this class to implement other behaviors, e.g. a shield can be activated while the asteroid is hit.
	/// </summary>
	public class Asteroid : LevelObject, IAsteroid
	{
		/// <summary>
		/// This prefab is spawned when the asteroid breaks apart; if it is null, no fragments are
		/// produced.
		/// </summary>
		public LevelObject SmallerAsteroid;

		/// <summary>
		/// Minimum (in fact arbitrary) amount which is addable to randomized rigidbody of the asteroid
		/// on top of the velocity. For more random it's better to keep it small-ish (e.g. 1 or so). This
		/// setting is not visible at the Unity GUI (only applied at runtime).
		/// </summary>
		private const float MaxTorqueAdded = 5.5f;

		/// <summary>
		/// Amount of impulse the asteroid gets after spawning. The impulse given is initially between
		/// [-initialImpulseToRigidbody, initialImpulseToRigidbody].
		/// </summary>
		public float initialImpulseToRigidbody = 4.0f;

		/// <summary>
		/// Amount of initial damage an asteroid can do after spawning.
		/// </summary>
		public int AmountOfDamageDoneOnCollision = 1;

		/// <summary>
		/// Random number generator, to make the asteroid 'move'
		/// in a more unexpected way ;)
		/// </summary>
		private static System.Random _random;

		/// <summary>
		/// After the asteroid is destroyed, he is going to spawn NumberOfSmallerAsteroids.
		/// </summary>
		public int NumberOfSmallerAsteroids = 1;

		/// <summary>
		/// This effect GameObject will be spawned when the asteroid is destroyed (e.g. an explosion effect)
		/// Don't forget to add a DestroyIfAlive component and set the number of seconds the object is allowed to live. (Otherwise it will remain in the scene)
		/// </summary>
		public Transform OnDeathEffect;


		protected override void Start()
		{
			base.Start();

			// The impulse is applied as a velocity change, so the asteroid's mass does not affect
			// the starting speed.
			rigidbody.AddForce(GetRandomizedInitialImpulse(), ForceMode.VelocityChange);
			// The random part of the spin is capped at MaxTorqueAdded; the current velocity is
			// added on top of it.
			rigidbody.AddTorque(rigidbody.velocity + Vector3.ClampMagnitude(GetRandomizedInitialImpulse(),MaxTorqueAdded), ForceMode.VelocityChange);

			// Subscribing here means every asteroid breaks apart and asks to be destroyed when its
			// lifepoints run out.
			LifepointsDepleted += LifepointsDepletedListener;
		}


		private Vector3 GetRandomizedInitialImpulse()
		{
			// Every asteroid shares one static generator that is created lazily.
			if (_random == null)
			{
				_random = new System.Random();
			}
			// Randomize direction using y and x axis for each impulse
			return new Vector3(
				(float)_random.NextDouble() * initialImpulseToRigidbody * _random.Next(-1, 2), // X
				(float)_random.NextDouble() * initialImpulseToRigidbody * _random.Next(-1, 2), // Y
				(float)_random.NextDouble() * initialImpulseToRigidbody * _random.Next(-1, 2)  // Z
				);
		}

		protected override void OnCollisionEnter(Collision other)
		{
			LevelObject collidedObject;
			if ((collidedObject = other.gameObject.GetComponent<LevelObject>()) != null)
			{
				// Other component is a level object :)
				Hashtable ht = new Hashtable();
				ht["amount"] = AmountOfDamageDoneOnCollision;
				// CalculateDamage checks this tag so asteroid-on-asteroid hits deal 0 damage.
				ht["damageSource"] = "asteroid";	// Needed to avoid cross damage between asteroids
				// Apply damage
				collidedObject.ApplyDamage(ht);
			}
		}


		/// <summary>
		/// For this class there's no damage calculation of the shield since
		/// a asteroid has no shield per default. We don't want asteroids to damage other asteroids, therefore: if the damage Source = Asteroid,
		/// don't do any damge.
		/// </summary>
		/// <param name="ht_damage"></param>
		/// <returns></returns>
		protected override int CalculateDamage(Hashtable ht_damage)
		{
			if (ht_damage.ContainsKey("damageSource"))
			{
				// A damageSource that is present but not a string would throw on this cast.
				if ((string)ht_damage["damageSource"] == "asteroid")
				{
					return 0;
				}
			}

			return base.CalculateDamage(ht_damage);
		}


		/// <summary>
		/// Activate the basic asteroid behavior: Spawn NumberOfSmallerAsteroids smaller asteroids into the scene
		/// and then call the DestroyThisObject method on this object. :) That simple!
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LifepointsDepletedListener(object sender, LifePointsDepletedEventArgs e)
		{
			if (_random == null)
			{
				_random = new System.Random();
			}

			// Spawn <count> smaller asteroids (e.g. 2)
			if (SmallerAsteroid != null)
			{
				// Fragments start at y 0, which puts them on the play plane.
				Vector3 spawnPosition = new Vector3(transform.position.x,0.0f,transform.position.z);
				// Each fragment gets a random offset between 0 and MaxExtents on x and z and
				// inherits this asteroid's velocity.
				for (int i = 0; i < NumberOfSmallerAsteroids; i++)
				{
					// Spawn the smaller asteroids with some additional distance to each other.
					SpawnObject(SmallerAsteroid,spawnPosition 
						+ new Vector3(
							(float)_random.NextDouble() * MaxExtents,0.0f,(float)_random.NextDouble() * MaxExtents)
						,Quaternion.Euler(Vector3.zero),this.rigidbody.velocity);
				}
			}

			/*
			 * Spawn the effect object if there is one ;)
			 */
			if (OnDeathEffect)
			{
				// The effect is not tracked here; it needs its own lifetime component to go away.
				Instantiate(OnDeathEffect,transform.position,transform.rotation);
			}

			// Destruction is requested only after the fragment and effect spawn requests have gone
			// out.
			DestroyThisObject();
		}
	}
}
