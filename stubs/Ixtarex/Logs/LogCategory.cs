// Stand-in for the engine's logging (Ixtarex.Logs): the category names log entries are filed under.
namespace Ixtarex.Logs
{
	public static class LogCategory
	{
		public const string Online = "Online";
		public const string Server = "Server";
		public const string Anubis = "Anubis";
	}
}
