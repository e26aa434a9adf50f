/*
 * Shows one rival entry in an arena list: a portrait, name, level and two rewards, or a lock
 * panel, plus one of three buttons that share the same spot. Assigning RivalVO calls
 * RefreshDisplay, which fills in the content or the lock panel. RefreshCooldown then compares the
 * rival's next available time with a server time to choose between the battle button and a
 * countdown with an ad-based button. The owner calls RefreshCooldown, and the countdown calls it
 * again when it ends. Button taps go to the owner through delegate properties, and Dispose removes
 * the handlers and callbacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Utils;

namespace UserInterface.Menus.Arena.Controls
{
	public class RivalItem : Sprite
	{
		/// <summary>
		/// Signature for all three tap callbacks: they receive the current RivalVO and this item's
		/// ItemIndex, so one owner handler can serve every row.
		/// </summary>
		public delegate void RivalPushButton(RivalVO rivalVo, int itemIndex);

		private RivalVO _rivalVO;

		private Sprite mc_locked;

		private Sprite mc_content;

		private AssetBase mc_portrait;

		private TextBase tf_locked;

		private TextBase tf_rivalName;

		private TextBase tf_rivalLevel;

		private Sprite mc_rewardsHolder;

		private TextBase tf_firstReward;

		private TextBase tf_secondReward;

		private ImageLoaderBase mc_firstReward;

		private ImageLoaderBase mc_secondReward;

		private TextBase tf_refreshLabel;

		private TimerText tf_refreshTime;

		private PurchaseButton2 btn_battle;

		private IncentivizeButton btn_incentivize;

		private AdsReplacementButton btn_adsReplacement;

		private BitmapBase mc_background;

		/// <summary>
		/// Set by the owner. Each one stays null until it is assigned, and a tap with no callback
		/// does nothing.
		/// </summary>
		public RivalPushButton BattleMethod { get; set; }

		public RivalPushButton IncentivizeMethod { get; set; }

		public RivalPushButton AdsReplacementMethod { get; set; }

		/// <summary>
		/// Written as a side effect of RefreshCooldown and forced false by RefreshDisplay for
		/// locked rivals; it is not derived on read.
		/// </summary>
		public bool IsAvailable { get; set; }

		public int ItemIndex { get; set; }

		/// <summary>
		/// Cached once in the constructor from the background frame. UpdateLocalBounds returns it,
		/// so the reported size does not follow later changes in which children are visible.
		/// </summary>
		private Rectangle boundsRect { get; set; }

		public RivalVO RivalVO
		{
			get
			{
				return _rivalVO;
			}
			set
			{
				_rivalVO = value;
				// Only fills content; battle, incentive and ads-replacement visibility for an
				// unlocked rival is decided by a separate RefreshCooldown call.
				RefreshDisplay();
			}
		}

		public IncentivizeButton ButtonIncentivize => btn_incentivize;

		public AdsReplacementButton ButtonAdsReplacement => btn_adsReplacement;

		public SimpleButton ButtonBattle => btn_battle;

		public RivalItem()
		{
			// Added first so that later children draw over the frame.
			mc_background = new BitmapBase(UserInterface.Assets.menuRivals.challenger_frame)
			{
				Name = "mc_background"
			};
			AddChild(mc_background);
			// Holds everything shown for an unlocked rival, so the locked state can hide it all
			// with one Visible flag.
			mc_content = new Sprite
			{
				Name = "mc_holder"
			};
			AddChild(mc_content);
			tf_refreshTime = new TimerText
			{
				Name = "tf_refreshTime",
				X = 710f,
				Y = 65f,
				Width = 326f,
				IsRewinding = true
			};
			tf_refreshTime.Textfield.FontName = "BebasNeue";
			tf_refreshTime.Textfield.FontSize = 50;
			tf_refreshTime.Textfield.TextColor = 0xEAECF6u;
			tf_refreshTime.Textfield.UseDefaultShadow = false;
			mc_content.AddChild(tf_refreshTime);
			tf_refreshLabel = new TextBase
			{
				Name = "tf_refreshLabel",
				X = 715f,
				Y = 35f,
				Width = 326f,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4u,
				UseDefaultShadow = false,
				StringID = "menu.shop_blackmarket_refresh_in"
			};
			mc_content.AddChild(tf_refreshLabel);
			// Reward icons and amounts use coordinates relative to this holder, not to the item.
			mc_rewardsHolder = new Sprite
			{
				Name = "mc_rewardsHolder",
				X = 420f,
				Y = 15f
			};
			mc_content.AddChild(mc_rewardsHolder);
			BitmapBase child = new BitmapBase(UserInterface.Assets.menuRivals.rivals_frame_rewards)
			{
				Name = "mc_background"
			};
			mc_rewardsHolder.AddChild(child);
			mc_secondReward = new ImageLoaderBase(-40f, -40f, 80f, 80f)
			{
				Name = "mc_secondReward",
				X = 228f,
				Y = 48f
			};
			mc_rewardsHolder.AddChild(mc_secondReward);
			mc_firstReward = new ImageLoaderBase(-60f, -60f, 120f, 120f)
			{
				Name = "mc_firstReward",
				X = 76f,
				Y = 46f
			};
			mc_rewardsHolder.AddChild(mc_firstReward);
			tf_secondReward = new TextBase
			{
				Name = "tf_secondReward",
				X = 272f,
				Y = 46f,
				Width = 60f,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0x9698F4u,
				UseDefaultShadow = false,
				Align = TextFormatAlign.LEFT
			};
			mc_rewardsHolder.AddChild(tf_secondReward);
			tf_firstReward = new TextBase
			{
				Name = "tf_firstReward",
				X = 126f,
				Y = 46f,
				Width = 60f,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0x9698F4u,
				UseDefaultShadow = false,
				Align = TextFormatAlign.LEFT
			};
			mc_rewardsHolder.AddChild(tf_firstReward);
			tf_rivalLevel = new TextBase
			{
				Name = "tf_userLevel",
				X = 164f,
				Y = 84f,
				Width = 252f,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4u,
				UseDefaultShadow = false,
				Align = TextFormatAlign.LEFT
			};
			mc_content.AddChild(tf_rivalLevel);
			tf_rivalName = new TextBase
			{
				Name = "tf_userName",
				X = 162f,
				Y = 45f,
				Width = 252f,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xEAECF6u,
				UseDefaultShadow = false,
				IsUpperCase = true,
				Align = TextFormatAlign.LEFT
			};
			mc_content.AddChild(tf_rivalName);
			mc_portrait = new AssetBase
			{
				Name = "mc_portrait",
				X = 8f,
				Y = 4f
			};
			mc_content.AddChild(mc_portrait);
			// The battle, incentive and ads-replacement buttons all sit at 972,18 and overlap;
			// RefreshCooldown keeps at most one of them visible.
			btn_battle = new PurchaseButton2(70, 70, 0, 10)
			{
				Name = "btn_battle",
				X = 972f,
				Y = 18f
			};
			btn_battle.AssetBackground.ScaleX = 0.7f;
			btn_battle.AssetBackground.ScaleY = 0.7f;
			btn_battle.HeightBoundRatio = 0.74f;
			btn_battle.ResetBounds();
			// Chained assignment: both the label and the cost text get Y = 45.
			btn_battle.CostAsset.Y = (btn_battle.LabelAsset.Y = 45f);
			btn_battle.LabelFontSize = 50;
			btn_battle.CostFontSize = 50;
			btn_battle.CurrencyId = "EnergyPVP";
			btn_battle.Label = LocalizationManager.FromStringID("menu.common_btn_battle");
			AddChild(btn_battle);
			btn_battle.Cost = 1f;
			btn_incentivize = new IncentivizeButton
			{
				Name = "btn_incentivize",
				X = 972f,
				Y = 18f,
				ScaleX = 0.7f,
				ScaleY = 0.7f,
				ShowRefreshIcon = true,
				LabelID = "menu.common_incentivize_watch_ad",
				Visible = false,
				Pointcut = "pointcut_skip_challenger"
			};
			AddChild(btn_incentivize);
			btn_adsReplacement = new AdsReplacementButton
			{
				Name = "btn_AdsReplacement",
				X = 972f,
				Y = 18f
			};
			btn_adsReplacement.Textfield.FontSize = 68;
			btn_adsReplacement.Textfield.Width = 450f;
			btn_adsReplacement.LabelID = "menu.common_btn_refresh";
			btn_adsReplacement.ScaleX = 0.7f;
			btn_adsReplacement.ScaleY = 0.7f;
			btn_adsReplacement.IconRefresh.Y = 17f;
			btn_adsReplacement.IconRefresh.ScaleX = (btn_adsReplacement.IconRefresh.ScaleY = 1.8f);
			btn_adsReplacement.ShowRefreshIconIVAds = true;
			btn_adsReplacement.Visible = false;
			AddChild(btn_adsReplacement);
			mc_locked = new Sprite
			{
				Name = "mc_locked"
			};
			AddChild(mc_locked);
			new BitmapBase(UserInterface.Assets.menuRivals.rivals_icon_locked)
			{
				Name = "mc_lockIcon",
				X = 67f,
				Y = 63f
			}.Center(0.5f);
			// Its height is taken from the background so the lock message spans the full frame.
			tf_locked = new TextBase
			{
				Name = "tf_locked",
				X = 155f,
				Y = 0f,
				Width = 800f,
				Height = mc_background.Height,
				MouseEnabled = false,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0x9698F4u,
				UseDefaultShadow = false,
				IsUpperCase = true,
				Align = TextFormatAlign.LEFT
			};
			mc_locked.AddChild(tf_locked);
			// Measured after every child is added, in this item's own coordinate space.
			boundsRect = mc_background.GetBounds(this);
			btn_battle.TouchEnd += OnBattleTouchEndHandler;
			btn_incentivize.TouchEnd += OnIncentivizeTouchEndHandler;
			btn_adsReplacement.TouchEnd += OnAdsReplacementTouchEndHandler;
			// When the countdown finishes, the handler re-runs RefreshCooldown, which moves the
			// item into the available state.
			tf_refreshTime.TimerComplete += onTimerCompleteHandler;
		}

		private void OnIncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			IncentivizeMethod?.Invoke(RivalVO, ItemIndex);
		}

		private void OnAdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			AdsReplacementMethod?.Invoke(RivalVO, ItemIndex);
		}

		private void OnBattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			BattleMethod?.Invoke(RivalVO, ItemIndex);
		}

		private void onTimerCompleteHandler(object sender, object param)
		{
			// If the item is not attached under a root, there is no profile to read server time
			// from, so the state stays as it was until the owner refreshes it.
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			if (root != null)
			{
				RefreshCooldown(root.Profile.GetServerTime());
			}
		}

		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			if (!DisplayObjectUtilities.IsDisplayObjectOrChildOf((DisplayObject)sender, btn_battle) && !DisplayObjectUtilities.IsDisplayObjectOrChildOf((DisplayObject)sender, btn_incentivize))
			{
				touchEvent.StopImmediatePropaggation();
			}
		}

		/// <summary>
		/// Unhooks the handlers wired in the constructor and drops the owner's callbacks so the
		/// owner is no longer referenced.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			tf_refreshTime.TimerComplete -= onTimerCompleteHandler;
			btn_battle.TouchEnd -= OnBattleTouchEndHandler;
			btn_incentivize.TouchEnd -= OnIncentivizeTouchEndHandler;
			btn_adsReplacement.TouchEnd -= OnAdsReplacementTouchEndHandler;
			BattleMethod = null;
			IncentivizeMethod = null;
			AdsReplacementMethod = null;
		}

		/// <summary>
		/// Does nothing until a RivalVO is set. The caller passes server time, not device time,
		/// because NextAvailableTime is compared against it.
		/// </summary>
		public void RefreshCooldown(DateTime serverTime)
		{
			if (RivalVO == null)
			{
				return;
			}
			// The assignment inside the condition stores availability. The comparison is strict,
			// so a time equal to serverTime still counts as cooling down.
			if (IsAvailable = RivalVO.NextAvailableTime < serverTime)
			{
				// Shown only when IsLocked is false, so a locked rival never shows a battle button
				// even when it is available.
				btn_battle.Visible = RivalVO?.IsLocked == false;
				btn_incentivize.Visible = false;
				btn_adsReplacement.Visible = false;
				tf_refreshLabel.Visible = false;
				tf_refreshTime.Visible = false;
				// Zeroing and pausing the countdown keeps it from completing again while the rival
				// is available.
				tf_refreshTime.Timer = Time.Zero;
				tf_refreshTime.PauseTimer();
				return;
			}
			btn_battle.Visible = false;
			btn_incentivize.Visible = RivalVO?.IsLocked == false;
			// If the CRM component reports ads replacement enabled, the ads-replacement button
			// takes the incentive button's place; a missing CRM or component counts as disabled.
			if (((GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>())?.IsAdsReplacementEnabled() ?? false)
			{
				btn_incentivize.Visible = false;
				btn_adsReplacement.Visible = RivalVO?.IsLocked == false;
			}
			tf_refreshLabel.Visible = true;
			tf_refreshTime.Visible = true;
			// Remaining cooldown in milliseconds, e.g. next available 12:05:00 with server time
			// 12:04:30 gives 30000 ms, after which TimerComplete fires.
			tf_refreshTime.Timer = Time.FromMilliseconds((float)(RivalVO.NextAvailableTime - serverTime).TotalMilliseconds);
			tf_refreshTime.ResumeTimer();
		}

		/// <summary>
		/// Does nothing while RivalVO is null. Otherwise it switches between the locked panel and
		/// the content panel and fills in whichever one is shown.
		/// </summary>
		public void RefreshDisplay()
		{
			if (RivalVO == null)
			{
				return;
			}
			// The locked state hides all three buttons and shows the unlock level in place of the
			// content.
			if (RivalVO.IsLocked)
			{
				mc_background.Img = UserInterface.Assets.menuRivals.challenger_frame_off;
				tf_locked.Text = LocalizationManager.ParseStringID("menu.challengers_unlocks_at_level", new Dictionary<string, object>
				{
					{
						"level",
						RivalVO.UnlockLevel
					}
				});
				mc_locked.Visible = true;
				mc_content.Visible = false;
				tf_refreshTime.Timer = Time.Zero;
				btn_battle.Visible = false;
				btn_incentivize.Visible = false;
				btn_adsReplacement.Visible = false;
				IsAvailable = false;
				return;
			}
			mc_background.Img = UserInterface.Assets.menuRivals.challenger_frame;
			mc_locked.Visible = false;
			mc_content.Visible = true;
			// Checks for the avatar under the loaded-assets path first. Only a found avatar is
			// resized to 118x118; the placeholder keeps its own size.
			if (mc_portrait.Exists($"./_loaded/{RivalVO.Avatar}"))
			{
				mc_portrait.LoadBitmap($"./_loaded/{RivalVO.Avatar}");
				mc_portrait.Width = 118f;
				mc_portrait.Height = 118f;
			}
			else
			{
				mc_portrait.LoadBitmap($"./_loaded/{"heroPortraits/"}placeholder/default_water.png");
			}
			tf_rivalName.StringID = RivalVO.NameStrId;
			tf_rivalLevel.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + RivalVO.Level;
			// Expects at least two rewards: entries 0 and 1 are read without a length check and
			// fill the first and second icon and amount.
			mc_firstReward.ImagePath = Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(RivalVO.Rewards[0].Id);
			mc_secondReward.ImagePath = Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(RivalVO.Rewards[1].Id);
			tf_firstReward.Text = RivalVO.Rewards[0].Amount.ToString();
			tf_secondReward.Text = RivalVO.Rewards[1].Amount.ToString();
		}

		/// <summary>
		/// Returns the cached frame bounds in place of measuring the current children.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return boundsRect;
		}
	}
}
