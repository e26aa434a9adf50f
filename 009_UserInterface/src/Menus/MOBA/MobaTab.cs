using UserInterface.Components;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// Main/Local Tabs Named for State Clarity
    /// </summary>
    public enum MobaTab
    {
        /// <summary>
        /// Lobby is zero and the default tab.
        /// </summary>
        Lobby = 0,
        Rankings,

        Rewards,
        Progression,
    }
}
