using System;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game.Util
{
	/// <summary>
	/// Loads one design database once its dependency (the DLC download or another loader) is done,
	/// then hands it to the TablesChanged handlers. LoadTask ends after the handlers have run, so a
	/// loader that waits on it sees their results.
	/// </summary>
	public class DatabaseLoader : IDisposable
	{
		readonly object sync = new object();

		public Database Database { get; private set; }

		public string Path { get; private set; }

		public Task LoadTask { get; private set; }

		public bool IsLoadingFinished => LoadTask != null && LoadTask.IsCompleted;

		public event Action<Database> TablesChanged;

		public void LoadAsync(string path, World world, bool useDLC, Task dependency = null)
		{
			Path = path;
			LoadTask = Load(path, dependency);
		}

		async Task Load(string path, Task dependency)
		{
			if (dependency != null)
				await dependency.ConfigureAwait(false);
			Database database = Database.GetDatabase(path) ?? new Database(path);
			lock (sync)
				Database = database;
			TablesChanged?.Invoke(database);
		}

		/// <summary>
		/// Blocks until the database is loaded and its handlers have run.
		/// </summary>
		public void EnsureLoaded()
		{
			LoadTask?.GetAwaiter().GetResult();
		}

		public void Dispose()
		{
			TablesChanged = null;
		}
	}
}
