// Stand-in for the engine's logging (Ixtarex.Logs): a category name of log entries.
namespace Ixtarex.Logs
{
	public struct CategoryString
	{
		readonly string name;

		public CategoryString(string name)
		{
			this.name = name;
		}

		public static implicit operator CategoryString(string name) => new CategoryString(name);

		public override string ToString() => name;
	}
}
