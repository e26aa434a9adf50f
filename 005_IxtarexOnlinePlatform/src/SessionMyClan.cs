namespace Ixtarex.OnlinePlatform
{
	public partial class Session
	{
		/// <summary>
		/// The user's clan, as ClanService.InitializeUserClan last read it; null for none.
		/// </summary>
		public Clan MyClan { get; internal set; }

		/// <summary>
		/// Whether the social services (clan chat, requests) can be reached: the session is open.
		/// </summary>
		public bool IsSocialNetworkConnected => IsOpen;
	}
}
