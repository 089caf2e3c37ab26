namespace ObjectPool
{
	/// <summary>
	/// ILevelObject-interface to be used for any spacecraft the player is supposed to pilot.
	/// </summary>
	public interface IShieldedPlayerShip : IPlayerShip
	{
		#region Properties

		/// <summary>
		/// Gets the ship's current shield lifepoints.
		/// </summary>
		int ShieldLifepoints { get; }

		/// <summary>
		/// Gets a value indicating whether the ship's shields are up.
		/// </summary>
		bool ShieldsUp { get; }
		#endregion

		#region Events

		/// <summary>
		/// Occurs when the ships shields are down.
		/// </summary>
		event ShieldedPlayerShip.ShieldDownEventHandler ShieldsDownEvent;

		/// <summary>
		/// Occurs when the ships shields go up.
		/// </summary>
		event ShieldedPlayerShip.ShieldUpEventHandler ShieldsUpEvent;
		#endregion
	}
}
