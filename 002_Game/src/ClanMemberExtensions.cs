using Ixtarex.OnlinePlatform;

namespace Game
{
	public static class ClanMemberExtensions
	{
		/// <summary>
		/// Whether the clan's member is online, as the clan service tells.
		/// </summary>
		public static bool IsSocialPlayerOnline(this ClanMember member)
		{
			return member.Online;
		}
	}
}
