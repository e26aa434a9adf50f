namespace Ixtarex.Sequences
{
	/// <summary>
	/// Runs a flow step by step; a block that decides which of its children runs next implements
	/// IFiberNodeController.
	/// </summary>
	public class Fiber
	{
		public interface IFiberNodeController
		{
			void Reset();

			void MoveNext();

			Connection GetCurrent();
		}
	}
}
