// Stand-in for the engine runtime: the application's command-line arguments as the engine parses them.
namespace Ixtarex.Engine
{
	public class ApplicationArgs
	{
		public ApplicationArgs(string[] args)
		{
			Args = args;
		}

		public string[] Args { get; private set; }
	}
}
