using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// An error while loading or running a sequence, tied to a block when one is known.
	/// </summary>
	public class SequenceException : Exception
	{
		public SequenceException(string message)
			: base(message)
		{
		}

		public SequenceException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public SequenceException(Block block, string message)
			: base(message)
		{
			Block = block;
		}

		public SequenceException(Block block, string message, Exception innerException)
			: base(message, innerException)
		{
			Block = block;
		}

		public Block Block { get; private set; }
	}
}
