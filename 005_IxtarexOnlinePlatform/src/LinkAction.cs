namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// What linking a credential does when it already belongs to another account.
	/// </summary>
	public enum LinkAction
	{
		fail,
		replace
	}
}
