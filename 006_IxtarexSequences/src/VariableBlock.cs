using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// A named variable of the script context; every variable block of that name in the same
	/// context shares the value.
	/// </summary>
	[SequenceBlock("Variable", "Value")]
	public class VariableBlock : ValueBlock
	{
		static ConditionalWeakTable<IScriptContext, Dictionary<string, object>> variables = new ConditionalWeakTable<IScriptContext, Dictionary<string, object>>();
		string variableName;

		public VariableBlock()
		{
			ConnectionGet = AddResult("get");
		}

		public Connection ConnectionGet { get; private set; }

		[BlockProperty]
		public string VariableName
		{
			get { return variableName; }
			set
			{
				variableName = value;
				Text = value;
			}
		}

		public override object Get(IScriptContext context)
		{
			object value;
			variables.GetOrCreateValue(context).TryGetValue(VariableName, out value);
			return value;
		}

		public override void Set(IScriptContext context, object value)
		{
			variables.GetOrCreateValue(context)[VariableName] = value;
		}

		public override bool CanWrite
		{
			get { return true; }
		}
	}
}
