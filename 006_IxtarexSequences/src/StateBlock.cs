namespace Ixtarex.Sequences
{
	/// <summary>
	/// A state of a state machine file; its "out" links lead to the states it can change to, and
	/// a link's Text is the condition of that change.
	/// </summary>
	[SequenceBlock("State", "State machine")]
	public class StateBlock : ScriptBlock
	{
		string state;

		public StateBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");
			State = "";
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		[BlockProperty]
		public string State
		{
			get { return state; }
			set
			{
				state = value;
				Text = value;
			}
		}
	}
}
