/*
 * Shows a pop-up that lets the player rate a customer care ticket on a star scale and send that
 * rating. The constructor builds the layout once. The touch handlers are attached only while the
 * menu has focus and are removed when it loses focus. OnPush stores the ticket parameter that the
 * OK handler later reads, so the rating goes to whatever ticket was last pushed with the menu, and
 * both OK and close leave by popping the menu stack.
 */
using System;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;

using Game;

namespace UserInterface.Menus.Setting
{
	internal class RateCCServicePopUp: PopUpMenu, IFastAccess
	{
        private SimpleButton btn_close;
        private SimpleButton btn_oke;
        private LinearStarComponent list_tierFilter;
        private Sprite mc_background;
        private Sprite mc_replyHolder;
        private TextBase tf_title;
        /// <summary>
        /// Set in OnPush and never cleared here, not even in OnPop, so it can still hold a ticket
        /// from an earlier push.
        /// </summary>
        RateCCServicePopUpParam _param;

        public RateCCServicePopUp()
        {
            this.Name = "RateCCServicePopUp";
            this.mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 700, 450, 2);
            this.mc_background.X = 650;
            this.mc_background.Y = 300;
            this.mc_background.Name = "mc_background";
            this.AddChild(this.mc_background);

            this.btn_close = new SimpleButton(UserInterface.Assets.commonButton.button_close, true);
            this.btn_close.Name = "btn_close";
            // Placed from the background's position and width, so the close button follows the
            // background's right edge and top if its size or position changes.
            this.btn_close.X = this.mc_background.X + this.mc_background.Width - 70;
            this.btn_close.Y = this.mc_background.Y + 70;
            this.AddChild(this.btn_close);

            this.mc_replyHolder = new Sprite();
            this.mc_replyHolder.Name = "mc_replyHolder";
            this.mc_replyHolder.X = 50;
            this.mc_replyHolder.Y = 50;
            this.AddChild(this.mc_replyHolder);

            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 90;
            this.tf_title.TextColor = 15396086;
            this.tf_title.X = 790;
            this.tf_title.Y = 320;
            this.tf_title.MouseEnabled = false;
            this.tf_title.StringID = "customercare.RateOurService";
            this.mc_replyHolder.AddChild(this.tf_title);

            this.btn_oke = new SimpleButton(UserInterface.Assets.commonButton.btn_notice, true);
            this.btn_oke.Name = "btn_oke";
            this.btn_oke.LabelID = "menu.common_btn_ok";
            this.btn_oke.X = 955;
            this.btn_oke.Y = 610;
            this.btn_oke.Scale = new Ixtarex.Engine.Vector3(0.7f, 0.7f, 1);
            this.mc_replyHolder.AddChild(this.btn_oke);

            this.list_tierFilter = new LinearStarComponent(61, true, false);
            this.list_tierFilter.Name = "list_tierFilter";
            this.list_tierFilter.X = 825;
            this.list_tierFilter.Y = 500;
            // Every newly built pop-up starts at 4 of 5 stars; the rating the player sends is
            // whatever Tier holds when OK is tapped.
            this.list_tierFilter.Tier = 4;
            this.list_tierFilter.TierMax = 5;
            // The hit area starts 40 units left of and above the component's origin, so taps just
            // outside the drawn stars still reach the tap handler.
            this.list_tierFilter.HitRect = new Rectangle(-40, -40, 480, 90);
            this.mc_replyHolder.AddChild(this.list_tierFilter);
        }
       
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            this.btn_close.TouchEnd += this.CloseTouchEndHandler;
            this.list_tierFilter.TouchEnd += this.IncreseStarHandler;
            this.btn_oke.TouchEnd += this.SendRateServiceHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.btn_close.TouchEnd -= this.CloseTouchEndHandler;
            this.list_tierFilter.TouchEnd -= this.IncreseStarHandler;
            this.btn_oke.TouchEnd -= this.SendRateServiceHandler;
        }

		private void SendRateServiceHandler(object sender, TouchEventArgs touchEvent)
		{
            // If _param is null, the null-conditional makes the whole ticket ID expression null,
            // and the rating is still sent with a null ID. The menu is popped right after the
            // call, with no wait for a reply.
            this.Stage.World.GetGlobalComponent<CustomerCareComponent>().RateCustomerCareService(_param?.ticket.TicketID.ToString(), this.list_tierFilter.Tier);
            this.MenuStack.Pop();
        }

        private void IncreseStarHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each tap raises the rating by one and wraps around: with TierMax 5, a tap at 4 gives
            // 5, while a tap at 5 gives 6, which is reset to 1.
            list_tierFilter.Tier += 1;
            if (list_tierFilter.Tier > list_tierFilter.TierMax)
            {
                list_tierFilter.Tier = 1;
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
            this.MenuStack.Pop();
        }

        public override void OnBackKeyPress()
        {
            // The back key does exactly what the close button does, including the back sound, by
            // passing null sender and args.
            this.CloseTouchEndHandler(null, null);
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // A null parameter leaves the previous _param in place, while a parameter of any other
            // type turns _param into null through the as cast.
            if (e.Param != null)
            {
                _param = e.Param as RateCCServicePopUpParam;
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }
    }
}
