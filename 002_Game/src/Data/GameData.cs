using Ixtarex.Engine;

namespace Game.Data
{
	/// <summary>
	/// A typed row of a design table, keyed by Id, that remembers where it was loaded from.
	/// </summary>
	public abstract class GameData<KeyType>
	{
		public abstract KeyType Id { get; }

		public Database Db { get; set; }

		public string Table { get; set; }

		public int Index { get; set; }
	}
}
