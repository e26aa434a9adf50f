using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Each player's copies of the design databases, which the CRM can change for that player.
	/// </summary>
	public static class PerUserDatabase
	{
		public class DatabaseLoadedArgs
		{
			public DatabaseLoadedArgs(Credential fedId, Database database)
			{
				FedId = fedId;
				Database = database;
			}

			public Credential FedId { get; private set; }
			public Database Database { get; private set; }
		}

		static readonly Dictionary<Credential, Dictionary<string, Database>> databases = new Dictionary<Credential, Dictionary<string, Database>>();

		public static event Action<DatabaseLoadedArgs> DatabaseLoaded;

		/// <summary>
		/// The player's copy of the database file, made on first use unless onlyLoaded.
		/// </summary>
		public static Database GetDatabase(string dbPath, Credential fedId, bool onlyLoaded)
		{
			Database database;
			lock (databases)
			{
				if (!databases.TryGetValue(fedId, out var own))
					databases[fedId] = own = new Dictionary<string, Database>();
				if (own.TryGetValue(dbPath, out database) || onlyLoaded)
					return database;
				own[dbPath] = database = new Database(dbPath, false);
			}
			DatabaseLoaded?.Invoke(new DatabaseLoadedArgs(fedId, database));
			return database;
		}

		public static IEnumerable<KeyValuePair<string, Database>> GetDatabases(Credential fedId)
		{
			lock (databases)
				return databases.TryGetValue(fedId, out var own) ? own.ToList() : new List<KeyValuePair<string, Database>>();
		}
	}
}
