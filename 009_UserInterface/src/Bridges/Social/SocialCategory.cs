/*
 * Social list categories, from friends and friend requests to recruitment and guild invites.
 */
namespace UserInterface.Bridges.Social
{
    public enum SocialCategory : int
    {
        Friend = 0,
        RequestPending,
        RequestSent,
        AddFriend,
        NearMe,
        Recruitment,
        GuildInvite
    }
}
