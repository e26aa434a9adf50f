namespace Ixtarex.Sequences
{
	/// <summary>
	/// Gives on "get" the value its text stands for (see ValueBlock.processValue).
	/// </summary>
	[SequenceBlock("Constant", "Value")]
	public class ConstantBlock : ValueBlock
	{
		string constantValue;
		object value;

		public ConstantBlock()
		{
			AddResult("get");
		}

		[BlockProperty]
		public string ConstantValue
		{
			get { return constantValue; }
			set
			{
				constantValue = value;
				this.value = processValue(value ?? "");
				Text = value;
			}
		}

		public override object Get(IScriptContext context)
		{
			return value;
		}
	}
}
