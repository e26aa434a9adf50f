namespace Ixtarex.Sequences
{
	/// <summary>
	/// The result a behaviour tree node reports. The other names are the same results under the
	/// names some blocks use.
	/// </summary>
	public enum BehaviorTreeFlowResult
	{
		Undefined,
		Success,
		Failure,
		Running,

		Succeeded = Success,
		Completed = Success,
		Failed = Failure,
		WAITING = Running,
	}
}
