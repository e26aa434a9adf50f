/*
 * A popup where the player types a coupon code and submits it through the player profile. While
 * the request runs, a throbber transaction keyed "IrisRedeem" stays open, and the callback closes
 * it with the same key. The callback turns the response status into a localized alert. It passes
 * the response itself as the alert's parameter, so the confirmation handler can read it back. Only
 * when a successful redemption is confirmed does the handler turn any soft and hard currency into
 * reward entries and push the Rewards menu.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;

namespace UserInterface.Menus.Redeem
{
    public class RedeemCode : PopUpMenu, IFastAccess
    {
        [FastAccess]
        private CloseButton btn_close;

        [FastAccess]
        private TextBase tf_title;

        [FastAccess]
        private TextBase tf_description;

        [FastAccess]
        private NineSliceBase mc_background;

        [FastAccess]
        private TextBase tf_inputLabel;

        [FastAccess]
        private TextBase tf_input;

        [FastAccess]
        private Sprite mc_searchBg;

        [FastAccess]
        private Sprite mc_searchLabel;

        [FastAccess]
        private SimpleButton btn_search;


        /// <summary>
        /// Returns null when Root is null, so callers such as the submit handler assume the menu is
        /// attached.
        /// </summary>
        [FastAccess]
        public PlayerProfileComponent Profile
        {
            get
            {
                return Root?.Profile;
            }
        }

        /// <summary>
        /// Name holds a localization-style key for the menu. Mockup names a reference image.
        /// </summary>
        public RedeemCode()
        {
            this.Name = "menu.main_btn_redeem";
            this.Mockup = "dhc_activity_jounral_02.png";
        }

        /// <summary>
        /// Builds every widget and places it inside mc_content. Coordinates are relative to the
        /// content, whose origin is later centered on the stage.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            this.mc_background = new NineSliceBase(menuPopup.popup_strechable, 1500, 900, 2);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.X = 175;
            this.tf_title.Y = 75;
            // Width follows the background. If the background reports its requested 1500, the
            // title is 1050 wide.
            this.tf_title.Width = this.mc_background.Width - 450;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 80;
            this.tf_title.TextColor = 0xEAECF6;
            this.tf_title.StringID = "android.iris_redeem_title";
            this.mc_content.AddChild(this.tf_title);

            BitmapBase portrait = new BitmapBase("menuSettings/settings_iris_crowHag.png");
            portrait.Name = "mc_portrait";
            portrait.X = 752;
            portrait.Y = 35;
            // Shrinks the portrait's touch area to a 10 by 10 square at its origin, so the large
            // image barely intercepts touches over the popup.
            portrait.HitRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 10, 10);
            portrait.ScaleX = portrait.ScaleY = 0.75f;
            this.mc_content.AddChild(portrait);

            this.tf_description = new TextBase();
            this.tf_description.Name = "tf_description";
            this.tf_description.X = 108;
            this.tf_description.Y = 400;
            // With a 1500 background this gives 850, and FluidSize handles text that would
            // overflow the box.
            this.tf_description.Width = this.mc_background.Width - 650;
            this.tf_description.FontName = "Roboto";
            this.tf_description.FontSize = 40;
            this.tf_description.TextColor = 0xEAECF6;
            this.tf_description.Align = TextFormatAlign.Left;
            this.tf_description.Multiline = true;
            this.tf_description.AntiSpillType = AntiSpillType.FluidSize;
            this.tf_description.StringID = "android.iris_redeem_hint";
            this.mc_content.AddChild(this.tf_description);

            // Centers the background on the master stage. For example, a 1920-wide stage and a
            // 1500-wide background give X = 210.
            this.mc_content.X = (Global.Master.Width - this.mc_background.Width) / 2;
            this.mc_content.Y = (Global.Master.Height - this.mc_background.Height) / 2;

            this.btn_close = new CloseButton(1f);
            this.btn_close.Name = "btn_close";
            // Keeps the close button 90 units in from the background's right edge, whatever its
            // width.
            this.btn_close.X = this.mc_background.Width - 90;
            this.btn_close.Y = 85;

            this.mc_content.AddChild(this.btn_close);

            this.mc_searchBg = Draw.DrawRectangle(0, 0, 840, 89, 0xFFFFFF, null);
            this.mc_searchBg.Name = "mc_searchBg";
            this.mc_searchBg.X = 108;
            this.mc_searchBg.Y = 241;
            this.mc_searchBg.Visible = true;
            // The 840 by 89 white box is drawn at 0.9 scale, so it shows as about 756 by 80.
            this.mc_searchBg.ScaleX = this.mc_searchBg.ScaleY = 0.9f;
            this.mc_content.AddChild(this.mc_searchBg);

            this.mc_searchLabel = new Sprite();
            this.mc_searchLabel.Name = "mc_searchLabel";
            this.mc_searchLabel.X = 154;
            this.mc_searchLabel.Y = 241;
            // The placeholder sprite takes no touches.
            this.mc_searchLabel.MouseChildren = false;
            this.mc_searchLabel.MouseEnabled = false;

            this.tf_inputLabel = new TextBase();
            this.tf_inputLabel.Name = "tf_searchLabel";
            this.tf_inputLabel.FontName = "Roboto";
            this.tf_inputLabel.FontSize = 30;
            this.tf_inputLabel.TextColor = 0x909090;
            this.tf_inputLabel.X = 0;
            this.tf_inputLabel.Y = 40;
            // The placeholder text is only shown while tf_input is empty; TextChangedHandler
            // toggles it.
            this.tf_inputLabel.StringID = "android.iris_redeem_input_label";
            this.tf_inputLabel.MouseEnabled = false;
            this.mc_searchLabel.AddChild(this.tf_inputLabel);

            BitmapBase mc_label = new BitmapBase(menuFriends.friends_icon_search);
            this.mc_content.AddChild(this.mc_searchLabel);

            this.mc_searchLabel.Visible = true;

            this.tf_input = new TextBase();
            this.tf_input.Name = "tf_input";
            this.tf_input.FontName = "Roboto";
            this.tf_input.FontSize = 50;
            this.tf_input.TextColor = 0x3a3532;
            this.tf_input.Align = TextFormatAlign.Left;
            this.tf_input.X = 134;
            this.tf_input.Y = 251;
            this.tf_input.Width = 800;
            this.tf_input.Height = 39;
            this.tf_input.MaxChars = 500;
            // Makes the field editable, and caps entries at 500 characters through MaxChars above.
            this.tf_input.TextfieldType = TextfieldType.Input;
            this.tf_input.MouseEnabled = true;
            this.mc_content.AddChild(this.tf_input);

            this.btn_search = new SimpleButton(commonButton.btn_large);
            this.btn_search.Name = "btn_search";
            this.btn_search.LabelID = "android.iris_redeem_submit";
            this.btn_search.X = 910;
            this.btn_search.Y = 236;
            this.btn_search.ScaleY = this.btn_search.ScaleX = 0.9f;
            this.btn_search.Visible = true;
            this.mc_content.AddChild(this.btn_search);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Every handler added here is removed in UnregisterBaseListeners, so both lists have to
        /// change together.
        /// </summary>
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
            this.btn_close.TouchEnd += CloseTouchEndHandler;
            this.btn_search.TouchEnd += BtnSearchTouchEndHandler;
            this.tf_input.TextChanged += new Ixtarex.Engine.UI.Flash.Text.Textfield.TextChangedDelegate(this.TextChangedHandler);
        }

        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
            this.btn_close.TouchEnd -= CloseTouchEndHandler;
            this.btn_search.TouchEnd -= BtnSearchTouchEndHandler;
            // A new delegate still detaches the handler, because C# delegates compare equal when
            // they have the same target and method.
            this.tf_input.TextChanged -= new Ixtarex.Engine.UI.Flash.Text.Textfield.TextChangedDelegate(this.TextChangedHandler);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        void TextChangedHandler(object sender, System.EventArgs args)
        {
            // Shows the placeholder exactly when the typed text is empty, for example after the
            // player deletes the last character.
            this.tf_inputLabel.Visible = this.tf_input.PlainText.Length == 0;
        }

        /// <summary>
        /// Ignores taps while the field is null or empty. Otherwise it opens the "IrisRedeem"
        /// throbber transaction and sends the raw text. IrisRedeemCallback must end that same
        /// transaction.
        /// </summary>
        private void BtnSearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.tf_input.PlainText == null || this.tf_input.PlainText == "")
                return;

            Root.GetControl<Throbber>().TransactionBegin("IrisRedeem");
            string input = this.tf_input.PlainText;
            Profile.UseRedeemCoupon(input, IrisRedeemCallback);
        }

        /// <summary>
        /// Receives the redeem result and ends the throbber before building the alert.
        /// </summary>
        private void IrisRedeemCallback(IrisRedeemRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("IrisRedeem");

            string description = string.Empty;
            string title = Stage.World.Localization.FormatString("android.iris_redeem_title");

            // A status with no case here leaves the description empty, and the alert still appears
            // with just the title.
            switch (obj.SubStatus)
            {
                case IrisRedeemStatus.SUCCESS:
                    description = Stage.World.Localization.FormatString("android.iris_redeem_success");
                    break;

                case IrisRedeemStatus.FAILURE:
                    description = Stage.World.Localization.FormatString("android.iris_redeem_failure");

                    // On failure, a server message, if any, goes on its own line under the
                    // localized text.
                    if (obj.ErrorMessage != null)
                    {
                        description += "\n" + obj.ErrorMessage;
                    }

                    break;

                case IrisRedeemStatus.INVALID:
                    description = Stage.World.Localization.FormatString("android.iris_redeem_invalid");
                    break;

                case IrisRedeemStatus.USED:
                    description = Stage.World.Localization.FormatString("android.iris_redeem_used");
                    break;
            }

            // The response goes in as the last argument so PopUpConfirmationHandler gets it back
            // as args.Params.
            Root.GetControl<GenericAlert>().Alert(
                description,
                title,
                "menu.common_btn_ok",
                "menu.common_btn_cancel",
                PopUpConfirmationHandler,
                false,
                false,
                null,
                obj);
        }

        /// <summary>
        /// Acts only on Confirm, with a non-null parameter whose status is SUCCESS. Cancel, or a
        /// confirmed failure or invalid or used alert, only closes the alert.
        /// </summary>
        private void PopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (args.Params != null)
                {
                    IrisRedeemRequestResponse response = (IrisRedeemRequestResponse)args.Params;

                    if (response.SubStatus == IrisRedeemStatus.SUCCESS)
                    {
                        List<RewardVO> rewardsVO = new List<RewardVO>();
                        List<LevelRewardData> rewardData = new List<LevelRewardData>();

                        // Only positive amounts become rewards. For example, SoftCurrency 100 and
                        // HardCurrency 0 give a single "Soft" entry.
                        if (response.SoftCurrency > 0)
                        {
                            // Any null in the chain, or a null reward from GetReward, means this
                            // currency is skipped rather than failing.
                            LevelRewardData softData = Stage?.World?.GetGlobalComponent<PlayerProfileComponent>()?.GetReward(new KeyValuePair<string, int>("Soft", response.SoftCurrency));

                            if (softData != null)
                            {
                                rewardData.Add(softData);
                            }
                        }

                        if (response.HardCurrency > 0)
                        {
                            LevelRewardData hardData = Stage?.World?.GetGlobalComponent<PlayerProfileComponent>()?.GetReward(new KeyValuePair<string, int>("Hard", response.HardCurrency));

                            if (hardData != null)
                            {
                                rewardData.Add(hardData);
                            }
                        }

                        if (rewardData != null && rewardData.Count > 0)
                        {
                            foreach (LevelRewardData currency in rewardData)
                            {
                                // Each currency reward is wrapped for display using the inventory
                                // bridge.
                                RewardVO currencyVO = new RewardVO(currency, Root.GetBridge<InventoryBridge>(), false);
                                rewardsVO.Add(currencyVO);
                            }
                        }

                        // The Rewards menu is pushed even when both amounts were zero and the list
                        // is empty.
                        MenuStack.Push(typeof(Rewards), new RewardsParams(rewardsVO, false));
                    }
                }
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Plays the back sound, then pops this popup off the menu stack.
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
            MenuStack.Pop();
        }

        /// <summary>
        /// The hardware back key behaves exactly like the close button, passing null sender and
        /// event, which the close handler does not read.
        /// </summary>
        public override void OnBackKeyPress()
        {
            this.CloseTouchEndHandler(null, null);
        }
    }
}
