/*
 * Help topic groups for team selection variants, power-up and evolution, implicitly 0 to 4.
 */
using Ixtarex.Util;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Menus.Inventory;
using UserInterface.Components;

namespace UserInterface.Menus.Help
{
    public enum HelpGroups
    {
        TeamSelection,
        TeamSelectionArena,
        TeamSelectionAutoReplay,
        PowerUp,
        Evolution,
    }
}
