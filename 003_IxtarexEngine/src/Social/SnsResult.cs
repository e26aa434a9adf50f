namespace Ixtarex.Engine
{
	/// <summary>
	/// How a request to a social network ended (or that it is still running, or was never sent).
	/// </summary>
	public enum SnsResult
	{
		NONE,
		Success,
		INPROGRESS,
		Error,
		Cancelled,
		NotSent,
		SessionError,
		ERROR = Error,
		CANCEL = Cancelled,
	}
}
