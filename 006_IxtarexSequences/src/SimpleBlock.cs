using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Stands for a [SequenceBlock] type that is no Block; the factory of its short name gives the
	/// type.
	/// </summary>
	public class SimpleBlock : ScriptBlock
	{
		public SimpleBlock(string name)
		{
			Text = name;
			BlockFactory factory = BlockFactory.FromName(name);
			ClassType = factory != null ? factory.BlockType : null;
		}

		public Type ClassType { get; private set; }
	}
}
