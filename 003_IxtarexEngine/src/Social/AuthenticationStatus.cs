namespace Ixtarex.Engine
{
	/// <summary>
	/// Where a player stands with a social network's sign-in.
	/// </summary>
	public enum AuthenticationStatus
	{
		Unknown,
		LoggedOut,
		LoggedIn,
	}
}
