namespace UserInterface.Components
{
    /// <summary>
    /// LabelPosition to be used by buttons the define how the label is to be positioned to the outer container.
    /// </summary>
    public enum LabelPosition : int
    {
        /// <summary>
        /// Left is zero and so the default position.
        /// </summary>
        Left = 0,
        Right,
    }
}
