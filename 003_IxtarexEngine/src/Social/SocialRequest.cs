namespace Ixtarex.Engine
{
	/// <summary>
	/// The kind of a request to a social network, as the native side reports it with its result.
	/// </summary>
	public enum SocialRequest
	{
		None,
		Init,
		Login,
		Logout,
		AuthorizationCode,
		Uid,
		UserName,
		Friends,
		Achievement,
		PostToWall,
		AuthenticationStatus,
	}
}
