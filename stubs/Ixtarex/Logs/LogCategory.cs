// Stand-in for the engine's logging (Ixtarex.Logs): the category names log entries are filed under.
namespace Ixtarex.Logs
{
	public struct LogCategory
	{
		readonly string name;

		public LogCategory(string name)
		{
			this.name = name;
		}

		public static implicit operator LogCategory(string name) => new LogCategory(name);

		public static implicit operator string(LogCategory category) => category.name;

		public override string ToString() => name;

		public const string Online = "Online";
		public const string Server = "Server";
		public const string Anubis = "Anubis";
	}
}
