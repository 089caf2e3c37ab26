/*
 * Flies a player ship built on LevelObject: it applies torque and force to the rigidbody for
 * turning and thrust and raises engine events for each push. It also mounts item prefabs at slot
 * transforms, spends a per-item ammo count and adds heat whenever an item is used. Heat drains on
 * a repeating timer, with events when it goes over or back under the threshold. Upgrade values and
 * the slot-to-item table are static, so they outlive a destroyed ship, and Awake re-mounts the
 * stored items on the new instance. The public item methods call the lazy initializers themselves,
 * so they work even before Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ItemPool;

namespace ObjectPool {
    public class PlayerShip : LevelObject, IPlayerShip {
		/// <summary>
		/// Seconds between heat-drain ticks; each tick removes _currentHeatExchangeRate, so the
		/// default 1.5 drains 15 heat per second.
		/// </summary>
		private const float HeatReductionTimerIntervall = 0.1f;
		
		#region PrivateVariables
		// to the editor something has to be plugged in here (not that the dictionary is something that uses reference-variables...)
		private static Dictionary<ShipItemSlot, IItem> _items;
		/// <summary>
		/// Per-instance spawned item objects by slot; InitializeShipAmmo and UseItem read from
		/// here, not from _items.
		/// </summary>
		private Dictionary<ShipItemSlot,GameObject> _itemSlotItemInstances;
		/// <summary>
		/// Mount transform per slot, paired by index from the two inspector arrays once both pass
		/// validation.
		/// </summary>
		private Dictionary<ShipItemSlot, Transform> _itemSlotPositions;
		/// <summary>
		/// Ammo counts keyed by item Name, not by slot, so two mounted items with the same name
		/// draw on one count; a new ship instance starts with an empty table.
		/// </summary>
		private Dictionary<string, int> _ammoDictionary;
		
		private string _shipClass;
		
		/// <summary>
		/// Never drops below 0, because RemoveHeat clamps it, but it can rise past the threshold
		/// without limit.
		/// </summary>
		private float _currentHeatLevel = 0;
		/// <summary>
		/// Set by AddHeat and cleared by RemoveHeat; it makes HeatBackToNormal fire only once after
		/// an overheat.
		/// </summary>
		private bool _overheated = false;

		// there are several variables that need to be initialized with values, but still keep their values (2nd initialization) even if the gameobject is restarted...
		// the only method is to use static variables
		// this is the sole reason why below is the first instance in any class that makes use of this method...
		private static bool _initializeUpgradesWithDefaultValues = true;

		/// <summary>
		/// These statics are only loaded from the inspector values when InitializeUpgrades sees the
		/// flag set.
		/// </summary>
		private static float _shipTurnRate = 0;
		private static float _mainEngineThrust = 0;

		private static float _currentHeatThreshhold = 0;
		private static float _currentHeatExchangeRate = 0;

		private static int _currentArmorAbsorptionValue = 0;

		/// <summary>
		/// The engine count is also used to add and remove the engine speed bonus on
		/// MaxSpeedOfRigidbody.
		/// </summary>
		private static int _numberOfEngineUpgrades = 0;
		private static int _numberOfHeatsinkUpgrades = 0;
		private static int _numberOfArmorUpgrades = 0;
		#endregion
		
		#region PublicVariables
		/// <summary>
		/// Parallel to ShipItemSlotPositions: slot i mounts at position i, and both arrays must
		/// have the same length and no duplicates or InitializeShipItems throws.
		/// </summary>
		public ShipItemSlot[] ShipItemSlots;
		public Transform[] ShipItemSlotPositions;
		public Transform EffectOnDeath;
		
		
		/// <summary>
		/// SlowDownRotation does nothing while the angular speed is at or below this.
		/// </summary>
		public float AngularVelocityThreshhold = 0.1f;
		/// <summary>
		/// Scaled by the output percentage before the comparison, so an output of 0 makes any
		/// braking above AngularVelocityThreshhold fire an engine event.
		/// </summary>
		public float AngularVelocityEngineEffectThreshhold = 0.1f;
		public float SlowDownRotationForceMultiplier = 1.5f;
		public float ShipTurnRateInitialValue = 10;
		public float ShipTurnRateUpdateValue = 0f;
		
		/// <summary>
		/// The three cost values are only exposed through properties; nothing in this class charges
		/// them.
		/// </summary>
		public int MainEngineUpgradeCostValue = 1000;
		public float MainEngineThrustInitialValue = 10;
		public float MainEngineThrustUpdateValue = 10;
		
		public int HeatSinkUpgradeCostValue = 1000;
		public int HeatSinkInitialHeatThreshholdValue = 100;
		public int HeatSinkHeatThreshholdUpdateValue = 10;
		public float HeatSinkInitialHeatExchangeRateValue = 1.5f;
		public float HeatSinkHeatExchangeRateUpdateValue = 1f;
		
		public int ArmorUpgradeCostValue = 1000;
		public int ArmorDamageAbsorptionInitialValue = 1;
		public int ArmorDamageAbsorptionUpdateValue = 1;
		#endregion
		
		#region Eventhandlers
		public event LeftEngineFireingEventHandler LeftEngineFirering;
		public event RightEngineFireingEventHandler RightEngineFireing;
		public event MainEngineFireingEventHandler MainEngineFireing;
		
		public event OverheatedEventHandler HeatlimitExceeded;
		public event HeatBackToNormalEventHandler HeatBackToNormal;
		#endregion
		
        // Use this for initialization
        void Awake() {
            // The upgrades come first so the lifepoints are set; the slot dictionaries must exist
            // before AddItem can mount the items carried over in _items.
            Debug.Log("PlayerShip awake");
            InitializeUpgrades();
            InitializeShipItems();
            if(_items.Count > 0 ) {
                // make a copy of _items
                var itemsCopy = new Dictionary<ShipItemSlot, IItem>(_items);

                // The copy is needed because AddItem writes into _items, and changing a Dictionary
                // while it is enumerated throws InvalidOperationException.
                foreach(var item in itemsCopy) {
                    if(item.Value != null ) {
                        AddItem(item.Value, item.Key);
                    }
                }
            }
            
            // This runs after the re-mount so each mounted item gets its starting ammo entry.
            InitializeShipAmmo();
            
			//fire HS-Remove-Heat events
			InvokeRepeating("HeatSinkRemoveHeatEvent", 0.0f, HeatReductionTimerIntervall);
			//set up on death effect
            LifepointsDepleted += SpawnOnDeathEffect;
		}
		
		
		
		#region PrivateFunctions
		/// <summary>
		/// The static flag means the defaults load once per run, until ResetUpgrades sets it again;
		/// a later ship keeps the upgraded values.
		/// </summary>
		private void InitializeUpgrades() {
			if(_initializeUpgradesWithDefaultValues == true) {
				_initializeUpgradesWithDefaultValues = false;
				
				_shipTurnRate = ShipTurnRateInitialValue;
				_mainEngineThrust = MainEngineThrustInitialValue;
				
				_currentHeatThreshhold = HeatSinkInitialHeatThreshholdValue;
				_currentHeatExchangeRate = HeatSinkInitialHeatExchangeRateValue;
				
				_currentArmorAbsorptionValue = ArmorDamageAbsorptionInitialValue;
				
				_numberOfArmorUpgrades = 0;
				_numberOfEngineUpgrades = 0;
				_numberOfHeatsinkUpgrades = 0;
			}
			
			// This adds onto whatever MaxSpeedOfRigidbody already holds, so each upgrade counts
			// again every time this runs. With 2 engine upgrades and an update value of 10, every
			// call raises it by 20; ResetUpgrades takes that off before it runs this.
			MaxSpeedOfRigidbody += (_numberOfEngineUpgrades * MainEngineThrustUpdateValue);
			
			// Max lifepoints are set to the armor absorption value, so the default of 1 gives 1
			// lifepoint, and every Awake refills them.
			if(GameObjectReference() != null) {
                MaxLifepoints = _currentArmorAbsorptionValue;
                CurrentLifepoints = MaxLifepoints;
            }
		}


        /// <summary>
        /// Each table is built only while null; _items is static, so a later ship whose slots
        /// differ from the first ship's will make GetItem throw for the new slots.
        /// </summary>
        private void InitializeShipItems() {
            // check whether anything got referenced (and create everything that needs to be contained in the privateDicationary _items instance
            if (_items == null)
            {
                _items = new Dictionary<ShipItemSlot, IItem>();
                foreach (var itemSlot in ShipItemSlots)
                {
					_items.Add(itemSlot, null);
                }
            }
            
            if (_itemSlotItemInstances == null) {
				_itemSlotItemInstances = new Dictionary<ShipItemSlot, GameObject>();
	            foreach (var itemSlot in ShipItemSlots)
	            {
					_itemSlotItemInstances.Add(itemSlot, null);
	            }
			}
            
			//now we have to initialize the positions
            if(_itemSlotPositions == null) {
				//start with a few basic exceptions
				if(ShipItemSlots.Length != ShipItemSlotPositions.Length) {
					// Both arrays are checked against one Hashtable; a null entry makes
					// ContainsKey throw ArgumentNullException.
					throw new ArgumentException("ShipItemSlots and ShipItemSlotsPositions must have the same length!");
				}
				
				//now make sure that there are no duplicates entries (from either side)
				Hashtable entriesSeen = new Hashtable();
				
				foreach (var itemSlot in ShipItemSlots) {
					if (entriesSeen.ContainsKey(itemSlot)) {
						throw new ArgumentException("Ship Item Slots must not contain duplicate ShipItemSlot entries!");
					}
					entriesSeen.Add(itemSlot, null);
				}
				
				foreach (var itemSlotPosition in ShipItemSlotPositions) {
					if (entriesSeen.ContainsKey(itemSlotPosition)) {
						throw new ArgumentException("Ship Item Slot Positions must not contain duplicate entries!");
					}
					entriesSeen.Add(itemSlotPosition, null);
				}
				
				// if no exceptions were thrown we can safely go ahead and merge our input data together
				_itemSlotPositions = new Dictionary<ShipItemSlot, Transform>();
				// Pairs ShipItemSlots[i] with ShipItemSlotPositions[i].
				for (int i = 0; i < ShipItemSlots.Length; ++i) {
					_itemSlotPositions.Add(ShipItemSlots[i], ShipItemSlotPositions[i]);
				}
            }
        }

		/// <summary>
		/// Gives 5 ammo to each mounted item name the first time that name is seen; names already
		/// in the table keep their count, so repeated calls never refill.
		/// </summary>
		private void InitializeShipAmmo() {
            if (_ammoDictionary == null)
            {
                _ammoDictionary = new Dictionary<string, int>();
            }
            
            foreach (var itemSlot in ShipItemSlots)
            {
    			GameObject itemGameObject = _itemSlotItemInstances[itemSlot];
                if (itemGameObject != null)
                {
                    IItem item = itemGameObject.GetComponent<Item>();
                    if (!_ammoDictionary.ContainsKey(item.Name)) {
                        _ammoDictionary.Add(item.Name, 5);
                        Debug.Log("added ammo: " + _ammoDictionary[item.Name] + " to this weapon: " + item.Name);
                    }
                }
            }
		}
		#endregion
		
		
		#region Gettersandsetters for upgrade related stuff
		public string ShipClass {
			get {
				return _shipClass;
			}
			set {
				_shipClass = value;
			}
		}
		
		public int MainEngineUpgradeCost {
			get {
				return MainEngineUpgradeCostValue;
				
			}
		}
		
		public int ArmorUpgradeCost {
			get {
				return ArmorUpgradeCostValue;
			}
		}
		
		public int HeatSinkUpgradeCost {
			get {
				return HeatSinkUpgradeCostValue;
			}
		}
		
		/// <summary>
		/// The three counters come from statics, so they report upgrades bought on earlier ship
		/// instances as well.
		/// </summary>
		public int MainEngineUpgrades {
			get {
				return _numberOfEngineUpgrades;
			}
		}
		
		public int ArmorUpgrades {
			get {
				return _numberOfArmorUpgrades;
			}
		}
		
		public int HeatSinkUpgrades {
			get {
				return _numberOfHeatsinkUpgrades;
			}
		}
		
		public float HeatLevel {
			get {
				return _currentHeatLevel;
			}
		}
		
		public float MaxHeatLevel {
			get {
				return _currentHeatThreshhold;
			}
		}
		#endregion
		
		#region publicFunctions (which should be accessible from interface
		
		public void RotateLeft() {
			RotateLeft(1.0f);
		}
		
		public void RotateRight() {
			RotateRight(1.0f);
		}
		
		public void SlowDownRotation() {
			SlowDownRotation(1.0f);
		}

		/// <summary>
		/// Fires the right-engine event and applies negative Y torque; Abs means a negative input
		/// still turns left, and ForceMode.Acceleration ignores mass.
		/// </summary>
		public void RotateLeft(float percentageOfMaxEngineOutput) {
			if(RightEngineFireing != null) {
				RightEngineFireing();
			}
			
			if(rigidbody) {
				rigidbody.AddTorque(0,
			                    -_shipTurnRate * Mathf.Abs(percentageOfMaxEngineOutput),
			                    0,
			                    ForceMode.Acceleration);
			}
		}
		
		public void RotateRight(float percentageOfMaxEngineOutput) {
			if(LeftEngineFirering != null) {
				LeftEngineFirering();
			}
			if(rigidbody) {
				rigidbody.AddTorque(0,
			                    _shipTurnRate * Mathf.Abs(percentageOfMaxEngineOutput),
			                    0,
			                    ForceMode.Acceleration);
			}
		}
		
		/// <summary>
		/// Applies a counter-torque in the default Force mode: an angular velocity with y = 2 and
		/// the 1.5 multiplier gives -3 on Y.
		/// </summary>
		public void SlowDownRotation(float percentageOfMaxEngineOutput) {
			if(!rigidbody) {
				return;
			}

			if(rigidbody.angularVelocity.magnitude > AngularVelocityThreshhold) {
				rigidbody.AddTorque(-rigidbody.angularVelocity * SlowDownRotationForceMultiplier);

				if(rigidbody.angularVelocity.magnitude > (AngularVelocityEngineEffectThreshhold * 
				                                          Mathf.Abs(percentageOfMaxEngineOutput))) {
					// Positive Y spin comes from RotateRight's positive torque, so the opposite
					// engine event is raised to show the ship countering it.
					if(rigidbody.angularVelocity.y > 0) {
						if(RightEngineFireing != null) {
							RightEngineFireing();
						}
					} else {
						if(LeftEngineFirering != null) {
							LeftEngineFirering();
						}
					}
				}
			}
		}
		
		public void FireMainEngine() {
			FireMainEngine(1.0f);
		}

		/// <summary>
		/// Pushes along local Z in ForceMode.Force, so unlike turning, the result depends on the
		/// rigidbody's mass.
		/// </summary>
		public void FireMainEngine(float percentageOfMaxEngineOutput) {
			if(MainEngineFireing != null) {
				MainEngineFireing();
			}
			
			rigidbody.AddRelativeForce(0, 
			                           0, 
			                           _mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput), 
			                           ForceMode.Force);
		}
		
		/// <summary>
		/// Direction 1 to 4 pushes +Z, -Z, -X or +X, on world axes when cardinal and on local axes
		/// otherwise; any other value applies no force, but MainEngineFireing is still raised.
		/// </summary>
		public void FireEngine(float percentageOfMaxEngineOutput, int direction, bool cardinal) {

			if(MainEngineFireing != null) {
				MainEngineFireing();
			}
            
			if (cardinal) {
				if (direction == 1) {
					rigidbody.AddForce (0, 
						                   0, 
						                   _mainEngineThrust * Mathf.Abs (percentageOfMaxEngineOutput), 
						                   ForceMode.Force);
				} else if (direction == 2) {
					rigidbody.AddForce (0, 
						                   0, 
						                   _mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput) * -1, 
						                   ForceMode.Force);
				} else if (direction == 3) {
					rigidbody.AddForce(_mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput) * -1,
					                   0, 
					                   0, 
					                   ForceMode.Force);
				} else if (direction == 4) {
					rigidbody.AddForce(_mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput), 
					                   0, 
					                   0, 
					                   ForceMode.Force);
				}
			}
			else {
				if (direction == 1) {
					rigidbody.AddRelativeForce(0, 
					                   0, 
					                   _mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput), 
					                   ForceMode.Force);
				} else if (direction == 2) {
					rigidbody.AddRelativeForce(0, 
					                   0, 
					                   _mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput) * -1, 
					                   ForceMode.Force);
				} else if (direction == 3) {
					rigidbody.AddRelativeForce(_mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput) * -1,
					                   0, 
					                   0, 
					                   ForceMode.Force);
				} else if (direction == 4) {
					rigidbody.AddRelativeForce(_mainEngineThrust * Mathf.Abs(percentageOfMaxEngineOutput), 
					                   0, 
					                   0, 
					                   ForceMode.Force);
				}
			}
		}
		
		/// <summary>
		/// The initializers are re-run so that an item mounted after the last ammo pass gets its
		/// 5-ammo entry before the count is read below.
		/// </summary>
		public void UseItem(ShipItemSlot itemSlot) {
			InitializeShipItems();
            InitializeShipAmmo();
			
			GameObject itemObj = _itemSlotItemInstances[itemSlot];
			if(itemObj == null) { // no item in this itemslot
				return;
			}

			IItem item = itemObj.GetComponent<Item>();
            if (item.Ready && _ammoDictionary[item.Name] > 0)
            {
				Debug.Log("Using itemSlot: " + itemSlot + " name:" + item.Name);
                // RemoveItemAmmo repeats the ammo check and does the decrement; heat is added only
                // after a use succeeds.
                if (RemoveItemAmmo(itemSlot) != null)
                {
                    item.UseItem();
                    AddHeat(item.HeatGenerated);
                }
                else {
                    Debug.Log("tried to removeItemAmmo and got back false!");
                }
                
            } else {
				Debug.Log("either not ready, or out of ammo: " + item.Name);
			}
		}
		
		/// <summary>
		/// Default ShipTurnRateUpdateValue is 0, so engine upgrades raise thrust and max speed but
		/// leave turning unchanged.
		/// </summary>
		public void UpgradeMainEngine() {
			_shipTurnRate += ShipTurnRateUpdateValue;
			_mainEngineThrust += MainEngineThrustUpdateValue;
			_numberOfEngineUpgrades += 1;
			MaxSpeedOfRigidbody += MainEngineThrustUpdateValue;
		}
		
		/// <summary>
		/// Raises both the damage absorption and the max lifepoints, then refills the ship to full.
		/// </summary>
		public void UpgradeArmor() {
			_currentArmorAbsorptionValue += ArmorDamageAbsorptionUpdateValue;
            _numberOfArmorUpgrades += 1;
			if(GameObjectReference() != null) {
				MaxLifepoints += ArmorDamageAbsorptionUpdateValue;
				CurrentLifepoints = MaxLifepoints;
			}
		}

		/// <summary>
		/// With the defaults, one upgrade takes the threshold from 100 to 110 and the drain from 15
		/// to 25 per second.
		/// </summary>
		public void UpgradeHeatSink() {
			_currentHeatThreshhold += HeatSinkHeatThreshholdUpdateValue;
			_currentHeatExchangeRate += HeatSinkHeatExchangeRateUpdateValue;
			_numberOfHeatsinkUpgrades += 1;
		}
		
		/// <summary>
		/// This resets the static values and counters, and takes the engine upgrades' speed off
		/// MaxSpeedOfRigidbody; the lifepoints go back to the initial armor value.
		/// </summary>
		public void ResetUpgrades() {
			// This subtraction must come before InitializeUpgrades zeroes the counter; afterwards
			// the re-add there adds 0, and the speed ends at its value without upgrades.
			MaxSpeedOfRigidbody -= _numberOfEngineUpgrades * MainEngineThrustUpdateValue;
			// by setting this variable here to true
			// we also cause another variable-initialization (see above)
			_initializeUpgradesWithDefaultValues = true;
			InitializeUpgrades();
		}
		
		
		private void HeatSinkRemoveHeatEvent() {
			// This skips draining while the game is paused through timeScale.
			if(Time.timeScale == 0.0f) {
				return;
			}
			RemoveHeat(_currentHeatExchangeRate);
		}
		
		
		
		// to directly modify a variable is THAT hard to do it by an event :( !!
		public void AddHeat(int amount) {
				// HeatlimitExceeded fires on every call that leaves the level strictly above the
				// threshold, not just on the first crossing.
				_currentHeatLevel += amount;
			if(_currentHeatLevel > _currentHeatThreshhold) {
				_overheated = true;
				
				if(HeatlimitExceeded != null) {
					HeatlimitExceeded();
				}
			}
		}
		
		public void RemoveHeat(float amount) {
			// Clamps at zero: level 1.0 minus a 1.5 drain gives 0, not -0.5.
			if(_currentHeatLevel - amount < 0) {
				_currentHeatLevel = 0;
			}
			else {
				_currentHeatLevel -= amount;
			}
			
			// if temperature is now progressively better as we previously calculated, fire back to normal
			if(_overheated && _currentHeatLevel < _currentHeatThreshhold) {
				// Back to normal needs the level strictly below the threshold, so sitting exactly
				// at it keeps _overheated set.
				_overheated = false;
				if(HeatBackToNormal != null) {
					HeatBackToNormal();
				}
			}
		}

		/// <summary>
		/// Damage tagged with the source "player" is ignored; otherwise armor is subtracted with a
		/// floor of 1, so base 5 against armor 2 gives 3, and base 1 against armor 2 gives 1.
		/// </summary>
		protected override int CalculateDamage(Hashtable ht_damage) {
			if(ht_damage.ContainsKey("source") && ht_damage["source"].GetType() == typeof(string) &&
			   (string)ht_damage["source"] == "player") {
				return 0;
			}
			
			int damage = base.CalculateDamage(ht_damage);
			int damageTaken = damage-_currentArmorAbsorptionValue;
			if(damageTaken <= 0) {
				damageTaken = 1;
			}
			return damageTaken;
		}
		#endregion
		
		
		#region Delegates
		public delegate void LeftEngineFireingEventHandler();
		public delegate void RightEngineFireingEventHandler();
		public delegate void MainEngineFireingEventHandler();
		
		public delegate void OverheatedEventHandler();
		public delegate void HeatBackToNormalEventHandler();
		#endregion

		#region itemrelated stuff
        
        /// <summary>
        /// Hooked to LifepointsDepleted in Awake; it spawns the optional effect at the ship's pose
        /// before the ship is destroyed.
        /// </summary>
        private void SpawnOnDeathEffect(object sender, LifePointsDepletedEventArgs e) {
			if(EffectOnDeath) {
				Instantiate(EffectOnDeath, transform.position, transform.rotation);
            }
			DestroyThisObject();
        }
        
        /// <summary>
        /// Relays item spawn requests through this ship's SpawnObject; the payload must be a
        /// LevelObject, and anything else throws.
        /// </summary>
        private void ItemObjectSpawnRequestHandler(IItem sender, ObjectSpawnRequestedEventArgs e)
        {
            // only objects that implement ILevelObject are allowed to pass through this member function
            // everything else will produce a runtime error
            ILevelObject levelObject = e.ObjectToSpawn as LevelObject;
            if (levelObject == null)
            {
                throw new ArgumentException("Item has requested the spawning of an object, that has no LevelObject script attached! This is not allowed.");
            }
            
            if (e.UseVelocity)
            {
                SpawnObject(levelObject, e.Position, e.Rotation, e.Velocity);
            }
            else
            {
                SpawnObject(levelObject, e.Position, e.Rotation);
            }
        }
		
		/// <summary>
		/// Any current occupant is destroyed through RemoveItem first; the new item's ammo entry is
		/// created later by InitializeShipAmmo, because this call runs before the instance exists.
		/// </summary>
		public void AddItem(IItem item, ShipItemSlot slot) {			
			if(item == null) {
				throw new System.NullReferenceException("Item that should be added is null :(.");
			}
			InitializeShipItems();
            InitializeShipAmmo();
			
			if(_itemSlotItemInstances[slot] != null) {
				RemoveItem(slot);
			}

			_items[slot] = item;
            // PrefabReference must be a Transform, or this cast throws InvalidCastException.
            _itemSlotItemInstances[slot] = ((Transform)Instantiate(item.PrefabReference,
				                                                _itemSlotPositions[slot].position, 
				                                                _itemSlotPositions[slot].rotation)).gameObject;
			_itemSlotItemInstances[slot].transform.parent = _itemSlotPositions[slot];
            _itemSlotItemInstances[slot].GetComponent<Item>().ObjectSpawnRequested += ItemObjectSpawnRequestHandler;
			// Zeroing the local pose after parenting snaps the item exactly onto its mount.
			_itemSlotItemInstances[slot].transform.localPosition = Vector3.zero;
			_itemSlotItemInstances[slot].transform.localRotation = Quaternion.Euler(Vector3.zero);
			_itemSlotItemInstances[slot].GetComponent<Item>().ShipGameobject = gameObject;
		}
		
		/// <summary>
		/// Returns the previous item, or null for an empty slot; the instance is unhooked and
		/// destroyed, and an unknown slot throws in GetItem.
		/// </summary>
		public IItem RemoveItem(ShipItemSlot slot) {
			InitializeShipItems();
			
			IItem item = GetItem(slot);
            GameObject itemObject = _itemSlotItemInstances[slot];
            if(itemObject != null) {
                itemObject.GetComponent<Item>().ShipGameobject = null;
                itemObject.GetComponent<Item>().ObjectSpawnRequested -= ItemObjectSpawnRequestHandler;
				Destroy(itemObject);
			}

			_items[slot] = null;
			return item;
		}

        /// <summary>
        /// Takes one ammo from the count shared under the item's name and returns the item, or
        /// returns null when the count is already 0.
        /// </summary>
        public IItem RemoveItemAmmo(ShipItemSlot slot)
        {
            InitializeShipItems();
            InitializeShipAmmo();

            IItem item = GetItem(slot);            
                
            if (_ammoDictionary[item.Name] > 0)
            {
                _ammoDictionary[item.Name] = _ammoDictionary[item.Name] - 1;
                Debug.Log("remaining for: " + item.Name + " ammo: " + _ammoDictionary[item.Name]);
    			return item;
            } else {
                Debug.Log("already out of bullets for weapon: " + item.Ready);
                return null;
            }
        }


        /// <summary>
        /// Throws ArgumentException for any slot that is not a key of the static _items.
        /// </summary>
        public IItem GetItem(ShipItemSlot slot)
        {
            InitializeShipItems();

            if (_items.ContainsKey(slot)) {
				return _items[slot];
			}
			else {
				throw new ArgumentException("This ship doesn't possess the item slot: " + slot);
			}
        }
		
		/// <summary>
		/// This returns the inspector array itself, so changes a caller makes to it also change
		/// this ship's slot list.
		/// </summary>
		public ShipItemSlot[] GetAvailableItemSlots() {
			return ShipItemSlots;
		}
		#endregion
    }
}
