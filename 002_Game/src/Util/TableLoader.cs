using Ixtarex.Engine.TableLoader;
using Table = Ixtarex.Engine.Database.Table;

namespace Game.Util
{
	/// <summary>
	/// Loads a whole design table into a table collection, through the game's table extensions.
	/// </summary>
	public static class TableLoader
	{
		public static T LoadTable<T>(Table table) where T : TableBase, new()
		{
			return table.LoadTable<T>(table.Database);
		}
	}
}
