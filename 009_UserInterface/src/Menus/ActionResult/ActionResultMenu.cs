/*
 * Confirm callback for pop-ups, receiving the sender and the touch event arguments.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Menus.Inventory;
using UserInterface.Utilities;


namespace UserInterface.Menus.ActionResult
{
    public delegate void PopUpConfirmHandler(object sender, TouchEventArgs args);
}
