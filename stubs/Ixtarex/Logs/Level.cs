// Stand-in for the engine's logging (Ixtarex.Logs): the severity of a log entry.
namespace Ixtarex.Logs
{
	public enum Level
	{
		Debug,
		Info,
		Warning,
		Error,
	}
}
