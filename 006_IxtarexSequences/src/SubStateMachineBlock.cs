namespace Ixtarex.Sequences
{
	/// <summary>
	/// A state that runs another state machine file, named relative to the file holding it.
	/// </summary>
	[SequenceBlock("Sub state machine", "State machine")]
	public class SubStateMachineBlock : StateBlock
	{
		[BlockProperty]
		public string SubStateMachine { get; set; }

		public Sequence SubSequence { get; private set; }

		public void SetSubSequence(Sequence subSequence)
		{
			SubSequence = subSequence;
		}
	}
}
