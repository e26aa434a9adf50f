namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A user handed to the ban tool, with the reason they are suspected.
	/// </summary>
	public class SuspiciousUser
	{
		public SuspiciousUser(Credential credential, BanToolReason reason)
		{
			Credential = credential;
			Reason = reason;
		}

		public Credential Credential { get; private set; }
		public BanToolReason Reason { get; private set; }
	}
}
