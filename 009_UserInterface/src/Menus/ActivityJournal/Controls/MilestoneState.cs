namespace UserInterface.Menus.ActivityJournal.Controls
{
    /// <summary>
    /// Used to track the current state of a Milestone
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// Claimed is zero and so the default milestone state.
        /// </summary>
        Claimed,
        Next,
        Further,
    }
}
