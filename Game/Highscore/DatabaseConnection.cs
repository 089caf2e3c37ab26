/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace Highscore
{
    internal class DatabaseConnection
    {
		public DatabaseConnection() { }
	}
}
