/*
 * Guild menu tabs, implicitly 0 to 4; only PendingRequests carries a String id attribute.
 */
using UserInterface.Components.Attributes;

namespace UserInterface.Menus.Guild
{
    public enum GuildTabs
    {
        Home = 0,
        Members,
        Stats,
        Ranking,
        [String(id = "s_guild_tab_title_PendingRequests")]
        PendingRequests, 
    }
}
