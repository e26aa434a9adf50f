namespace Ixtarex.Sequences
{
	/// <summary>
	/// What a connection carries. Outputs (flow, events, actions, results) are the source end of
	/// a link. The upper-case names are the same kinds under the names some blocks use.
	/// </summary>
	public enum ConnectionType
	{
		Info,
		Input,
		FlowInput,
		Output,
		FlowOutput,
		EventOutput,
		Instance,
		Parameter,
		Result,
		Action,

		PARAMETER = Parameter,
		RESULT = Result,
		EVENT_OUTPUT = EventOutput,
	}
}
