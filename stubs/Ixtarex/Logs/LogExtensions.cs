// Stand-in for the engine's logging (Ixtarex.Logs): an object's warnings, written to standard error under its type's name.
namespace Ixtarex.Logs
{
	public static class LogExtensions
	{
		public static void LogWarning(this object source, string message) => new Logger(source.GetType().Name).Warning(message);
	}
}
