/*
 * Shows a shop gear's details over a dimmed blocker. The constructor creates the detail body with
 * its equip, power-up, sell and remove buttons hidden. OnPush takes the GearVO from the push
 * parameter, and the GearVO setter forwards it to the body. Init builds the blocker and content,
 * centres the body on the master stage, then shows the body. The back key pops this menu.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop.Controls
{
    class ShopGearDetailPopUp : PopUpMenu, IFastAccess
    {
        private GearVO _gearVO;
        public GearVO GearVO 
        {
            get { return _gearVO; }
            set
            {
                _gearVO = value;

                // The body exists from construction, so the gear can be assigned before Init runs.
                mc_gearDetail.GearVO = _gearVO;
            }
        }

        private ChampionInventoryGearDetail mc_gearDetail;

        public ShopGearDetailPopUp()
            : base()
        {
            this.Name = "mc_gearDetailPopUp";

            mc_gearDetail = new ShopGearDetailBody();
            mc_gearDetail.ButtonEquip.Visible = false;
            mc_gearDetail.ButtonPowerUp.Visible = false;
            mc_gearDetail.ButtonSell.Visible = false;
            mc_gearDetail.ButtonRemove.Visible = false;
            mc_gearDetail.Name = "mc_gearDetail";
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // A null parameter keeps the previous gear. A parameter that is not a GearVO becomes
            // null through the as cast.
            if (e.Param != null)
                GearVO = e.Param as GearVO;

        }

        public override void OnBackKeyPress()
        {
            this.MenuStack.Pop();
        }

        protected override void Init()
        {
            // The blocker and content are created only on the first Init, so later pushes reuse
            // them and only call Show again.
            if (mc_content == null && mc_blocker == null)
            {
                // Blocker
                mc_blocker = Draw.DrawRectangle(0, 0, 100, 100, 0x1C1F34);
                mc_blocker.Name = "mc_blocker";
                mc_blocker.Alpha = BlockerAlpha;
                this.AddChildAt(mc_blocker, 0);

                // Content
                mc_content = new Sprite();
                mc_content.Name = "mc_content";
                this.AddChild(mc_content);
                mc_content.AddChild(mc_gearDetail);

                // Centring uses the body's size once it has been added, so a master width of 1920
                // and a body width of 800 give an X of 560.
                mc_content.X = (Global.Master.Width - mc_gearDetail.Width) * 0.5f;
                ContentY = (Global.Master.Height - mc_gearDetail.Height) * 0.5f;
            }
            
            mc_gearDetail.Show();
        }
    }
}
