using System.Collections.Generic;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block kind by its short name, with the initial values of its properties as text.
	/// </summary>
	public class BlockTemplate
	{
		public BlockTemplate(string typeName, string blockName, Dictionary<string, string> initValues)
		{
			Factory = BlockFactory.FromName(typeName);
			if (Factory == null)
			{
				throw new SequenceException("Unknown block type " + typeName);
			}
			BlockName = blockName;
			InitValues = initValues;
		}

		public BlockFactory Factory { get; private set; }
		public string BlockName { get; private set; }
		public Dictionary<string, string> InitValues { get; private set; }

		/// <summary>
		/// Values whose name is no property of the block (such as Id) are skipped.
		/// </summary>
		public Block CreateBlock()
		{
			Block block = Factory.CreateBlock();
			foreach (KeyValuePair<string, string> initValue in InitValues)
			{
				SequenceProperty property = block.GetProperty(initValue.Key);
				if (property != null)
				{
					property.FromString(initValue.Value);
				}
			}
			return block;
		}
	}
}
