/*
 * Tabs of the champion inventory menu, each tagged with a String attribute that names its string
 * id; values run implicitly from Stats = 0 to Outfits = 5.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.Attributes;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Setting;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Tracks which tab on the menu is active.
    /// </summary>
    public enum InventoryTab
    {
        /// <summary>
        /// Stats is 0, so default(InventoryTab) is Stats.
        /// </summary>
        [String(id = "s_ff_inventory_tab_Stats")]
        Stats = 0,
        [String(id = "s_ff_inventory_tab_Skills")]
        Skills,
        [String(id = "s_ff_inventory_tab_Gear")]
        Gear,
        [String(id = "s_ff_inventory_tab_Awaken")]
        Awaken,
        [String(id = "s_ff_inventory_tab_Rating")]
        Rating,
        /// <summary>
        /// Inserting a tab before Outfits renumbers it, so any tab stored as an int would then read
        /// as a different tab.
        /// </summary>
        [String(id = "s_ff_inventory_tab_Outfits")]
        Outfits,
    }
}
