/*
 * An empty class whose only member is a parameterless constructor, with no state or behavior.
 */
namespace Ixtarex.Engine
{
	public class NativeMorphemeDll
	{
		public NativeMorphemeDll ()
		{
		}
	}
}
