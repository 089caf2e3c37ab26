/*
 * Empty argument types raised by ShieldedAsteroid's four shield events.
 */
namespace ObjectPool.Asteroids.VIRIDIAN
{
	public class ShieldsUpEventArgs
	{
	}

	public class ShieldLifepointRegeneratedEventArgs
	{
	}

	public class ShieldsDamagedEventArgs
	{
	}

	public class ShieldsDownEventArgs
	{
	}
}
