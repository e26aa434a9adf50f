/*
 * Shows a popup that offers to multiply a victory's rewards. Each reward is listed twice: once at
 * its current amount and once multiplied by Multiplier. OnPush stores the rewards, multiplier,
 * ignore duration, callback and level data from the push parameter. OnFocusIn then sizes both
 * lists from that data, and the list item factories read it back by index. The claim button starts
 * a throbber transaction and calls the profile's double-reward request. The response handler ends
 * the transaction, reports the outcome through AdsReplacementCallback, and pops the menu when the
 * reward counts as received. OnPop applies the "ignore" checkbox by disabling the multiplier
 * offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.ActionResult
{
	public class VictoryAdsReplacementRewards : PopUpMenu
	{
		/// <summary>
		/// Both lists are built from this one list by index, so row N on the left and row N on the
		/// right always describe the same reward.
		/// </summary>
		public List<LevelRewardData> Rewards { get; set; }
		/// <summary>
		/// Applied only to the increased list, and rounded to an integer per row.
		/// </summary>
		public float Multiplier { get; set; }
		public Time IgnoreDuration { get; set; }
		/// <summary>
		/// Receives true when the reward counts as received, and false when the popup is closed
		/// with the close button.
		/// </summary>
		public Action<bool> AdsReplacementCallback { get; set; }

        private CloseButton btn_close;
        private TextBase tf_title;
		private TextBase tf_disclaimer;
		private TextBase tf_currentLabel;
		private TextBase tf_increasedLabel;
		private ListBase list_currentRewards;
		private ListBase list_increasedRewards;
		private AgeGatingCheckbox mc_ignore;
		private TextBase tf_ignore;
		private AdsReplacementButton btn_adsReplacement;
		private SimpleButton btn_cheatAdsReplacement;
		private PlayerProfileBridge _playerProfileBridge;
		private GameCrmComponent _crmComponent;

		/// <summary>
		/// Set only from the push parameter, and passed unchanged to the profile's double-reward
		/// request.
		/// </summary>
		LevelData lvlData;

		public VictoryAdsReplacementRewards()
		{
			Name = "menu_doubleRewardIncentive";
			Mockup = "dh6_popup_doubleReward_01.png";
		}

		protected override void Init()
		{
			base.Init();

			// When World.CRM is null, the null-conditional yields null, so the field is null
			// rather than the call throwing.
			_crmComponent = (GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>();
			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();

			#region Background
			// The 1330 x 918 size set here is read again at the end of Init to centre the whole
			// content.
			NineSliceBase mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1330f, 918f, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			BitmapBase mc_increaseBg = new BitmapBase(Assets.menuPopup.popup_doubleReward_frame);
			mc_increaseBg.Name = "mc_increaseBg";
			mc_increaseBg.X = 698;
			mc_increaseBg.Y = 263;
			mc_content.AddChild(mc_increaseBg);
			
			BitmapBase mc_currentBg = new BitmapBase(Assets.menuPopup.popup_doubleReward_frame);
			mc_currentBg.Name = "mc_currentBg";
			mc_currentBg.X = 85;
			mc_currentBg.Y = 263;
			mc_content.AddChild(mc_currentBg);
			
			BitmapBase mc_arrow = new BitmapBase(Assets.menuGuild.guild_upgrade_arrow);
			mc_arrow.Name = "mc_arrow";
			mc_arrow.X = 532;
			mc_arrow.Y = 377;
			mc_content.AddChild(mc_arrow);
			#endregion

			btn_adsReplacement = new AdsReplacementButton(Assets.commonButton.btn_large);
			btn_adsReplacement.Name = "btn_adsReplacement";
			btn_adsReplacement.X = 880;
			btn_adsReplacement.Y = 754f;
            btn_adsReplacement.Textfield.Y = 52;
            btn_adsReplacement.LabelID = "china.endscenario_incentivize_free_btn";
            // Runs after LabelID is set, so TextWidth measures the real label. For example, a 400
            // px wide button with a 200 px wide label gives X = (400 - 200) * 0.5 = 100, which
            // centres the label.
            btn_adsReplacement.Textfield.X = (btn_adsReplacement.Width - btn_adsReplacement.Textfield.TextWidth) * 0.5f;
            btn_adsReplacement.IconAdsReplacement.Visible = false;
			mc_content.AddChild (btn_adsReplacement);

			tf_ignore = new TextBase();
			tf_ignore.Name = "tf_ignore";
			tf_ignore.X = 195;
			tf_ignore.Y = 750;
			tf_ignore.Width = 670;
			tf_ignore.Height = 103;
			tf_ignore.FontName = "Roboto";
			tf_ignore.FontSize = 30;
			tf_ignore.TextColor = 0x9698F4;
			tf_ignore.Align = TextFormatAlign.LEFT;
            mc_content.AddChild(tf_ignore);

			mc_ignore = new AgeGatingCheckbox();
			mc_ignore.Name = "mc_ignore";
			mc_ignore.X = 84f;
			mc_ignore.Y = 763f;
			mc_content.AddChild(mc_ignore);

			list_increasedRewards = new ListBase();
			list_increasedRewards.Name = "list_increasedRewards";
			list_increasedRewards.X = 878;
			list_increasedRewards.Y = 390;
			list_increasedRewards.CreateItemFunction = IncreasedRewardItemCreationHandler;
			mc_content.AddChild(list_increasedRewards);

			list_currentRewards = new ListBase();
			list_currentRewards.Name = "list_currentRewards";
			list_currentRewards.X = 260;
			list_currentRewards.Y = 390;
			list_currentRewards.CreateItemFunction = CurrentRewardItemCreationHandler;
			mc_content.AddChild(list_currentRewards);

			tf_increasedLabel = new TextBase();
			tf_increasedLabel.Name = "tf_increasedLabel";
			tf_increasedLabel.X = 732;
			tf_increasedLabel.Y = 328;
			tf_increasedLabel.Width = 490;
			tf_increasedLabel.FontName = "BebasNeue";
			tf_increasedLabel.FontSize = 50;
			tf_increasedLabel.TextColor = 0x65FA23;
			tf_increasedLabel.StringID = "menu.endscenario_incentivize_increased_label";
			mc_content.AddChild(tf_increasedLabel);

			tf_currentLabel = new TextBase();
			tf_currentLabel.Name = "tf_currentLabel";
			tf_currentLabel.X = 122;
			tf_currentLabel.Y = 328;
			tf_currentLabel.Width = 490;
			tf_currentLabel.FontName = "BebasNeue";
			tf_currentLabel.FontSize = 50;
			tf_currentLabel.TextColor = 0xEAECF6;
			tf_currentLabel.StringID = "menu.endscenario_incentivize_current_label";
			mc_content.AddChild(tf_currentLabel);

			tf_disclaimer = new TextBase();
			tf_disclaimer.Name = "tf_disclaimer";
			tf_disclaimer.X = 122;
			tf_disclaimer.Y = 100;
			tf_disclaimer.Width = 1000;
			tf_disclaimer.Height = 200;
			tf_disclaimer.FontName = "Roboto";
			tf_disclaimer.FontSize = 35;
			tf_disclaimer.TextColor = 0x9698F4;
			tf_disclaimer.VAlign = TextFormatVAlign.MIDDLE;
			tf_disclaimer.Multiline = true;
			tf_disclaimer.TextColor = 0x8AAEEA;
            // Formats the remaining DoubleRewards counter into the body text. Init builds this
            // text only once, so the response handler reformats it after each request.
            tf_disclaimer.StringID = LocalizationManager.ParseStringID("china.endscenario_incentivize_free_body", _playerProfileBridge.Profile.AdsReplacementUserDetails.DoubleRewards.Counter.ToString());
			mc_content.AddChild(tf_disclaimer);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 142;
			tf_title.Y = 78;
			tf_title.Width = 1060;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 0xEAECF6;
			tf_title.Filters = TextColors.LightBlueShadowLarge;
			tf_title.StringID = "menu.endscenario_inceitivize_title";
			mc_content.AddChild(tf_title);

			btn_close = new CloseButton(0.85f);
			btn_close.Name = "btn_close";
			btn_close.X = 1250;
			btn_close.Y = 83;
			mc_content.AddChild(btn_close);

			// Centres the content on the master stage. For example, a 1920 px wide stage gives X =
			// (1920 - 1330) * 0.5 = 295.
			mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
			mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// These handlers are attached only while the menu has focus, and
			// UnregisterFocusedListeners removes exactly the same three.
			btn_close.TouchEnd += CloseTouchEndHandler;
			mc_ignore.TouchEnd += IgnoreTouchEndHandler;
			btn_adsReplacement.TouchEnd += AdsReplacementTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_close.TouchEnd -= CloseTouchEndHandler;
			mc_ignore.TouchEnd -= IgnoreTouchEndHandler;
			btn_adsReplacement.TouchEnd -= AdsReplacementTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			// If the parameter is some other type, the properties keep whatever values they
			// already held. On a first push this leaves Rewards null, and OnFocusIn then pops the
			// menu.
			if (e.Param is VictoryAdsReplacementParams)
			{
				var incentivizeParams = e.Param as VictoryAdsReplacementParams;
				Rewards = incentivizeParams.Rewards;
				Multiplier = incentivizeParams.Multiplier;
				IgnoreDuration = incentivizeParams.IgnoreDuration;
				AdsReplacementCallback = incentivizeParams.AdsReplacementCallback;
				lvlData = incentivizeParams.lvlData;
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Without rewards there is nothing to list, so the menu removes itself before touching
			// any controls.
			if (Rewards == null)
			{
				MenuStack.Pop();
				return;
			}

			string ignoreDurationText = TextUtilities.FormatTime(IgnoreDuration, true, true);
			tf_ignore.Text = LocalizationManager.ParseStringID("menu.endscenario_incentivize_ignore_label", ignoreDurationText);

			// Setting both counts to the same value keeps the current and increased rows paired
			// one to one.
			list_currentRewards.ItemCount = list_increasedRewards.ItemCount = Rewards.Count;

			// Cleared on every focus-in, so a choice made earlier does not carry into a new
			// showing.
			mc_ignore.Checked = false;
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			// Checked on every pop, whether it came from the close button or from a received
			// reward, and before the base pop runs.
			if (mc_ignore.Checked)
			{
				Root.Profile.DisableAdsReplacementRewardMultiplier();
			}

			base.OnPop(sender, e);
		}

		private void IgnoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Only plays a sound; the checked state itself is read later, in OnPop.
			SoundBridge soundBridge = Root.GetBridge<SoundBridge>();
			soundBridge.PlaySFX("sfx_ui_tabs");
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Reports "no reward" first, then pops; OnPop still honours the ignore checkbox.
			AdsReplacementCallback?.Invoke(false);
			MenuStack.Pop();
		}

        private void AdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The transaction is keyed "GetDoubleReward", and each branch of the response handler
            // ends it with the same key so the throbber is released.
            Root.GetControl<Throbber>().TransactionBegin("GetDoubleReward", btn_adsReplacement, true);

            // The request completes asynchronously, and its outcome arrives in
            // WaitForAdsReplacementDoubleRewardsReponse.
            _playerProfileBridge.Profile.AdsReplacementDoubleRewards(lvlData, WaitForAdsReplacementDoubleRewardsReponse);
        }

        private void WaitForAdsReplacementDoubleRewardsReponse(AdsReplacementResponse response)
        {
            // Runs before the status check, so the counter shown in the disclaimer also updates
            // when the request fails and the popup stays open.
            tf_disclaimer.StringID = LocalizationManager.ParseStringID("china.endscenario_incentivize_free_body",
                _playerProfileBridge.Profile.AdsReplacementUserDetails.DoubleRewards.Counter.ToString());

            // On success, the callback gets true only when SubStatus is RewardReceived; any other
            // sub-status reports false, but the popup still closes.
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                AdsReplacementCallback?.Invoke(response.SubStatus == AdsReplacementResponse.ReceivedStatus.RewardReceived);
                Root.GetControl<Throbber>().TransactionEnd("GetDoubleReward");

                MenuStack.Pop();
            }
            else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                // A failure status whose sub-status says the reward was received is handled like a
                // granted reward: the callback gets true and the popup closes.
                if (response.SubStatus == AdsReplacementResponse.ReceivedStatus.RewardReceived)
                {
                    AdsReplacementCallback?.Invoke(true);
                    Root.GetControl<Throbber>().TransactionEnd("GetDoubleReward");

                    MenuStack.Pop();
                }
                else
                {
                    // For any other failure, a timeout alert is shown and the popup stays open, so
                    // the player can retry or close it.
                    Root.TimeoutAlert(true, null, null, false);
                    Root.GetControl<Throbber>().TransactionEnd("GetDoubleReward");
                }
            }
            else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                Root.UnknownAlert(false, null);
                Root.GetControl<Throbber>().TransactionEnd("GetDoubleReward");
            }
            else
            {
                // Any remaining status shows a generic alert and leaves the popup open.
                Root.UnknownAlert(false, null);
                Root.GetControl<Throbber>().TransactionEnd("GetDoubleReward");
            }
        }

        /// <summary>
        /// ElementAtOrDefault returns null for an index past the end of the list, so the icon
        /// lookup gets a null Id and the value falls back to 0. Rows are stacked 106 px apart, so
        /// index 2 sits at Y = 212.
        /// </summary>
        private DisplayObject CurrentRewardItemCreationHandler(int itemIndex, params object[] args)
		{
			return new VictoryIncentivizeCurrency(false)
			{
				Name = "item_" + itemIndex,
                X = 0,
                Y = 106 * itemIndex,
                IconPath = CurrencyData.GetCurrencyIconPath(Rewards.ElementAtOrDefault(itemIndex)?.Id),
                CurrencyValue = Rewards.ElementAtOrDefault(itemIndex)?.Amount ?? 0
			};
		}

		private DisplayObject IncreasedRewardItemCreationHandler(int itemIndex, params object[] args)
		{
			return new VictoryIncentivizeCurrency(true)
			{
				Name = "item_" + itemIndex,
                X = 0,
                Y = 106 * itemIndex,
                IconPath = CurrencyData.GetCurrencyIconPath(Rewards.ElementAtOrDefault(itemIndex)?.Id),
                CurrencyValue = (int)Math.Round((Rewards.ElementAtOrDefault(itemIndex)?.Amount * Multiplier) ?? 0),
            };
        }

		private void DebugBuildFakeRewards()
		{
			// Fills the popup's data with three sample currency rewards at a multiplier of 2,
			// which would make the increased list show 200, 4 and 10.
			Multiplier = 2;
			Rewards = new List<LevelRewardData>
			{
				new CurrencyReward() { Id = "Soft", Amount = 100 },
				new CurrencyReward() { Id = "Hard", Amount = 2 },
				new CurrencyReward() { Id = "Energy", Amount = 5 }
			};
		}
	}
}
