using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// How answering a clan request or invitation ended, with the request as the service answered it.
	/// </summary>
	public class ClanRequestResult
	{
		public ClanRequestResult(ClanOperationResult result, SocialRequestObject request = null)
		{
			Result = result;
			Request = request;
		}

		public ClanOperationResult Result { get; private set; }

		public SocialRequestObject Request { get; private set; }
	}
}
