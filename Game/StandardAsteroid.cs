using ObjectPool;

/// <summary>
/// An asteroid which behaves like every standard asteroid :)
/// </summary>
public class StandardAsteroid : Asteroid 
{
	
}
