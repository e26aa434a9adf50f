// Stand-in for the engine's developer log: a line for the developers, written to the engine's log.
namespace Ixtarex.Util
{
	public static class DebugLog
	{
		public static void Log(string message)
		{
			Ixtarex.Log.Debug(message);
		}
	}
}
