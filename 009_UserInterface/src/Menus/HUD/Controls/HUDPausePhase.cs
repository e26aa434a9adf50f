using System;
using UserInterface.Components.Attributes;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// Handles the fast forwarding of the HUD, by this, it is meant it will determine speeds for:
    /// 1X, 0.5X, Pause, and Resume.
    /// </summary>
    public enum HUDPausePhase
    {
        /// <summary>
        /// Each phase maps to a speed: FULL_SPEED to 1X, HALF_SPEED to 0.5X, PAUSED to 0X.
        /// </summary>
        [String(id = "s_HUD_FULL_SPEED")]
        FULL_SPEED,     // 1X Normal Speed

        [String(id = "s_HUD_HALF_SPEED")]
        HALF_SPEED,     // 0.5X Reduced Speed

        [String(id = "s_HUD_PAUSED")]
        PAUSED,         // 0X Full Pause
    }
}
