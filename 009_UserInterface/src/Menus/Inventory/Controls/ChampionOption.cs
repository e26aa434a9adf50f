/*
 * Champion actions offered in the inventory, each tagged with a String id attribute.
 */
using System;
using UserInterface.Components.Attributes;

namespace UserInterface.Menus.Inventory.Controls
{
    public enum ChampionOption
    {
        [String(id = "s_ff_inventory_champoption_LOCK_PROTECTION")]
        Lock = 0,
        [String(id = "s_ff_dir_team")]
        Represent,
        [String(id = "s_button_lending")]
        Lending,
    }
}
