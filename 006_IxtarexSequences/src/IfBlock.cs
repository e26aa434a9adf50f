namespace Ixtarex.Sequences
{
	/// <summary>
	/// Goes on through "True" when "Bool" gives true, else through "False".
	/// </summary>
	[SequenceBlock("If", "Flow")]
	public class IfBlock : ActionBlock
	{
		Connection boolConnection;
		Connection trueConnection;
		Connection falseConnection;

		public IfBlock()
		{
			AddInput("In");
			boolConnection = AddParameter("Bool", typeof(bool));
			trueConnection = AddOutput("True");
			falseConnection = AddOutput("False");
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			object value = boolConnection.GetValue(context);
			result.Set(value is bool && (bool)value ? trueConnection : falseConnection);
		}
	}
}
