/*
 * Tabs of the collection book menu: champions and outfits.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// State of the Tabs on this menu
    /// </summary>
    public enum CollectionBookTab
    {
        /// <summary>
        /// Champions is 0, so default(CollectionBookTab) is Champions.
        /// </summary>
        Champions = 0,
        Outfits,
    }
}
