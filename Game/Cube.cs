using ObjectPool.Asteroids.VIRIDIAN;

/// <summary>
/// VIRIDIAN cube prefab
/// </summary>
public class Cube : ShieldedAsteroid {
}
