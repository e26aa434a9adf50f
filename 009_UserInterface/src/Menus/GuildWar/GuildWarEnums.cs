using System;
using UserInterface.Components.Attributes;

namespace UserInterface.Menus.GuildWar
{
    /// <summary>
    /// Tabs for in guild battle war
    /// </summary>
    public enum GuildWarTabs
    {
        /// <summary>
        /// Guild contribution
        /// </summary>
        [String(id = "s_guildwar_contribution_tab")]
        Contribution = 0,

        /// <summary>
        /// Individual logs
        /// </summary>
        [String(id = "s_guildwar_log_tab")]
        Log = 1,

        /// <summary>
        /// Regional ranking
        /// </summary>
        [String(id = "s_guildwar_ranking_tab")]
        Ranking,

        /// <summary>
        /// Region Rewards
        /// </summary>
        [String(id = "s_guildwar_rewards_tab")]
        Rewards,
    }

    /// <summary>
    /// Tabs for attacking opponent
    /// </summary>
    public enum BattleTabs
    {
        /// <summary>
        /// Attack is pinned to zero; the log tabs follow.
        /// </summary>
        Attack = 0,

        DefenseLogs,
        AttackLogs,
    }

    /// <summary>
    /// Tabs for setting initial defense formation
    /// </summary>
    public enum GuardiansTab
    {
        /// <summary>
        /// Attack is pinned to zero.
        /// </summary>
        Attack = 0,
        Defense,
    }
}

namespace UserInterface.Menus.GuildWar.Controls
{
    /// <summary>
    /// types of battle results, used for victory celebration
    /// </summary>
    public enum BattleResultType
    {
        /// <summary>
        /// win is zero, so an unset result reads as win.
        /// </summary>
        win,
        lose,
        neutral,
    }
}
