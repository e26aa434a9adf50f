// Stand-in for the engine's logging (Ixtarex.Logs): the debug log, written to the console.
namespace Ixtarex.Logs
{
	public static class Debug
	{
		public static void Log(string message) => System.Console.WriteLine(message);

		public static void LogException(System.Exception exception, string message) => System.Console.Error.WriteLine("ERROR: " + message + " " + exception);
	}
}
