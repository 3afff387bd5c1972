// Replaces SQLite4Unity3d (sqlite-net built into the Unity project): hands on to the NuGet package sqlite-net-pcl.
// sqlite-net finds [PrimaryKey] by its exact type, so the game's [PrimaryKey] is sqlite-net's own attribute,
// named for the game by the alias <Using Include="SQLite.PrimaryKeyAttribute" Alias="PrimaryKey" /> in src/Game.csproj.
namespace SQLite4Unity3d
{
	public enum SQLiteOpenFlags { ReadWrite = 2, Create = 4 }

	public class SQLiteConnection : SQLite.SQLiteConnection
	{
		public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags) : base(databasePath, (SQLite.SQLiteOpenFlags)openFlags) { }
	}
}
