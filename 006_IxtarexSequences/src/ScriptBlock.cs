/*
 * Adds a context-taking Init overload, empty by default, to Block.
 */
namespace Ixtarex.Sequences
{
	public abstract class ScriptBlock : Block
	{
		public virtual void Init (IScriptContext context)
		{
		}
	}
}
