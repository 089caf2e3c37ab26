/*
 * Inherits LevelObject unchanged and declares no members of its own.
 */
using ObjectPool;

public class TestLevelObject : LevelObject
{

}
