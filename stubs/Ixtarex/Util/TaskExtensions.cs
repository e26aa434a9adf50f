// Stand-in for the engine runtime's task helpers: waiting on a task queued on the thread pool.
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	public static class TaskExtensions
	{
		public static void WaitAndWork(this Task task)
		{
			task.Wait();
		}
	}
}
