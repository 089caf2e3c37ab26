namespace ObjectPool
{
	/// <summary>
	/// Which part of the ship the item will be attached to.
	/// </summary>
	public enum ShipItemSlot
	{
		/// <summary>
		/// Slot positions on the ship.
		/// </summary>
		front, left, right
	}

	public enum LevelOfDifficulty
	{
		/// <summary>
		/// Ordered from easiest to hardest.
		/// </summary>
		easy, medium, hard, nightmare, impossible
	}
}
