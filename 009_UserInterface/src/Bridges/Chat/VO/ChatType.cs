/*
 * Kinds of chat message, from regular player chat to system, loot and guild notices.
 */
using System;

namespace UserInterface.Bridges.Chat.VO
{
    /// <summary>
    /// Type of Chat the game currently supports.
    /// </summary>
    public enum ChatType : int
    {
        RegularChat,
        SystemNotice,
        LootNotice,
        ExclusiveGacha,
        ChampionPromote,
        ChampionFusion,
        GearUpgrade,

        Invalid,
        Enter,
        Leave, 
        Warning,
        Guildwar,
        GuildwarAvatar,
        Silent,
        GuildMemEvent,

        ClanInfo,

        /// <summary>
        /// Count is implicitly 16, one past ClanInfo, so it equals the number of members above it.
        /// </summary>
        Count,
    }
}
