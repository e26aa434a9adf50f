namespace Ixtarex.Engine
{
	/// <summary>
	/// How joining a chat room ended.
	/// </summary>
	public enum ChatOperationResult
	{
		Success,
		Failed,
		Kicked,
	}
}
