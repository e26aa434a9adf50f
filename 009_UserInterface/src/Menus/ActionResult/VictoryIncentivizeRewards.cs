/*
 * Popup that shows the level rewards beside the same rewards scaled by Multiplier and offers to
 * watch an ad for the larger amounts. Data arrives in OnPush from a VictoryIncentivizeParams and
 * is rendered in OnFocusIn. The outcome goes back through IncentivizeCallback as true or false,
 * followed by a pop. The watch button asks the live-ops bridge for an ad, and the result arrives
 * either through RequestAdCallback or through the profile's AdDoubleRewardReceived event; both can
 * invoke the callback and pop. On pop, a checked ignore box calls DisableAdRewardMultiplier on the
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.MathHelper;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Utilities;
using Math = System.Math;
using PlayerProfile = UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Menus.ActionResult
{
    public class VictoryIncentivizeRewards : PopUpMenu, IFastAccess
    {
        [FastAccessNameHook]
        private CloseButton btn_close;
        [FastAccessNameHook]
        private TextBase tf_title;
        [FastAccessNameHook]
        private TextBase tf_disclaimer;
        [FastAccessNameHook]
        private TextBase tf_currentLabel;
        [FastAccessNameHook]
        private TextBase tf_increasedLabel;
        [FastAccessNameHook]
        private ListBase list_currentRewards;
        [FastAccessNameHook]
        private ListBase list_increasedRewards;
        [FastAccessNameHook]
        private AgeGatingCheckbox mc_ignore;
        [FastAccessNameHook]
        private TextBase tf_ignore;
        [FastAccessNameHook]
        private IncentivizeButton btn_incentivize;
        /// <summary>
        /// OnPush fills these four properties. If Rewards is still null when focus arrives, the
        /// popup pops itself.
        /// </summary>
        [FastAccessNameHook]
        public List<LevelRewardData> Rewards { get; set; }
        [FastAccessNameHook]
        public float Multiplier { get; set; }
        [FastAccessNameHook]
        public Time IgnoreDuration { get; set; }
        [FastAccessNameHook]
        public Action<bool> IncentivizeCallback { get; set; }

        public VictoryIncentivizeRewards()
        {
            Name = "menu_doubleRewardIncentive";
            Mockup = "dh6_popup_doubleReward_01.png";
        }

        protected override void Init()
        {
            base.Init();
            
            // The 1330x918 size of this background is what the content is centred on at the end of
            // Init.
            NineSliceBase background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1330, 918){Name = "mc_background"};
            mc_content.AddChild(background);
            
            BitmapBase increaseBg = new BitmapBase(menuPopup.popup_doubleReward_frame) { Name = "mc_increaseBg", X = 698, Y = 263 };
            mc_content.AddChild(increaseBg);
            
            BitmapBase currentBg = new BitmapBase(menuPopup.popup_doubleReward_frame) { Name = "mc_currentBg", X = 85, Y = 263 };
            mc_content.AddChild(currentBg);

            BitmapBase arrow = new BitmapBase(menuGuild.guild_upgrade_arrow) { Name = "mc_arrow", X = 532, Y = 377 };
            mc_content.AddChild(arrow);

            // The label, icon and throbber offsets below are relative to the button, not to
            // mc_content.
            this.btn_incentivize = new IncentivizeButton(commonButton.btn_large) { Name = "btn_incentivize", X = 880, Y = 754 };
            btn_incentivize.Textfield.X = 10f;
            btn_incentivize.Textfield.Y = 52f;
            btn_incentivize.Textfield.Width = 225f;
            btn_incentivize.Label = LocalizationManager.FromStringID("menu.common_incentivize_watch_ad");
            btn_incentivize.IconIncentivize.ScaleX = btn_incentivize.IconIncentivize.ScaleY = 0.9f;
            btn_incentivize.IconIncentivize.X = 248f;
            btn_incentivize.IconIncentivize.Y = 20f;
            btn_incentivize.ThrobberY = 54;
            mc_content.AddChild(btn_incentivize);

            tf_ignore = new TextBase { Name = "tf_ignore", X = 195f, Y = 750f, Width = 670f, Height = 103f, FontName = "Roboto", FontSize = 30, TextColor = 0x9698F4, Align = TextFormatAlign.Left };
            mc_content.AddChild(tf_ignore);
            
            this.mc_ignore = new AgeGatingCheckbox() { Name = "mc_ignore", X = 84f, Y = 763f };
            mc_content.AddChild(mc_ignore);

            list_increasedRewards = new ListBase {Name = "list_increasedRewards", X = 878f, Y = 390f};
            // Both lists build rows on demand through their handlers once ItemCount is set in
            // OnFocusIn.
            list_increasedRewards.CreateItemFunction = IncreasedRewardItemCreationHandler;
            mc_content.AddChild(list_increasedRewards);
            
            list_currentRewards = new ListBase {Name = "list_currentRewards", X = 260f, Y = 390f};
            list_currentRewards.CreateItemFunction = CurrentRewardItemCreationHandler;
            mc_content.AddChild(list_currentRewards);

            tf_increasedLabel = new TextBase { Name = "tf_increasedLabel", X = 732f, Y = 328f, Width = 490f, FontName = "BebasNeue", FontSize = 50, TextColor = 0x65FA23, StringID = "menu.endscenario_incentivize_increased_label" };
            mc_content.AddChild(tf_increasedLabel);
            
            tf_currentLabel = new TextBase { Name = "tf_currentLabel", X = 122f, Y = 328f, Width = 490f, FontName = "BebasNeue", FontSize = 50, TextColor = 0xEAECF6, StringID = "menu.endscenario_incentivize_current_label" };
            mc_content.AddChild(tf_currentLabel);

            tf_disclaimer = new TextBase { Name = "tf_disclaimer", X = 122f, Y = 195f, Width = 1100f, FontName = "Roboto", FontSize = 35, TextColor = 0x9698F4, StringID = "menu.endscenario_incentivize_disclaimer" };
            mc_content.AddChild(tf_disclaimer);

            tf_title = new TextBase { Name = "tf_title", X = 142f, Y = 78f, Width = 1060f, FontName = "BebasNeue", FontSize = 80, TextColor = 0xEAECF6, Filters = TextColors.GetShadowByColor(0x5549F0, 3), StringID = "menu.endscenario_inceitivize_title" };
            mc_content.AddChild(tf_title);

            btn_close = new CloseButton(0.85f) { Name = "btn_close", X = 1250, Y = 83 };
            mc_content.AddChild(btn_close);

            // Centres the popup on the screen: on a 1920-wide master, (1920 - 1330) / 2 gives X =
            // 295.
            mc_content.X = ((Global.Master.Width - background.Width) / 2);
            mc_content.Y = ((Global.Master.Height - background.Height) / 2);
        }
        
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_incentivize.TouchEnd += IncentivizeTouchEndHandler;

            mc_ignore.TouchEnd += IgnoreTouchEndHandler;

            // The profile event is subscribed only while the popup is focused, and is removed
            // again in UnregisterFocusedListeners. A reward that arrives while the popup is
            // unfocused is therefore not handled here.
            Root.Profile.AdDoubleRewardReceived += AdDoubleRewardHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_incentivize.TouchEnd -= IncentivizeTouchEndHandler;

            mc_ignore.TouchEnd -= IgnoreTouchEndHandler;

            Root.Profile.AdDoubleRewardReceived -= AdDoubleRewardHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Any other parameter type leaves the properties as they were, which may be values
            // from an earlier push or null.
            if (e.Param is VictoryIncentivizeParams)
            {
                var iParam = e.Param as VictoryIncentivizeParams;
                Rewards = iParam.Rewards;
                Multiplier = iParam.Multiplier;
                IgnoreDuration = iParam.IgnoreDuration;
                IncentivizeCallback = iParam.IncentivizeCallback;
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Returning right after the pop keeps the code below from reading Count on a null
            // list.
            if (Rewards == null)
            {
                MenuStack.Pop();
                return;
            }

            var duration = TextUtilities.FormatTime(IgnoreDuration, true, true);
            tf_ignore.Text = LocalizationManager.ParseStringID("menu.endscenario_incentivize_ignore_label", duration);
            // Both lists get the same count, so the current and increased rows line up by index.
            list_currentRewards.ItemCount = list_increasedRewards.ItemCount = Rewards.Count;
            // The ignore box is cleared on every focus, so a choice made earlier does not carry
            // over.
            mc_ignore.Checked = false;
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            // The checkbox state is read only here, before the base pop, so only the final state
            // matters.
            if (mc_ignore.Checked)
            {
                Root.Profile.DisableAdRewardMultiplier();
            }
            base.OnPop(sender, e);
        }

        /// <summary>
        /// Toggling the checkbox only plays a sound.
        /// </summary>
        private void IgnoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_tabs");
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Closing counts as declining, so the caller receives false before the popup leaves.
            IncentivizeCallback?.Invoke(false);
            MenuStack.Pop();
        }

        private void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Disabling the button blocks repeat ad requests while one is pending.
            btn_incentivize.MouseEnabled = false;
            Root.GetBridge<LiveOpsBridge>().RequestAd("pointcut_endmission_double_reward", RequestAdCallback, btn_incentivize);
        }
        
        private void RequestAdCallback(Game.GameAdsComponent.AdsRequestResponse obj)
        {
            // The button is enabled again after any response, so after a timeout or error the player
            // can request the ad once more.
            btn_incentivize.MouseEnabled = true;
            // The menu may already be detached when the response arrives, so nothing that needs
            // Root runs then.
            if (Root == null)
                return;
            
            if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Success)
            {
                // A Success status alone is not enough. The callback gets true only when SubStatus
                // is RewardReceived, and the popup is popped either way.
                IncentivizeCallback?.Invoke(obj.SubStatus == Game.GameAdsComponent.AdRequestStatus.RewardReceived);
                MenuStack.Pop();
            }
            else if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                // On a timeout the popup stays open and an alert is shown, passing on the
                // response's TimeoutHandled value.
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
            else
            {
                // Every status other than Success or Timeout ends in a generic alert, and the
                // popup stays open.
                Root.UnknownAlert();
            }
        }

        /// <summary>
        /// Rows sit 106 units apart, so item 2 is at Y = 212. ElementAtOrDefault gives null past
        /// the end of the list, which leads to amount 0 and a null currency id.
        /// </summary>
        private DisplayObject CurrentRewardItemCreationHandler(int itemIndex, params object[] args)
        {
            return new VictoryIncentivizeCurrency(false)
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = (106*itemIndex),
                IconPath = PlayerProfile.CurrencyData.GetCurrencyIconPath(Rewards.ElementAtOrDefault(itemIndex)?.Id),
                CurrencyValue = Rewards.ElementAtOrDefault(itemIndex)?.Amount ?? 0
            };
        }

        /// <summary>
        /// The increased amount is Amount times Multiplier, rounded by Math.Round, which rounds
        /// midpoints to even: 5 × 2.5 = 12.5 becomes 12, and 3 × 2.5 = 7.5 becomes 8. A missing
        /// reward gives 0.
        /// </summary>
        private DisplayObject IncreasedRewardItemCreationHandler(int itemIndex, params object[] args)
        {
            return new VictoryIncentivizeCurrency(true)
            {
                Name = "item_" + itemIndex,
                X = 0,
                Y = (106 * itemIndex),
                IconPath = PlayerProfile.CurrencyData.GetCurrencyIconPath(Rewards.ElementAtOrDefault(itemIndex)?.Id),
                CurrencyValue = (int) Math.Round(Rewards.ElementAtOrDefault(itemIndex)?.Amount * Multiplier ?? 0)
            };
            
        }

        /// <summary>
        /// Overwrites Rewards and Multiplier with three sample currencies at multiplier 2.
        /// Rendered, these would show 100, 2 and 5 beside 200, 4 and 10.
        /// </summary>
        private void DebugBuildFakeRewards()
        {
            Multiplier = 2.0f;
            Rewards = new List<LevelRewardData>
            {
                new CurrencyReward { Id = "Soft", Amount = 100 },
                new CurrencyReward { Id = "Hard", Amount = 2 },
                new CurrencyReward { Id = "Energy", Amount = 5 },
            };
        }

        /// <summary>
        /// This path ends the "WaitForAdReward" throbber transaction and always reports true,
        /// whatever RequestAdCallback reported. Because RequestAdCallback can also invoke the
        /// callback and pop, the caller may receive more than one result.
        /// </summary>
        private void AdDoubleRewardHandler()
        {
            if (Root == null)
                return;
            
            Root.GetControl<Throbber>().TransactionEnd("WaitForAdReward");
            IncentivizeCallback?.Invoke(true);
            MenuStack.Pop();
        }
    }
}
