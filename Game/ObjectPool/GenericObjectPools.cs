/*
 * Declares the interfaces that hand out level objects: the player ship, and a random asteroid for
 * a given difficulty.
 */
namespace ObjectPool
{
	#region Interfaces
	public interface IPlayerObjects
	{
		#region Methods
		ILevelObject GetPlayerShip();
		#endregion
	}

	public interface IEnemyObjects
	{
		#region Methods
		IAsteroid GetRandomAsteroidForLevelOfDifficulty(LevelOfDifficulty difficulty);
		#endregion
	}

	/// <summary>
	/// Source of special (pickup) objects.
	/// </summary>
	public interface ISpecialObjects
	{
	}
	#endregion
}
