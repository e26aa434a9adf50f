namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The platform network's service; its callers only fetch it.
	/// </summary>
	public class NetworkService : Service
	{
	}
}
