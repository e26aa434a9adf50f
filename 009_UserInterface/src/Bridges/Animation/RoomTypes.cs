namespace UserInterface.Bridges.Animation
{
    /// <summary>
    /// Using the animation bridge to tell the animation room what kind of room type to play the wait animation.
    /// </summary>
    public enum RoomTypes : int
    {
        /// <summary>
        /// Values start at zero in declaration order, so inserting a member shifts every later
        /// integer value.
        /// </summary>
        MainMenu,
        Inventory,
        MobaChampionSelection,
        Gacha,
        FusionRoom,
        SocialHUB,
        CollectionBook,
        Guardians,
    }
}
