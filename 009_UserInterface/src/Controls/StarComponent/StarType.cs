namespace UserInterface.Controls.StarComponent
{
    /// <summary>
    /// As star can represent differing things, this type will allow it to change how it operates internally.
    /// </summary>
    public enum StarType
    {
        /// <summary>
        /// Values are pinned explicitly, from 0 to 3.
        /// </summary>
        Regular = 0,
        Weak = 1,
        Awakened = 2,
        Empty = 3,
    }
}
