/*
 * A gear detail body for the shop whose close button pops the top menu off the root manager's menu
 * stack, replacing the inherited close handling.
 */
using Ixtarex.Aspects;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Shop.Controls
{
    class ShopGearDetailBody : ChampionInventoryGearDetail, IFastAccess
    {
        protected override void CloseTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            RootManager root = (RootManager)this.Stage.GetChildByName(UserInterface.Config.Global.RootName);
            // If no root is found on the stage there is nothing to pop, so the tap is ignored.
            if (root == null) return;

            root.MenuStack.Pop();
        }
    }
}
