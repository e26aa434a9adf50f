/*
 * Shows the full-screen result screen after a lost MOBA match: the loss rewards, the weekly caps,
 * the Elo change and the champion XP gain, then a progression panel, before moving on to the score
 * menu. OnPush stores the reward arguments, and the first OnFocusIn builds BasicRewards and starts
 * PlayIntroAnimation. That intro chains through timed tweens to OnIntroStep2, which builds the
 * score and champion widgets and runs the XP bar, and then to OnIntroStep3, which slides in the
 * champion panel, the reward list and the buttons. The reward list reads BasicRewards by item
 * index, so the three entries must stay in the order they are added. Emblem VFX instances are
 * tracked in list_vfxInstances until ReleaseVFX gives them back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Menus.ActionResult
{
	public class MobaDefeat : MenuBase, IVFXPlayable
	{
		/// <summary>
		/// True while the looped XP-increase sound started by PlayExpAnimation is running, so
		/// chained level-up tweens don't start it again; the completion handler clears it when the
		/// tween chain ends.
		/// </summary>
		private bool _isExpSFXPlaying;
		private PlayerProfileBridge _playerProfileBridge;
		/// <summary>
		/// Null when the menu was pushed without reward arguments; several branches then fall back
		/// to the static "Lose" reward data or treat the Elo change as 0.
		/// </summary>
		private Game.PlayerProfileComponent.MobaRewardEventArgs _mobaRewardArgs;
		private ITween tween_timer;
		private ArenaScoreItem mc_mobaScore;
		private VictoryRewardChampionItem mc_champion;
		private Sprite mc_titleHolder;
		private TextBase tf_rewardsLabel;
		private TextBase tf_defeat;
		private TextBase tf_defeatDeco;
		private Sprite mc_decotitleHolder;
		private TextBase tf_decoDefeat;
		private TextBase tf_continue;
		private ListBase list_rewards;
		private Sprite mc_championHolder;
		private Sprite mc_buttonHolder;
		private SimpleButton btn_continue;
		private SimpleButton btn_pvpShop;
		private MobaProgression mc_mobaProgression;
		private Ixtarex.Engine.UI.Flash.Media.WorldDisplay mc_vfxHolder;
		/// <summary>
		/// VFX instances requested with NoAutoRelease, kept here so ReleaseVFX can hand each one
		/// back to the manager.
		/// </summary>
		private List<Ixtarex.Engine.UI.VFX.VFX> list_vfxInstances;
		public Ixtarex.Engine.UI.VFX.VFXManager VfxManager { get { return Root?.VfxManager; } set { } }
		public List<LevelRewardData> BasicRewards { get; set; }

		public MobaDefeat ()
		{
			Name = "menu_mobaDefeat";
			Mockup = "";
			ShowFreemiumBar = false;
			IsFullScreen = true;
			BackgroundType = BackgroundType.Default;
			// Turned on again when the intro timer ends and off again in OnIntroStep3.
			RootManager.IsShowClickAnywhere = false;
		}

		protected override void Init ()
		{
			base.Init ();

			// Children are added in draw order on this Flash-style display list, so the VFX holder
			// added first sits behind every other element.
			mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay () {
				Name = "mc_vfxHolder"
			};
			AddChild (mc_vfxHolder);

			list_vfxInstances = new List<Ixtarex.Engine.UI.VFX.VFX> ();

			mc_titleHolder = new Sprite () {
				Name = "mc_titleHolder",
				MouseEnabled = false,
				MouseChildren = false,
				X = Global.Master.Center.X,
				Y = 250,
				Visible = false
			};
			AddChild (mc_titleHolder);

			tf_rewardsLabel = new TextBase () {
				Name = "tf_missionName",
				X = -(512),
				Y = 104,
				FontName = "Roboto-Bold",
				FontSize = 36,
				TextColor = 0xd0d6f5,
				Width = 1024,
				IsUpperCase = true,
				StringID = "menu.mobarewards_subtitle_rewards",
				Visible = false,
				Filters = TextColors.BasicShadow
			};
			mc_titleHolder.AddChild (tf_rewardsLabel);

			// The glowing copy of the title starts at alpha 0 under tf_defeat and is faded in by
			// PlayTitleAnimation.
			tf_defeatDeco = new TextBase () {
				Name = "tf_defeatDeco",
				X = -(512),
				Y = -6,
				FontName = "BebasNeue",
				FontSize = 200,
				TextColor = 0xffdbbb,
				Width = 1024,
				StringID = "menu.endscenario_defeat",
				Filters = new[] {
					new Ixtarex.Engine.UI.Flash.Filters.GlowFilter (Ixtarex.Engine.Color32.FromARGB (0xccf6d5b6), 64f, 32f),
				},
				Alpha = 0f
			};
			mc_titleHolder.AddChild (tf_defeatDeco);

			tf_defeat = new TextBase () {
				Name = "tf_defeat",
				X = -(512),
				Y = -6,
				FontName = "BebasNeue",
				FontSize = 200,
				TextColor = 0xffdbbb,
				Width = 1024,
				Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { new Ixtarex.Engine.UI.Flash.Filters.GlowFilter (Ixtarex.Engine.Color32.FromARGB (0xbbf6d5b6), 48f, 24f) },
				StringID = "menu.endscenario_defeat"
			};
			mc_titleHolder.AddChild (tf_defeat);

			// This second title holder is kept hidden: PlayTitleAnimation and OnIntroStep3 both
			// set it invisible.
			mc_decotitleHolder = new Sprite () {
				Name = "mc_decotitleHolder",
				MouseEnabled = false,
				MouseChildren = false,
				X = Global.Master.Center.X,
				Y = 250,
				Visible = false
			};
			AddChild (mc_decotitleHolder);

			tf_decoDefeat = new TextBase () {
				Name = "tf_decoDefeat",
				X = -(512),
				Y = -6,
				FontName = "BebasNeue",
				FontSize = 200,
				TextColor = 0xffdbbb,
				Width = 1024,
				Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { new Ixtarex.Engine.UI.Flash.Filters.GlowFilter (Ixtarex.Engine.Color32.FromARGB (0xbbf6d5b6), 48f, 24f) },
				StringID = "menu.endscenario_defeat"
			};
			mc_decotitleHolder.AddChild (tf_decoDefeat);

			tf_continue = new TextBase () {
				Name = "tf_continue",
				FontSize = 50,
				Width = 800,
				X = Global.Master.Center.X - 400,
				Y = 900,
				Alpha = 0,
			};
			// Gamepad mode wins over keyboard support, and plain touch is the fallback, so only
			// one prompt string is ever set.
			if(Game.ControlModeManager.IsGamePadMode())
			{
				tf_continue.StringID = "tutorialwin.moba_tap_to_continue_Ctrl";
			}
			else if (RootManager.IsKeyboardSupport)
			{
				tf_continue.StringID = "tutorialwin.moba_tap_to_continue_win";
			}
			else
			{
				tf_continue.StringID = "menu.moba_tap_to_continue";
			}
			AddChild(tf_continue);

			mc_championHolder = new Sprite {
				Name = "mc_championHolder",
				Visible = false,
				ScaleX = .95f,
				ScaleY = .95f,
				X = 438,
				Y = 450
			};
			AddChild (mc_championHolder);

			var mc_championBackground = new BitmapBase(Assets.menuVictory.victory_bg_02)
			{
				Name = "mc_championBackground",
				X = -167,
				Y = -80,
				ScaleY = 1.25f
			};
			// Inserted at index 0 so the background draws behind the score and champion items
			// added later in OnIntroStep2.
			mc_championHolder.AddChildAt (mc_championBackground, 0);

			// Items come from CreateListRewardsItemHandler and are filled by
			// RewardsItemDataHandler once ItemCount is set in PlayRewardAnimation.
			list_rewards = new ListBase (typeof(VictoryRewardItem))
			{
				Name = "list_rewards",
				X = 1427,
				Y = 430,
				ScaleX = 1f,
				ScaleY = 1f,
				Visible = false,
				CreateItemFunction = CreateListRewardsItemHandler
			};
			AddChild (list_rewards);

			var mc_rewardBackground = new BitmapBase(Assets.menuVictory.victory_bg_02)
			{
				Name = "mc_rewardBackground",
				X = -60,
				Y = -30,
				ScaleY = 1.25f
			};
			list_rewards.AddChildAt (mc_rewardBackground, 0);

			mc_buttonHolder = new Sprite () {
				Name = "mc_buttonHolder",
				Visible = false,
			};
			AddChild (mc_buttonHolder);

			btn_continue = new SimpleButton (Assets.commonButton.btn_large) {
				Name = "btn_continue",
				ScaleX = .95f,
				ScaleY = .95f,
				X = 1650,
				Y = 1030,
				LabelID = "menu.moba_btn_continue",
				SfxTouchEnd = "sfx_ui_confirm",

			};
			btn_continue.Textfield.FontSize = 50;
			btn_continue.Textfield.Filters = TextColors.BasicShadow;
			mc_buttonHolder.AddChild (btn_continue);

			btn_pvpShop = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_pvpShop",
				X = 600,
				Y = 1030,
				ScaleX = .75f,
				ScaleY = .75f,
				LabelID = "menu.mobarewards_btn_pvp_shop",
				Visible = false
			};
			btn_pvpShop.Textfield.FontSize = 50;
			btn_pvpShop.Textfield.Filters = TextColors.BasicShadow;
			mc_buttonHolder.AddChild(btn_pvpShop);

			//Progression panel
			mc_mobaProgression = new MobaProgression()
			{
				Name = "mc_mobaProgression",
				Visible = false
			};
			AddChild(mc_mobaProgression);

			// Cached here for use in RewardsItemDataHandler and OnIntroStep2.
			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge> ();
		}

		protected override void OnPush (object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
			base.OnPush (sender, e);

			// The `as` cast leaves this null when the parameter is of another type, which selects
			// the fallback paths elsewhere.
			_mobaRewardArgs = e.Param as Game.PlayerProfileComponent.MobaRewardEventArgs;
		}

		protected override void OnFocusIn (object sender, EventArgs e)
		{
			base.OnFocusIn (sender, e);

			// The flag is set at the end of this block, so later focus events don't rebuild the
			// rewards or replay the intro.
			if (!IsDataUpToDate) 
			{
				MOBADataComponent.MobaRewardData mobaRewardData;
				// Reads the static "Lose" entry first; the match's own reward data then replaces
				// it whenever reward arguments were pushed.
				Stage.World.GetGlobalComponent<MOBADataComponent>().MobaRewards.TryGetValue("Lose", out mobaRewardData);
				if(_mobaRewardArgs != null)
				{
					mobaRewardData = _mobaRewardArgs.RewardData;
				}

				// Index 0 is Pvp, 1 is LightDarkShard and 2 is OutfitCurrency; list items and the
				// weekly cap lookup both key off these positions and Ids.
				BasicRewards = new List<LevelRewardData> ();
				BasicRewards.Add (new CurrencyReward () { 
					Id = "Pvp", 
					Amount = mobaRewardData.PvPCurrency 
				});
				BasicRewards.Add (new CurrencyReward () { 
					Id = "LightDarkShard", 
					Amount = mobaRewardData.CurrencyAmount
				});
				BasicRewards.Add (new CurrencyReward () { 
					Id = "OutfitCurrency", 
					Amount = mobaRewardData.CurrencyAmount2
				});

				PlayIntroAnimation ();

				Stage.World.TemporaryCache.SetData<bool> ("UI_IsPostActionPhase", true);

				IsDataUpToDate = true;
			}
		}

		protected override void RegisterFocusedListeners ()
		{
			base.RegisterFocusedListeners ();

			// Handlers are attached only while the menu has focus and are removed in
			// UnregisterFocusedListeners, so the two lists must stay paired.
			list_rewards.ItemData += RewardsItemDataHandler;
			list_rewards.ItemTap += RewardsItemTapHandler;
			btn_continue.TouchEnd += ContinueTouchEndHandler;
			btn_pvpShop.TouchEnd += PvpShopTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners ()
		{
			base.UnregisterFocusedListeners ();

			list_rewards.ItemData -= RewardsItemDataHandler;
			list_rewards.ItemTap -= RewardsItemTapHandler;
			btn_continue.TouchEnd -= ContinueTouchEndHandler;
			btn_pvpShop.TouchEnd -= PvpShopTouchEndHandler;
		}

		void RewardsItemTapHandler (object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
			// The tapped row index maps straight into BasicRewards, because the list's ItemCount
			// is BasicRewards.Count.
			var reward = new UserInterface.Bridges.PlayerProfile.VO.RewardVO(BasicRewards[e.ItemIndex], Root.GetBridge<InventoryBridge>(), true);

			Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(reward);
		}

		Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateListDescItemHandler(int itemIndex, object[] args)
		{
			var item = new MobaRewardDescriptionItem()
			{
				Name = "item_" + itemIndex,
				X = 30,
				Y = 15 + 230 * itemIndex
			};

			switch (itemIndex)
			{
			case 0:
				item.Description = "menu.mobarewards_pvp_currency_description";
				item.CurrencyIcon = BasicRewards[itemIndex].Id;
				break;
			case 1:
				item.Description = "menu.mobarewards_light_and_dark_shards_description";
				item.CurrencyIcon = BasicRewards[itemIndex].Id;
				break;
			case 2:
				item.Description = "menu.mobarewards_outfit_currency_description";
				item.CurrencyIcon = BasicRewards[itemIndex].Id;
				break;
			}

			return item;
		}

		Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateListRewardsItemHandler(int itemIndex, object[] args)
		{
			// Rows are stacked 175 units apart, so row 2 sits at Y 350.
			var item = new VictoryRewardItem()
			{
				Name = "item_" + itemIndex,
				X = 30,
				Y = 175 * itemIndex
			};

			// The weekly progress label is added by name so RewardsItemDataHandler can find it
			// again with GetChildByName.
			var tf_weekly = new TextBase()
			{
				Name = "tf_weekly",
				Align = TextFormatAlign.Left,
				Y = 100
			};
			item.AddChild(tf_weekly);

			return item;
		}

		void RewardsItemDataHandler (object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
			var item = (VictoryRewardItem)e.DisplayItem;

			item.CurrencyIcon = BasicRewards [e.ItemIndex].Id;
			item.CurrencyValue = BasicRewards [e.ItemIndex].Amount;
      
			var tf_weekly = item.GetChildByName("tf_weekly") as TextBase;
			if(Stage != null && Stage.World != null)
			{
				// The cap table is indexed by the reward Id, so every Id in BasicRewards needs an
				// entry there.
				var weeklyCap = Stage.World.GetGlobalComponent<MOBADataComponent>().MobaRewardsWeeklyCap[BasicRewards [e.ItemIndex].Id];
				_playerProfileBridge.Profile.MOBACurrencyLimits.TryGetValue(BasicRewards[e.ItemIndex].Id, out Game.PlayerProfileComponent.CurrencyLimit currencyLimit);
				// Read before any clamping, so it holds the full reward amount at this point. The
				// match's own reward is counted in the week's amount already.
				var acquiredThisWeek = item.CurrencyValue;
				if(currencyLimit != null)
				{
					// With reward arguments, the stored amount already holds this match's reward,
					// so it is used as is. Without them, the reward is added on top: reward 50
					// plus acquired 480 gives 530. With a cap of 500, the shown reward becomes 500
					// - 480 = 20 and the label reads "(500 / 500 …)".
					acquiredThisWeek = _mobaRewardArgs != null ? currencyLimit.AcquiredAmount : acquiredThisWeek + currencyLimit.AcquiredAmount;
					if(acquiredThisWeek > weeklyCap.RewardAmount)
					{
						item.CurrencyValue = weeklyCap.RewardAmount - currencyLimit.AcquiredAmount;
						acquiredThisWeek = weeklyCap.RewardAmount;
					}
				}
				tf_weekly.Text = string.Format("({0} / {1} {2})", acquiredThisWeek, weeklyCap.RewardAmount, UserInterface.Managers.LocalizationManager.FromStringID("menu.common_timeperiod_perweek"));
			}
		}

		void OnIntroAnimationEndHandler(ITween tween, object param)
		{
			if (Root == null || Stage == null)
				return;

			// Re-enables the click-anywhere prompt only for the moment between the intro timer and
			// OnIntroStep3, which turns it off again.
			RootManager.IsShowClickAnywhere = true;

			OnIntroStep2(null, null);
		}

		void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{	
			// Undoes the dimming that PlayIntroAnimation applied to the shared background.
			Root.GetControl<Background>().Alpha = 1f;
			ReleaseVFX();

			var achivementsDatacomponent = Stage.World.GetGlobalComponent<AchievementComponent>();

			// First press: if the panel isn't shown yet, the match wasn't flagged inactive and an
			// achievement component exists, the reward view is swapped for the progression panel.
			// A later press, or any press when one of those conditions fails, replaces this menu
			// with MobaScore.
			if (!mc_mobaProgression.Visible && !(_mobaRewardArgs?.WasInactive ?? false) && achivementsDatacomponent != null)
			{
				mc_titleHolder.Visible = false;
				mc_championHolder.Visible = false;
				list_rewards.Visible = false;
				mc_mobaProgression.RefreshData();
				mc_mobaProgression.Show();
				mc_mobaProgression.ProcessEndOfMobaMatch();
			}
			else
			{
				// Pop then Push on the same stack reference, so MobaScore takes this menu's place
				// instead of stacking on top of it.
				var stack = MenuStack;
				stack.Pop ();
				stack.Push (typeof (MobaScore), false);
			}
		}

		void OnIntroStep2(object sender, TouchEventArgs touchEvent)
		{
			if (tween_timer != null)
				tween_timer.Kill();
			tween_timer = null;

			// Bails out when the menu has already left the stage, for example when the delayed
			// intro tween fires after navigation.
			if (Stage == null || Root == null)
				return;

			mc_mobaScore = new ArenaScoreItem()
			{	
				Name = "mc_mobaScore",
				X = -155,
				Y = -75,
				ScaleX = 1f,
				ScaleY = 1f,
				Alpha = 1,
			};
			mc_mobaScore.AssetBackground.Visible = false;
			mc_championHolder.AddChild (mc_mobaScore);

			var asyncPlayerVo = new AsyncOpponentVO(null);
			asyncPlayerVo.PlayerName = _playerProfileBridge.GetPlayerName();
			int elo = _playerProfileBridge.Profile.MobaSection?.EloScore ?? 0;
			// Shows the post-match score: Elo 1200 with a change of -15 displays 1185 and a
			// difference of -15.
			asyncPlayerVo.Score = elo + (_mobaRewardArgs?.EloModification ?? 0);
			asyncPlayerVo.Level = _playerProfileBridge.GetPlayerLevel();
			asyncPlayerVo.AvatarPath = _playerProfileBridge.GetPlayerAvatar();

			mc_mobaScore.AsyncPvpVo = asyncPlayerVo;
			mc_mobaScore.ScoreDifference = _mobaRewardArgs?.EloModification ?? 0;

			mc_champion = new VictoryRewardChampionItem()
			{
				Name = "mc_champion",
				X = 550,
				Y = 185,
				Visible = false,
			};
			mc_championHolder.AddChild(mc_champion);

			ChampionVO champion = null;
			var player = Root.GetAndReleaseCachedData<PlayerVO>("UI_MobaCurrentPlayer", null);
			if (player != null)
			{
				champion = player.SelectedChampionVo;
				// A UniqueID of -1 marks no selected champion, so the champion widget stays
				// hidden.
				if (champion.UniqueID != -1)
				{
					mc_champion.ChampionVO = champion;
					mc_champion.Visible = true;
				}
			}
				
			if (champion != null && _mobaRewardArgs != null && champion.UniqueID != -1)
			{
				var xp = _mobaRewardArgs.RewardData.ChosenXPAmount;
				var inventoryBridge = Root.GetBridge<InventoryBridge>();
				// The level is recomputed from the XP held before this match, so the animation
				// starts from the pre-match bar.
				champion.Level = inventoryBridge.GetLevelForXP(champion.Star, champion.XP, (uint)champion.Saga != 0);
				if(champion.Level == champion.MaxLevel)
				{
					mc_champion.LevelPercent = 1f;
					mc_champion.ChampionVO = champion;
					mc_champion.IsEmpty = false;
					mc_champion.HasLeveledUp = false;
					mc_champion.LevelUpTF.Text = UserInterface.Managers.LocalizationManager.FromStringID("menu.common_max_level");
				}
				else
				{
					// The next threshold is capped at MaxLevel: at level 29 of 30 it asks for
					// level 30, and never for 31.
					champion.XPForLevel = inventoryBridge.GetXPForLevel(champion.Star, champion.Level + 1 >= champion.MaxLevel ? champion.MaxLevel : champion.Level + 1, (uint)champion.Saga != 0);
					champion.XPForPreviousLevel = inventoryBridge.GetXPForLevel(champion.Star, champion.Level, (uint)champion.Saga != 0);

					mc_champion.ChampionVO = champion;
					mc_champion.IsEmpty = false;
					mc_champion.Experience = xp;

					// The bar start is read before the XP is added and the end after, so the tween
					// shows exactly the gain. The end value can pass 1 when the gain crosses a
					// level.
					var xpFrom = champion.LevelPercent;
					champion.XP += xp;
					var xpTo = champion.LevelPercent;

					mc_champion.HasLeveledUp = false;
					PlayExpAnimation(mc_champion, xpFrom, xpTo, 350);
				}
			}
			
			// Moves the title up to make room for the rewards label, the champion panel and the
			// list that OnIntroStep3 brings in.
			TweenLite.To (mc_titleHolder, 300, new TweenLiteArgs (
				y: 190,
				scaleX: 1f,
				scaleY: 1f
			));
			// Removes any stage tap subscription for this step so the step cannot run twice from a
			// tap.
			Stage.TouchEnd -= OnIntroStep2;

			OnIntroStep3(null, null);
		}

		void OnIntroStep3(object sender, TouchEventArgs touchEvent)
		{
			// Same guard as in OnIntroStep2, for this step's own stage tap subscription.
			Stage.TouchEnd -= OnIntroStep3;
			tf_continue.Visible = false;
			mc_decotitleHolder.Visible = false;
			tf_rewardsLabel.Visible = true;
			tf_rewardsLabel.Alpha = 0;

			TweenLite.To (tf_rewardsLabel, 500, new TweenLiteArgs (
				alpha: 1f
			));
			// The champion panel and the rewards list slide in together after 200, and the buttons
			// follow at 1200, once both slides of 300 have ended.
			Tween.DelayedCall (200, PlayChampionAnimation);
			Tween.DelayedCall (200, PlayRewardAnimation);
			Tween.DelayedCall (1200, PlayButtonsAnimation);
			RootManager.IsShowClickAnywhere = false;
		}

		void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The shop redirect only works from the metagame environment; elsewhere the press does
			// nothing.
			if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
			{
				// The redirect target and PVP tab are left in the temporary cache for the hub to
				// read after LoadHUB.
				Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ShopView));
				Stage.World.TemporaryCache.SetData<string>("UI_RedirectionTabIndex", ShopBridge.TAB_INDEX_PVP);

				Root.GetBridge<GameplayBridge> ().LoadHUB ();
			}
		}

		void ExpAnimationCompleHandler (ITween tween, object param)
		{
			var item = (VictoryRewardChampionItem)param;
			var inventoryBridge = Root.GetBridge<InventoryBridge>();

			// A full bar with a level still below the last one counts as a level-up. Example: at
			// MaxLevel 30 and level 28, the level becomes 29, the thresholds are recomputed, and
			// the bar animates again from 0 to the remaining fraction.
			if (item.LevelPercent >= 1f && item.ChampionVO.Level + 1 < item.ChampionVO.MaxLevel)
			{
				item.HasLeveledUp = true;
				var cvo = item.ChampionVO;
				item.Level = cvo.Level = cvo.Level + 1;
				item.ChampionVO = cvo;
				cvo.XPForLevel = inventoryBridge.GetXPForLevel(cvo.Star, cvo.Level + 1 >= cvo.MaxLevel ? cvo.MaxLevel : cvo.Level + 1, (uint)cvo.Saga != 0);
				cvo.XPForPreviousLevel = inventoryBridge.GetXPForLevel(cvo.Star, cvo.Level, (uint)cvo.Saga != 0);
				TweenMax.To (item.LevelProgressBar, 50, new { Tint = 0xBBBBBB, Repeat = 1, Yoyo = true, Owner = this });
				Root.GetBridge<SoundBridge> ().PlaySFX ("sfx_ui_hero_level_up");

				if (item.VfxManager == null)
				{
					item.VfxManager = Root.VfxManager;
				}
				item.PlayLevelUpVFX();

				// Re-enters PlayExpAnimation, so a large gain chains through several level-ups
				// until the bar ends below 1 or reaches the last level.
				PlayExpAnimation (item, 0, cvo.LevelPercent);
			}
			else
			{
				item.ReleaseExpVFX();

				// A full bar exactly one level below MaxLevel reaches max level. The stored level
				// becomes MaxLevel, while the widget shows DisplayMaxLevel.
				if (item.LevelPercent == 1f && item.ChampionVO.Level + 1 == item.ChampionVO.MaxLevel)
				{
					item.ChampionVO.Level = item.ChampionVO.MaxLevel;
					item.Level = item.ChampionVO.DisplayMaxLevel;
					item.LevelUpTF.Text = UserInterface.Managers.LocalizationManager.FromStringID("menu.common_max_level");
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");

					TweenMax.To (item.LevelProgressBar, 50, new { Tint = 0xBBBBBB, Repeat = 1, Yoyo = true, Owner = this });
				}

				// Runs only on the branch where the chain ends, so the looped sound covers every
				// chained level-up.
				Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
				_isExpSFXPlaying = false;
			}
		}

		public override void OnBackKeyPress()
		{
			// While the continue prompt is visible, the intro hasn't reached OnIntroStep3, so Back
			// skips straight to the reward reveal. Once the buttons are shown, Back acts like
			// Continue.
			if (tf_continue.Visible)
			{
				OnIntroStep2(null, null);
			}
			else if (mc_buttonHolder.Visible)
			{
				ContinueTouchEndHandler(null, null);
			}
		}

		#region VFX methods

		/// <summary>
		/// Plays the VFX.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="posX">Position x.</param>
		/// <param name="posY">Position y.</param>
		/// <param name="scale">Scale.</param>
		/// <param name="rotationX">Rotation x.</param>
		/// <param name="rotationY">Rotation y.</param>
		public async Task PlayVFXAsync (string filename, float posX, float posY, float scale, float rotationX, float rotationY, Ixtarex.Engine.UI.VFX.VFXManager vfxManager = null)
		{
			try
			{
				VfxManager = vfxManager != null ? vfxManager : VfxManager;

				if (VfxManager == null)
				{
					return;
				}

				// A cancelled token raises OperationCanceledException, which the empty catch
				// swallows, so a VFX that arrives after cancellation is never added.
				var token = taskTokenSource.Token;

				var vfx = await VfxManager.GetInstanceAsync (token, filename, Ixtarex.Engine.UI.VFX.VFXManager.ReleaseMode.NoAutoRelease);
				token.ThrowIfCancellationRequested ();

				// The name uses the count before the Add, so the first instance is "mc_vfx_0".
				vfx.Name = "mc_vfx_" + list_vfxInstances.Count;
				vfx.UniformScale = scale;
				vfx.Loop = false;
				vfx.X = posX;
				vfx.Y = posY;
				vfx.RotationX = rotationX;
				vfx.RotationY = rotationY;

				mc_vfxHolder.AddChild (vfx);      
				list_vfxInstances.Add (vfx);
			}
			catch (OperationCanceledException)
			{
			}
		}

		/// <summary>
		/// Fire-and-forget wrapper over PlayVFXAsync for callers that can't await.
		/// </summary>
		public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, Ixtarex.Engine.UI.VFX.VFXManager vfxManager = null)
		{
			await PlayVFXAsync (filename, posX, posY, scale, rotationX, rotationY, vfxManager);
		}

		/**
		* @brief Releases all the VFXs.
		*/
		public void ReleaseVFX()
		{
			// When the menu is off stage, the early return leaves the tracked instances in the
			// list.
			if (Stage == null || Root == null || VfxManager == null)
				return;
				
			foreach (var vfx in list_vfxInstances) 
			{
				Root.VfxManager.ReleaseInstance (vfx);
			}
			list_vfxInstances.Clear ();
			mc_vfxHolder.RemoveAllChildren ();
		}

		#endregion

		#region Animations

		async void PlayIntroAnimation()
		{			
			// Dims the shared background to 0.1 behind the emblem VFX; it is raised to 0.7 after
			// the VFX loads and restored to 1 on Continue.
			Root.GetControl<Background> ().Alpha = 0.1f;

			// Awaited so the emblem instance is in list_vfxInstances before its meshes are looked
			// up below; the music starts only after loading ends.
			await PlayVFXAsync ("Templates/vfx/menus/defeat/visual/v_vfx_menus_defeat_emblem.tx", 1024, 550, 100, 0, 0);
			Root.GetBridge<SoundBridge> ().PlayMusic ("m_ui_moba_match_lose");
			{
				// Works on the most recently added instance, the emblem just loaded. It disables
				// four named sub-meshes when they exist, and each lookup is null-checked.
				if(null != list_vfxInstances.LastOrDefault()) {

					Ixtarex.Engine.GameObject meshBg = list_vfxInstances.LastOrDefault().GameObject.FindObject("_vfx_defeat/_bone_mesh_holder/_mesh_bg");
					if (meshBg != null) meshBg.Enabled = false;

					Ixtarex.Engine.GameObject bgDivider = list_vfxInstances.LastOrDefault().GameObject.FindObject("_vfx_defeat/_bone_mesh_holder/_mesh_bg_divider");
					if (bgDivider != null) bgDivider.Enabled = false;

					Ixtarex.Engine.GameObject purpleFlare = list_vfxInstances.LastOrDefault().GameObject.FindObject("_vfx_defeat/_bone_mesh_holder/_mesh_flare_purple");
					if (purpleFlare != null) purpleFlare.Enabled = false;

					Ixtarex.Engine.GameObject divider = list_vfxInstances.LastOrDefault().GameObject.FindObject("_vfx_defeat/_bone_mesh_holder/_mesh_divider");
					if (divider != null) divider.Enabled = false;
				}
			}

			TweenMax.To (Root.GetControl<Background>(), 1500, new { Alpha = 0.7f });

			// The zero-length tween acts as a 2000 timer. Its OnEnd moves the intro to
			// OnIntroStep2 through OnIntroAnimationEndHandler.
			TweenMax.To (tf_continue, 0, new { Delay = 2000, Alpha = 0f, OnEnd = new TweenDelegate(OnIntroAnimationEndHandler) });

			// The title starts 800 after the emblem loads, well before the 2000 timer moves on to
			// the rewards.
			Tween.DelayedCall (800, PlayTitleAnimation, null, tweenCancellationToken);
		}

		void PlayTitleAnimation(object param)
		{
			// Sets the start state: lower on screen, invisible and at zero scale, so the tweens
			// below grow it into place.
			mc_titleHolder.Y = 620;
			mc_titleHolder.Alpha = 0;
			mc_titleHolder.ScaleX = 0;
			mc_titleHolder.ScaleY = 0;

			mc_decotitleHolder.Y = 620;
			tf_defeatDeco.Alpha = 0;

			mc_titleHolder.Visible = true;
			tf_defeatDeco.Visible = true;
			mc_decotitleHolder.Visible = false;

			TweenMax.To (tf_defeatDeco, 200, new { Delay = 300, Alpha = 1f, Owner = this });

			// After 300 the title fades and scales in over 200, and at 1150 both title texts
			// settle to Y 0 while the holder rises.
			TweenMax.To (mc_titleHolder, 200, new { Delay = 300, Alpha = 1f, ScaleX = 1f, ScaleY = 1f, Owner = this });
			TweenMax.To (mc_titleHolder, 250, new { Delay = 1150, Top = 205 });
			TweenMax.To (tf_defeat, 100, new { Delay = 1150, Y = 0 });
			TweenMax.To (tf_defeatDeco, 100, new { Delay = 1150, Y = 0 });

		}

		void PlayChampionAnimation(object param)
		{	
			// Tweens from far off-screen left to the holder's current position, with the panel
			// made visible right away.
			TweenMax.From (mc_championHolder, 300, new { X = -1024, Alpha = 0f, EaseFunction = new Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseOut) });
			mc_championHolder.Visible = true;
		}

		void PlayRewardAnimation(object param)
		{
			if (Stage == null || Root == null)
				return;

			// ItemCount is set first so the list builds its items before GetItemByDataIndex is
			// called below.
			list_rewards.ItemCount = BasicRewards.Count;
			TweenMax.From (list_rewards, 300, new { X = 3072, Alpha = 0f, EaseFunction = new Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseOut) });

			bool isSfxPlaying = false;
			// Shared completion callback: the first count-up tween to finish stops the single
			// looped sound started for all of them.
			TweenDelegate nullAction = (tween, args) => {
				isSfxPlaying = false;
				Root.GetBridge<SoundBridge> ().StopLoopedSFX ("sfx_ui_hero_XP_increase");
			};
			for (int i = 0; i < list_rewards.ItemCount; ++i)
			{
				var item = list_rewards.GetItemByDataIndex (i) as VictoryRewardItem;
				// Only values above 2 get the count-up tween and sound; smaller amounts appear at
				// once.
				if (item.CurrencyValue > 2)
				{
					if (!isSfxPlaying)
					{
						isSfxPlaying = true;
						Root.GetBridge<SoundBridge> ().PlayLoopedSFX ("sfx_ui_hero_XP_increase");
					}

					TweenMax.From (item, 500, new { Delay = 100, Value = 0, OnComplete = nullAction });
				}
			}
			list_rewards.Visible = true;
		}

		void PlayExpAnimation(VictoryRewardChampionItem item, float xpFrom, float xpTo, int delay = 0)
		{
			item.LevelPercent = xpFrom;

			if (item.VfxManager == null)
			{
				item.VfxManager = Root.VfxManager;
			}

			item.PlayExpVFX();
			// Duration scales with the bar distance, capped at a full bar. From 0.25 to 0.75 takes
			// 1200 × 0.5 = 600; a target of 1.4 is capped to 1 (900), and the completion handler
			// handles the overflow.
			TweenMax.To (item, (int)(1200 * (Math.Min(xpTo, 1) - xpFrom)), new { Delay = delay, LevelPercent = Math.Min(xpTo, 1), OnComplete = new TweenDelegate(ExpAnimationCompleHandler), OnCompleteParams = item, Owner = this } );
			
			if (!_isExpSFXPlaying)
			{
				Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase");
				_isExpSFXPlaying = true;
			}
		}

		void PlayButtonsAnimation(object param)
		{	
			// Slides the button holder in from Top 558 to its current position and makes it
			// visible, which also lets Back act as Continue.
			TweenMax.From (mc_buttonHolder, 300, new { Top = 558, Delay = 0 });
			mc_buttonHolder.Visible = true;
		}

		#endregion
	}
}
