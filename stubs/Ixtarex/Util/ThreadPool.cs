// Stand-in for the engine runtime's thread pool: the priority a task is queued with.
namespace Ixtarex.Util
{
	public static class ThreadPool
	{
		public enum Priority
		{
			HIGH,
			High,
		}
	}
}
