namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The scheme a request is sent with; the lower-cased name is the URI scheme.
	/// </summary>
	public enum Protocol
	{
		HTTP,
		HTTPS
	}
}
