/*
 * Shows a pop-up where the player types a reply to an existing customer care ticket and sends it.
 * The constructor adds every child to mc_content and then centers it, and the handlers are
 * attached in RegisterEventListeners and removed in UnregisterEventListeners. Sending first
 * rejects blank text, then starts a throbber transaction and asks the global CustomerCareComponent
 * to post the reply. The callback ends that transaction and then either shows an error alert or
 * refreshes the CustomerCare menu and removes the pop-up. CurrentIssue must be set by the caller
 * before the send button is tapped.
 */
using System;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;

using Game;
using Game.Logic;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Setting
{
    internal class ReplyIssuePopUp: PopUp, IFastAccess
    {
        /// <summary>
        /// Read only when sending, to get the ticket ID and mask; it is used without a null check.
        /// </summary>
        public CustomerCareIssueVO CurrentIssue { get; set; }
        private SimpleButton btn_close;
        private Sprite mc_background;
        private Sprite mc_replyBg;
        private TextBase tf_replyInput;
        private TextBase tf_replyLabel;
        private TextBase tf_title;
        private SimpleButton btn_reply;

        public ReplyIssuePopUp()
        {
            this.Name = "ReplyIssuePopUp";

            this.mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1100, 750, 2);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            // The white box behind the input field: it spans x 75 to 1025 and y 185 to 585, and
            // the input field, at x 90 to 1020 with the same top and height, sits inside it.
            this.mc_replyBg = Draw.DrawRectangle(0, 0, 950, 400, 0xffffff);
            this.mc_replyBg.Name = "mc_replyBg";
            this.mc_replyBg.X = 75;
            this.mc_replyBg.Y = 185;
            this.mc_content.AddChild(this.mc_replyBg);

            this.btn_reply = new SimpleButton(UserInterface.Assets.commonButton.btn_large, true);
            this.btn_reply.Name = "btn_reply";
            this.btn_reply.X = this.mc_background.Width * 0.5f;
            this.btn_reply.Y = 670;
            this.btn_reply.AssetBackground.ScaleX = this.btn_reply.AssetBackground.ScaleY = 0.8f;
            this.btn_reply.RefreshTextDisplay();
            this.btn_reply.LabelID = "menu.chat_send";
            this.mc_content.AddChild(this.btn_reply);

            this.tf_replyLabel = new TextBase();
            this.tf_replyLabel.Name = "tf_replyLabel";
            this.tf_replyLabel.FontName = "Roboto";
            this.tf_replyLabel.FontSize = 30;
            this.tf_replyLabel.TextColor = 0x5A646A;
            this.tf_replyLabel.X = 75;
            this.tf_replyLabel.Y = 205;
            this.tf_replyLabel.MouseEnabled = false;
            // Placeholder text drawn over the empty input; the focus-in handler hides it and the
            // focus-out handler shows it again.
            this.tf_replyLabel.StringID = "menu.chat_bar_type_your_text_here";
            this.mc_content.AddChild(this.tf_replyLabel);

            this.tf_replyInput = new TextBase();
            this.tf_replyInput.Name = "tf_replyInput";
            this.tf_replyInput.FontName = "Roboto";
            this.tf_replyInput.FontSize = 30;
            this.tf_replyInput.TextColor = 0x3A3532;
            this.tf_replyInput.Align = TextFormatAlign.LEFT;
            this.tf_replyInput.X = 90;
            this.tf_replyInput.Y = 185;
            this.tf_replyInput.Width = 930;
            this.tf_replyInput.Multiline = true;
            this.tf_replyInput.Height = 400;
            this.tf_replyInput.MaxLines = 10;
            this.tf_replyInput.VAlign = TextFormatVAlign.MIDDLE;
            this.tf_replyInput.TextfieldType = TextfieldType.Input;
            this.mc_content.AddChild(this.tf_replyInput);

            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 90;
            this.tf_title.TextColor = 15396086;
            this.tf_title.X = 400;
            this.tf_title.Y = 75;
            this.tf_title.MouseEnabled = false;
            this.tf_title.StringID = "menu.settings_customer_care";
            this.mc_content.AddChild(this.tf_title);

            this.btn_close = new SimpleButton(UserInterface.Assets.commonButton.button_close, true);
            this.btn_close.Name = "btn_close";
            this.btn_close.X = 1020;
            this.btn_close.Y = 80;
            this.btn_close.SfxTouchEnd = "sfx_ui_back";
            this.btn_close.ScaleX = this.btn_close.ScaleY = 0.8f;
            this.mc_content.AddChild(this.btn_close);

            this.BlockerAlpha = 0.9f;

            // Called after every child has been added, so the content being centered is complete.
            this.CenterContent();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            this.btn_close.TouchEnd += this.CloseTouchEndHandler;
            this.tf_replyInput.FocusIn += this.InputTextFocusInHandler;
            this.tf_replyInput.FocusOut += this.InputTextFocusOutHandler;
            this.btn_reply.TouchEnd += this.BtnReplyEndtouchHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            this.btn_close.TouchEnd -= this.CloseTouchEndHandler;
            this.tf_replyInput.FocusIn -= this.InputTextFocusInHandler;
            this.tf_replyInput.FocusOut -= this.InputTextFocusOutHandler;
            this.btn_reply.TouchEnd -= this.BtnReplyEndtouchHandler;
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Takes the pop-up off its parent display object rather than popping the menu stack,
            // because this pop-up is an overlay and not a stacked menu.
            this.Parent.RemoveChild(this);
        }

        private void BtnReplyEndtouchHandler(object sender, TouchEventArgs touchEvent)
        {
            // Trim is used only for this check: a reply of nothing but spaces or line breaks is
            // rejected, but a valid reply is sent as typed, with any leading or trailing
            // whitespace kept.
            if (this.tf_replyInput.PlainText.Trim().Length > 0)
            {
                string email = this.tf_replyInput.PlainText;
                this.ReplyIssue(this.CurrentIssue.TicketID.ToString(), this.CurrentIssue.TicketMask, email);
                return;
            }
            else
            {
                // If Root is null, no alert is shown, but the field is still emptied below.
                this.Root?.GetControl<GenericAlert>().Alert("settings.customercare_error_no_desc_body", "settings.customercare_error_incomplete_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                this.tf_replyInput.PlainText = " ";
                this.tf_replyInput.Text = "";
            }
        }

        private void ReplyIssue(string ticketID, string ticketMask, string userComment)
        {
            // The "ReplyIssue" key must match the one passed to TransactionEnd in
            // ReplyIssueCallback so the throbber is released.
            this.Root.GetControl<Throbber>().TransactionBegin("ReplyIssue");
            CustomerCareComponent customerCareComponent = Stage.World.GetGlobalComponent<Game.CustomerCareComponent>();
            customerCareComponent?.ReplyTicket(ticketID, userComment, ReplyIssueCallback);
        }

        private void ReplyIssueCallback(CustomerCareResponse response)
        {
            this.Root.GetControl<Throbber>().TransactionEnd("ReplyIssue");
            // Any status other than Timeout or Failure counts as success. On either error the
            // pop-up stays open with the typed text kept, so the player can retry.
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                this.Root.TimeoutAlert(false, null, null, response.TimeoutHandled);
            }
            else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                this.Root.UnknownAlert(false, null);
            }
            else
            {
                // GetMenuByType is used without a null check, so a CustomerCare menu is expected
                // to be on the stack under this pop-up.
                this.Root.MenuStack.GetMenuByType<CustomerCare>().RefreshData();
                this.CloseTouchEndHandler(null, null);
            }
        }

        private void InputTextFocusOutHandler(object sender, FocusEventArgs e)
        {
            // The placeholder comes back only when the field is fully empty; a field holding only
            // spaces keeps it hidden.
            if (this.tf_replyInput.PlainText.Length == 0)
            {
                this.tf_replyLabel.Visible = true;
            }
        }

        private void InputTextFocusInHandler(object sender, FocusEventArgs e)
        {
            this.tf_replyLabel.Visible = false;
        }
    }
}
