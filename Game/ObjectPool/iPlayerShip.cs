using ItemPool;

namespace ObjectPool
{
	public interface IPlayerShip : ILevelObject
	{
		#region Methods
		void RotateLeft();

		void RotateRight();

		void SlowDownRotation();

		/// <summary>
		/// The float overloads scale the output to a share of the engine's maximum.
		/// </summary>
		void RotateLeft(float percentageOfMaxEngineOutput);

		void RotateRight(float percentageOfMaxEngineOutput);

		void SlowDownRotation(float percentageOfMaxEngineOutput);

		void FireMainEngine();

		void FireMainEngine(float percentageOfMaxEngineOutput);

		/// <summary>
		/// The meaning of the direction and cardinal arguments is left to the implementation.
		/// </summary>
		void FireEngine(float percentageOfMaxEngineOutput, int direction, bool cardinal);

		void UseItem(ShipItemSlot itemSlot);

		void UpgradeMainEngine();

		void UpgradeArmor();

		void UpgradeHeatSink();

		void ResetUpgrades();

		void AddHeat(int amount);

		void RemoveHeat(float amount);

		void AddItem(IItem item, ShipItemSlot slot);

		IItem RemoveItem(ShipItemSlot slot);

		/// <summary>
		/// Separate from RemoveItem, which removes the whole item from the slot.
		/// </summary>
		IItem RemoveItemAmmo(ShipItemSlot slot);

		IItem GetItem(ShipItemSlot slot);

		ShipItemSlot[] GetAvailableItemSlots();
		#endregion

		#region Events

		/// <summary>
		/// Occurs when this ship's heat level has exceeded the maximum allowed level.
		/// </summary>
		event PlayerShip.OverheatedEventHandler HeatlimitExceeded;

		/// <summary>
		/// Occurs when the heat level of the ship has gone back down to normal levels.
		/// </summary>
		event PlayerShip.HeatBackToNormalEventHandler HeatBackToNormal;
		#endregion

		#region Properties
		string ShipClass { get; set; }

		int MainEngineUpgradeCost { get; }

		int ArmorUpgradeCost { get; }

		int HeatSinkUpgradeCost { get; }

		int MainEngineUpgrades { get; }

		int ArmorUpgrades { get; }

		int HeatSinkUpgrades { get; }

		float HeatLevel { get; }

		float MaxHeatLevel { get; }
		#endregion
	}
}
