// Stand-in for the engine's logging: writes to standard error.
using System;

namespace Ixtarex
{
	public static class Log
	{
		public static void Warning(string message)
		{
			Console.Error.WriteLine("WARNING: " + message);
		}

		public static void Error(string tag, string message, Exception exception)
		{
			Console.Error.WriteLine("ERROR: [" + tag + "] " + message + " " + exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
				Console.Error.WriteLine("ASSERT failed: " + Environment.StackTrace);
		}
	}
}
