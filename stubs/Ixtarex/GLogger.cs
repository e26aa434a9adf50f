// Stand-in for the engine's native logger, written to the console.
namespace Ixtarex
{
	public static class GLogger
	{
		public static void Log(string message) => System.Console.WriteLine(message);
	}
}
