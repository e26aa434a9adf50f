/*
 * Abstract Block subtype that adds nothing to Block.
 */
namespace Ixtarex.Sequences
{
	public abstract class InfoBlock : Block
	{
		public InfoBlock()
		{
		}
	}
}
