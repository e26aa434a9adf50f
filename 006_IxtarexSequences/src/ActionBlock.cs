/*
 * Base for runnable blocks; by default Run marks the result terminated.
 */
namespace Ixtarex.Sequences
{
	public abstract class ActionBlock : ScriptBlock
	{
		public ActionBlock()
			: base()
		{
		}

		public virtual void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.setTerminate();
		}
	}
}
