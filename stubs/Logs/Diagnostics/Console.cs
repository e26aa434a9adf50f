// Stand-in for the engine's diagnostics console: its lines go to the process's standard output.
namespace Logs.Diagnostics
{
	public class Console
	{
		public static Console Instance { get; } = new Console();

		public void WriteLine(string format, params object[] args)
		{
			System.Console.WriteLine(format, args);
		}
	}
}
