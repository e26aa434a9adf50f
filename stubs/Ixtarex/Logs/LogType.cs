// Stand-in for the engine's logging (Ixtarex.Logs): the kind of a log entry.
namespace Ixtarex.Logs
{
	public enum LogType
	{
		Log,
		Warning,
		Error,
		Exception,
	}
}
