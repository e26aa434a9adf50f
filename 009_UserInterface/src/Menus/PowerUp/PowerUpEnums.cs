/*
 * Power-up menu enums for the mode (power-up or evolution), the result kind and the gear upgrade
 * tab, several of them tagged with String id attributes.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Components.Attributes;

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// Types of connectable states for a championModel.
    /// </summary>
    public enum PowerUpModes
    {
        PowerUp = 0,
        Evolution,
    }

	public enum PowerUpResultType
    {
        [String(id = "s_powerup_title")]
        PowerUp = 0,
        [String(id = "s_ff_ritualcasting_evolution_main")]
        Evolve,
        /// <summary>
        /// Awaken has no String attribute, unlike its neighbours; Count, which follows it, is 3.
        /// </summary>
        Awaken,
        Count,
    }

	public enum GearPowerUpTab
    {
        [String(id = "s_powerup_title")]
        Upgrade = 0,
        [String(id = "s_reroll_title")]
        ReRoll,
    }
}
