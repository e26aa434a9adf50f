// Stand-in for the engine's design tables: a component that reads its values from a table of a design database.
namespace Ixtarex.Engine
{
	public class TableComponent : Component
	{
		public string DatabasePath { get; set; }

		public Database Database => string.IsNullOrEmpty(DatabasePath) ? null : Database.GetDatabase(DatabasePath);

		// Called when the table the component reads from was (re)loaded.
		protected virtual void OnTableRefreshed()
		{
		}
	}
}
