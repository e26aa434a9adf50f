/*
 * Blocks until a task finishes via GameSynchronizationContext.Join, passing a
 * glitch-task-consuming callback when the application allows it, otherwise null.
 */
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public static class LoadingTaskExtension
	{
		public static void WaitLoading(this Task task)
		{
                // The check runs once, so the chosen callback stays fixed for the whole wait.
                if (GameApplication.Instance.CanConsumeGlitchTasks())
                {
                    GameSynchronizationContext.Join(task, () => GameApplication.Instance.ConsumeGlitchTasks(0.033));
                }
                else
                {
                    GameSynchronizationContext.Join(task, null);
                }
		}
	}
}
