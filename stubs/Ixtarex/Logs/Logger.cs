// Stand-in for the engine's logging: the log of one component, written to standard error.
using System;

namespace Ixtarex.Logs
{
	public class Logger
	{
		public Logger(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public void Warning(string message)
		{
			Console.Error.WriteLine("WARNING: [" + Name + "] " + message);
		}

		public void Error(string tag, string message, Exception exception)
		{
			Console.Error.WriteLine("ERROR: [" + tag + "] " + message + " " + exception);
		}

		// An exception with the source file, method and line it was caught at.
		public static void LogException(Exception exception, string file, string method, int line)
		{
			Console.Error.WriteLine("ERROR: " + method + " (" + file + ":" + line + ") " + exception);
		}

		// A debug line, written when the condition holds.
		public void DebugWhen(bool condition, string message)
		{
			if (condition)
				Console.Error.WriteLine("DEBUG: [" + Name + "] " + message);
		}

		public void Assert(bool condition, string message)
		{
			if (!condition)
				Console.Error.WriteLine("ASSERT failed: [" + Name + "] " + message);
		}
	}
}
