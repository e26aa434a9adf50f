namespace UserInterface.Controls.CommonMisc
{
    public enum NewsIconType
    {
        /// <summary>
        /// Count stays last and equals the number of icon kinds.
        /// </summary>
        New = 0,
        Upgrade,
        Number,
        Guildwar,
        Count,
        // The name the social hub gives the guild war's matchup icon.
        Matchup = Guildwar,
    }
}
