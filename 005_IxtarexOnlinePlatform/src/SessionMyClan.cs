namespace Ixtarex.OnlinePlatform
{
	public partial class Session
	{
		/// <summary>
		/// The user's clan, as ClanService.InitializeUserClan last read it; null for none.
		/// </summary>
		public Clan MyClan { get; internal set; }
	}
}
