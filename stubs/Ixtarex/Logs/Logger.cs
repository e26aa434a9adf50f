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

		public void Assert(bool condition, string message)
		{
			if (!condition)
				Console.Error.WriteLine("ASSERT failed: [" + Name + "] " + message);
		}
	}
}
