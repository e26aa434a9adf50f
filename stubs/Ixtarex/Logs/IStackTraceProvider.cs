// Stand-in for the engine's logging (Ixtarex.Logs): what gives a log entry its stack trace.
namespace Ixtarex.Logs
{
	public interface IStackTraceProvider
	{
		string StackTrace { get; }
	}
}
