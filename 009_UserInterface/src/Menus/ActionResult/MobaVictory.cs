/*
 * Runs the screen shown after a won MOBA match. It builds three currency rewards on first focus,
 * then plays a timed intro that leads the player through score, champion XP, rewards, an optional
 * progression panel and finally the score menu. OnFocusIn fills BasicRewards and starts
 * PlayIntroAnimation; a delay tween then calls OnIntroAnimationEndHandler, which runs OnIntroStep2
 * and OnIntroStep3, and OnIntroStep3 schedules the champion, reward and button animations. The
 * list handlers read BasicRewards by row index, so the list and that property must stay in the
 * same order, while _mobaRewardArgs, set on push, decides whether amounts come from the match
 * result or from design data capped against the weekly limits. The Continue button and the back
 * key advance the same steps, and VFX instances are tracked until ReleaseVFX returns them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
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

namespace UserInterface.Menus.ActionResult;

public class MobaVictory : MenuBase, IVFXPlayable
{
	/// <summary>
	/// True while the looped XP sound runs, so chained PlayExpAnimation calls start it only once;
	/// ExpAnimationCompleHandler clears it when the bar chain ends.
	/// </summary>
	[FastAccess]
	private bool _isExpSFXPlaying;

	[FastAccess]
	private PlayerProfileBridge _playerProfileBridge;

	/// <summary>
	/// Reward result passed on push; null when the menu is pushed with another parameter or none,
	/// which makes OnFocusIn cap the design reward itself and makes RewardsItemDataHandler add this
	/// match's amount to the week's total.
	/// </summary>
	[FastAccess]
	private Game.PlayerProfileComponent.MobaRewardEventArgs _mobaRewardArgs;

	/// <summary>
	/// Zero-length delayed tween from PlayIntroAnimation that works as the auto-advance timer;
	/// OnIntroStep2 kills it so that, after a back-key advance, the pending tween does not run the
	/// step a second time.
	/// </summary>
	[FastAccess]
	private ITween tween_timer;

	[FastAccess]
	private ArenaScoreItem mc_mobaScore;

	[FastAccess]
	private VictoryRewardChampionItem mc_champion;

	[FastAccess]
	private Sprite mc_titleHolder;

	[FastAccess]
	private TextBase tf_rewardsLabel;

	[FastAccess]
	private TextBase tf_victory;

	[FastAccess]
	private TextBase tf_victoryDeco;

	[FastAccess]
	private Sprite mc_decotitleHolder;

	[FastAccess]
	private TextBase tf_decoVictory;

	[FastAccess]
	private TextBase tf_continue;

	[FastAccess]
	private ListBase list_rewards;

	[FastAccess]
	private Sprite mc_championHolder;

	[FastAccess]
	private Sprite mc_buttonHolder;

	[FastAccess]
	private SimpleButton btn_continue;

	[FastAccess]
	private SimpleButton btn_pvpShop;

	[FastAccess]
	private MobaProgression mc_mobaProgression;

	[FastAccess]
	private WorldDisplay mc_vfxHolder;

	/// <summary>
	/// Every VFX added by PlayVFXAsync, kept so ReleaseVFX can hand each one back to the root
	/// manager.
	/// </summary>
	[FastAccess]
	private List<VFX> list_vfxInstances;

	/// <summary>
	/// Reads Root's manager on each access, or null without a Root; the setter stores nothing, so
	/// assigning this property does not change what it returns.
	/// </summary>
	public VFXManager VfxManager
	{
		get
		{
			return Root?.VfxManager;
		}
		set
		{
		}
	}

	/// <summary>
	/// Rows for list_rewards, in the order Pvp, LightDarkShard, OutfitCurrency; the tap and data
	/// handlers index it with the list's item index.
	/// </summary>
	public List<LevelRewardData> BasicRewards { get; set; }

	public MobaVictory()
	{
		base.Name = "menu_mobaVictory";
		base.Mockup = "";
		base.ShowFreemiumBar = false;
		base.IsFullScreen = true;
		base.BackgroundType = BackgroundType.Default;
		// Keeps the click-anywhere prompt off until the intro timer ends;
		// OnIntroAnimationEndHandler turns it on and OnIntroStep3 turns it off again.
		RootManager.IsShowClickAnywhere = false;
	}

	protected override void Init()
	{
		base.Init();
		// Added first, so VFX are drawn beneath every control added after it.
		mc_vfxHolder = new WorldDisplay();
		mc_vfxHolder.Name = "mc_vfxHolder";
		this.AddChild(mc_vfxHolder);
		list_vfxInstances = new List<VFX>();
		mc_titleHolder = new Sprite();
		mc_titleHolder.Name = "mc_titleHolder";
		mc_titleHolder.MouseEnabled = false;
		mc_titleHolder.MouseChildren = false;
		Sprite titleHolder = mc_titleHolder;
		Rectangle master = Global.Master;
		// The holder is centred horizontally, and each text inside spans 1024 wide from X -512, so
		// every title line is centred on the holder's origin.
		titleHolder.X = master.Center.X;
		mc_titleHolder.Y = 250f;
		mc_titleHolder.Visible = false;
		this.AddChild(mc_titleHolder);
		tf_rewardsLabel = new TextBase();
		tf_rewardsLabel.Name = "tf_missionName";
		tf_rewardsLabel.X = -512f;
		tf_rewardsLabel.Y = 104f;
		tf_rewardsLabel.FontName = "Roboto-Bold";
		tf_rewardsLabel.FontSize = 40;
		tf_rewardsLabel.TextColor = 13686517u;
		tf_rewardsLabel.Width = 1024f;
		tf_rewardsLabel.IsUpperCase = true;
		tf_rewardsLabel.StringID = "menu.mobarewards_subtitle_rewards";
		tf_rewardsLabel.Visible = false;
		tf_rewardsLabel.Filters = TextColors.BasicShadow;
		mc_titleHolder.AddChild(tf_rewardsLabel);
		// The deco copy sits on the same spot as tf_victory with a wider glow and starts
		// transparent; PlayTitleAnimation pulses it in and out behind the main title.
		tf_victoryDeco = new TextBase();
		tf_victoryDeco.Name = "tf_victoryDeco";
		tf_victoryDeco.X = -512f;
		tf_victoryDeco.Y = -6f;
		tf_victoryDeco.FontName = "BebasNeue";
		tf_victoryDeco.FontSize = 200;
		tf_victoryDeco.TextColor = 15396086u;
		tf_victoryDeco.Width = 1024f;
		tf_victoryDeco.StringID = "menu.endscenario_victory";
		tf_victoryDeco.Filters = (new Filter[1] { new GlowFilter(Color32.FromARGB(3431153857u), 64f, 32f, 1f, false) });
		tf_victoryDeco.Alpha = 0f;
		mc_titleHolder.AddChild(tf_victoryDeco);
		tf_victory = new TextBase();
		tf_victory.Name = "tf_victory";
		tf_victory.X = -512f;
		tf_victory.Y = -6f;
		tf_victory.FontName = "BebasNeue";
		tf_victory.FontSize = 200;
		tf_victory.TextColor = 15396086u;
		tf_victory.Width = 1024f;
		tf_victory.Filters = (new Filter[1] { new GlowFilter(Color32.FromARGB(3145941185u), 48f, 24f, 1f, false) });
		tf_victory.StringID = "menu.endscenario_victory";
		mc_titleHolder.AddChild(tf_victory);
		// A separate copy of the title in its own holder, which PlayTitleAnimation scales up and
		// fades out while the main title settles into place.
		mc_decotitleHolder = new Sprite();
		mc_decotitleHolder.Name = "mc_decotitleHolder";
		mc_decotitleHolder.MouseEnabled = false;
		mc_decotitleHolder.MouseChildren = false;
		Sprite decoTitleHolder = mc_decotitleHolder;
		master = Global.Master;
		decoTitleHolder.X = master.Center.X;
		mc_decotitleHolder.Y = 250f;
		mc_decotitleHolder.Visible = false;
		this.AddChild(mc_decotitleHolder);
		tf_decoVictory = new TextBase();
		tf_decoVictory.Name = "tf_decoVictory";
		tf_decoVictory.X = -512f;
		tf_decoVictory.Y = -6f;
		tf_decoVictory.FontName = "BebasNeue";
		tf_decoVictory.FontSize = 200;
		tf_decoVictory.TextColor = 15396086u;
		tf_decoVictory.Width = 1024f;
		tf_decoVictory.Filters = (new Filter[1] { new GlowFilter(Color32.FromARGB(3145941185u), 48f, 24f, 1f, false) });
		tf_decoVictory.StringID = "menu.endscenario_victory";
		mc_decotitleHolder.AddChild(tf_decoVictory);
		tf_continue = new TextBase();
		tf_continue.Name = "tf_continue";
		tf_continue.FontSize = 50;
		tf_continue.Width = 800f;
		TextBase continueText = tf_continue;
		master = Global.Master;
		// Shifted left by half its 800 width, so the prompt is centred on screen.
		continueText.X = master.Center.X - 400f;
		tf_continue.Y = 900f;
		// The prompt text follows the input mode: gamepad is checked first, then keyboard support,
		// otherwise the touch text is used.
		if (ControlModeManager.IsGamePadMode())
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
		// Only Alpha is cleared, not Visible; OnBackKeyPress uses tf_continue.Visible to tell that
		// the intro has not yet reached OnIntroStep3.
		tf_continue.Alpha = 0f;
		this.AddChild(tf_continue);
		mc_championHolder = new Sprite();
		mc_championHolder.Name = "mc_championHolder";
		mc_championHolder.Visible = false;
		mc_championHolder.ScaleX = 0.95f;
		mc_championHolder.ScaleY = 0.95f;
		mc_championHolder.X = 438f;
		mc_championHolder.Y = 450f;
		this.AddChild(mc_championHolder);
		BitmapBase championBackground = new BitmapBase(menuVictory.victory_bg_02);
		championBackground.Name = "mc_championBackground";
		championBackground.X = -167f;
		championBackground.Y = -80f;
		championBackground.ScaleY = 1.25f;
		// Index 0 keeps the background behind mc_mobaScore and mc_champion, which OnIntroStep2
		// adds later.
		mc_championHolder.AddChildAt(championBackground, 0);
		list_rewards = new ListBase(typeof(VictoryRewardItem));
		list_rewards.Name = "list_rewards";
		list_rewards.X = 1427f;
		list_rewards.Y = 430f;
		list_rewards.ScaleX = 1f;
		list_rewards.ScaleY = 1f;
		list_rewards.Visible = false;
		// Rows are built by CreateListRewardsItemHandler and filled by RewardsItemDataHandler.
		list_rewards.CreateItemFunction = new CreateItemDelegate(CreateListRewardsItemHandler);
		this.AddChild(list_rewards);
		BitmapBase rewardBackground = new BitmapBase(menuVictory.victory_bg_02);
		rewardBackground.Name = "mc_rewardBackground";
		rewardBackground.X = -60f;
		rewardBackground.Y = -60f;
		rewardBackground.ScaleY = 1.25f;
		// Inserted at index 0 so it draws beneath the reward rows.
		list_rewards.AddChildAt(rewardBackground, 0);
		mc_buttonHolder = new Sprite();
		mc_buttonHolder.Name = "mc_buttonHolder";
		mc_buttonHolder.Visible = false;
		this.AddChild(mc_buttonHolder);
		btn_continue = new SimpleButton(commonButton.btn_large);
		btn_continue.Name = "btn_continue";
		btn_continue.ScaleX = (btn_continue.ScaleY = 0.95f);
		btn_continue.X = 1650f;
		btn_continue.Y = 1030f;
		btn_continue.LabelID = "menu.moba_btn_continue";
		btn_continue.Textfield.FontSize = 50;
		btn_continue.Textfield.Filters = TextColors.BasicShadow;
		btn_continue.SfxTouchEnd = "sfx_ui_confirm";
		mc_buttonHolder.AddChild(btn_continue);
		btn_pvpShop = new SimpleButton(commonButton.btn_large);
		btn_pvpShop.Name = "btn_pvpShop";
		btn_pvpShop.X = 600f;
		btn_pvpShop.Y = 1030f;
		btn_pvpShop.ScaleX = (btn_pvpShop.ScaleY = 0.75f);
		btn_pvpShop.LabelID = "menu.mobarewards_btn_pvp_shop";
		btn_pvpShop.Textfield.FontSize = 50;
		btn_pvpShop.Textfield.Filters = TextColors.BasicShadow;
		btn_pvpShop.Visible = false;
		mc_buttonHolder.AddChild(btn_pvpShop);
		mc_mobaProgression = new MobaProgression();
		mc_mobaProgression.Name = "mc_mobaProgression";
		mc_mobaProgression.Visible = false;
		this.AddChild(mc_mobaProgression);
		// Fetched once here; OnFocusIn, RewardsItemDataHandler and OnIntroStep2 all reach the
		// profile through it.
		_playerProfileBridge = this.Root.GetBridge<PlayerProfileBridge>();
	}

	protected override void OnPush(object sender, MenuEventArgs e)
	{
		base.OnPush(sender, e);
		// An as-cast, so a parameter of any other type leaves the field null instead of throwing.
		_mobaRewardArgs = e.Param as Game.PlayerProfileComponent.MobaRewardEventArgs;
	}

	protected override void OnPop(object sender, EventArgs e)
	{
		base.OnPop(sender, e);
		// Kills the tweens registered with this menu as their cancelation token, which covers the
		// XP, level-up and title tweens that pass this.
		TweenMax.KillAllByCancelationToken(this);
	}

	protected override void OnFocusIn(object sender, EventArgs e)
	{
		base.OnFocusIn(sender, e);
		// After one complete pass, this guard makes later focus gains skip the rebuild and the
		// intro replay.
		if (IsDataUpToDate)
		{
			return;
		}
		MOBADataComponent globalComponent = this.Stage.World.GetGlobalComponent<MOBADataComponent>();
		// TryGetValue leaves value at its default when there is no "Win" entry.
		globalComponent.MobaRewards.TryGetValue("Win", out var value);
		if (_mobaRewardArgs != null)
		{
			// The match's reward, as the profile held it to the weekly caps and counted it.
			value = _mobaRewardArgs.RewardData;
		}
		else
		{
			// Caps the design's reward against the weekly limits before it is copied into
			// BasicRewards. The list therefore shows capped amounts.
			_playerProfileBridge.Profile.CheckForMOBACurrencyLimit(globalComponent, ref value);
		}
		// A new list on each pass; the three entries are added in a fixed order that matches the
		// list rows.
		BasicRewards = new List<LevelRewardData>();
		CurrencyReward pvpReward = new CurrencyReward();
		pvpReward.Id = "Pvp";
		pvpReward.Amount = value.PvPCurrency;
		BasicRewards.Add(pvpReward);
		CurrencyReward shardReward = new CurrencyReward();
		shardReward.Id = "LightDarkShard";
		shardReward.Amount = value.CurrencyAmount;
		BasicRewards.Add(shardReward);
		CurrencyReward outfitReward = new CurrencyReward();
		outfitReward.Id = "OutfitCurrency";
		outfitReward.Amount = value.CurrencyAmount2;
		BasicRewards.Add(outfitReward);
		// The intro starts only after BasicRewards is complete, because PlayRewardAnimation,
		// scheduled from the intro chain, sizes the list from that property.
		PlayIntroAnimation();
		this.Stage.World.TemporaryCache.SetData<bool>("UI_IsPostActionPhase", true);
		// Set last, so an exception above leaves the flag false and the next focus tries the whole
		// pass again.
		IsDataUpToDate = true;
	}

	protected override void RegisterFocusedListeners()
	{
		base.RegisterFocusedListeners();
		// Handlers are attached only while the menu holds focus and are removed with matching
		// delegates in UnregisterFocusedListeners, so each focus gain adds them once.
		list_rewards.ItemData += new ItemDataDelegate(RewardsItemDataHandler);
		list_rewards.ItemTap += new ItemTapDelegate(RewardsItemTapHandler);
		btn_continue.TouchEnd += new TouchEventHandler(ContinueTouchEndHandler);
		btn_pvpShop.TouchEnd += new TouchEventHandler(PvpShopTouchEndHandler);
	}

	protected override void UnregisterFocusedListeners()
	{
		base.UnregisterFocusedListeners();
		list_rewards.ItemData -= new ItemDataDelegate(RewardsItemDataHandler);
		list_rewards.ItemTap -= new ItemTapDelegate(RewardsItemTapHandler);
		btn_continue.TouchEnd -= new TouchEventHandler(ContinueTouchEndHandler);
		btn_pvpShop.TouchEnd -= new TouchEventHandler(PvpShopTouchEndHandler);
	}

	private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
	{
		// The tapped row's index picks the reward from BasicRewards; the third argument is passed
		// to RewardVO as it is.
		RewardVO reward = new RewardVO(BasicRewards[e.ItemIndex], this.Root.GetBridge<InventoryBridge>(), true);
		this.Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(reward);
	}

	private DisplayObject CreateListRewardsItemHandler(int itemIndex, object[] args)
	{
		// Rows stack 175 apart, so row 2 sits at Y 350.
		VictoryRewardItem victoryRewardItem = new VictoryRewardItem
		{
			Name = "item_" + itemIndex,
			X = 30f,
			Y = 175 * itemIndex
		};
		// Each row gets a named child; RewardsItemDataHandler finds it by the name tf_weekly to
		// write the weekly total.
		TextBase weeklyText = new TextBase();
		weeklyText.Name = "tf_weekly";
		weeklyText.Align = TextFormatAlign.Left;
		weeklyText.Y = 100f;
		victoryRewardItem.AddChild(weeklyText);
		return victoryRewardItem;
	}

	private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
	{
		VictoryRewardItem victoryRewardItem = (VictoryRewardItem)e.DisplayItem;
		// Icon and amount are set before the Stage check, so a row filled while the menu is off
		// stage still shows the reward, only without a weekly line.
		victoryRewardItem.CurrencyIcon = BasicRewards[e.ItemIndex].Id;
		victoryRewardItem.CurrencyValue = BasicRewards[e.ItemIndex].Amount;
		TextBase weeklyText = victoryRewardItem.GetChildByName("tf_weekly") as TextBase;
		if (this.Stage == null || this.Stage.World == null)
		{
			return;
		}
		// The weekly cap is looked up by the reward's Id, so each Id in BasicRewards needs an
		// entry in MobaRewardsWeeklyCap.
		MOBADataComponent.MobaRewardWeeklyCap mobaRewardWeeklyCap = this.Stage.World.GetGlobalComponent<MOBADataComponent>().MobaRewardsWeeklyCap[BasicRewards[e.ItemIndex].Id];
		_playerProfileBridge.Profile.MOBACurrencyLimits.TryGetValue(BasicRewards[e.ItemIndex].Id, out var value);
		int weeklyAmount = victoryRewardItem.CurrencyValue;
		// When nothing has been acquired yet this week, the shown amount is this match's reward
		// alone and is not clamped to the cap. The match's own reward is counted in the week's
		// amount already.
		if (value != null)
		{
			// Without reward args: a reward of 50 with 180 acquired and a cap of 200 gives 230,
			// which passes the cap, so the row shows 20 and the line reads 200 of 200. With args:
			// 120 acquired and a cap of 200 stays 120, and the row keeps its amount.
			weeklyAmount = _mobaRewardArgs != null ? value.AcquiredAmount : weeklyAmount + value.AcquiredAmount;
			if (weeklyAmount > mobaRewardWeeklyCap.RewardAmount)
			{
				// The row then shows only the part of the reward that still fits under the cap.
				victoryRewardItem.CurrencyValue = mobaRewardWeeklyCap.RewardAmount - value.AcquiredAmount;
				weeklyAmount = mobaRewardWeeklyCap.RewardAmount;
			}
		}
		// The line reads like "(120 / 200 …)", with the per-week suffix taken from localization.
		weeklyText.Text = $"({weeklyAmount} / {mobaRewardWeeklyCap.RewardAmount} {LocalizationManager.FromStringID("menu.common_timeperiod_perweek")})";
	}

	private void OnIntroAnimationEndHandler(ITween tween, object param)
	{
		// The timer tween carries no cancelation token and can fire after the menu has left the
		// stage; this check stops the intro from going on in that case.
		if (this.Root == null || this.Stage == null)
		{
			return;
		}
		// Switched on only briefly; OnIntroStep3, reached through the call below, switches it off
		// again.
		RootManager.IsShowClickAnywhere = true;
		OnIntroStep2(null, null);
	}

	private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		// Restores the background that PlayIntroAnimation dimmed.
		this.Root.GetControl<Background>().Alpha = 1f;
		ReleaseVFX();
		AchievementComponent globalComponent = this.Stage.World.GetGlobalComponent<AchievementComponent>();
		// On the first press the progression panel replaces the title, champion and rewards,
		// unless the player was inactive or there is no achievement component; once the panel is
		// Visible, the next press takes the else branch.
		if (!mc_mobaProgression.Visible && !(_mobaRewardArgs?.WasInactive ?? false) && globalComponent != null)
		{
			mc_titleHolder.Visible = false;
			mc_championHolder.Visible = false;
			list_rewards.Visible = false;
			mc_mobaProgression.RefreshData(true);
			mc_mobaProgression.Show();
			mc_mobaProgression.ProcessEndOfMobaMatch(true);
		}
		else
		{
			// The stack is read once into a local, and the push follows the pop, so MobaScore
			// takes this menu's place.
			MenuStack menuStack = this.MenuStack;
			menuStack.Pop();
			menuStack.Push(typeof(MobaScore), true);
		}
	}

	private void OnIntroStep2(object sender, TouchEventArgs touchEvent)
	{
		// Killing the timer matters when the back key arrived first; otherwise the pending tween
		// would call this method again.
		if (tween_timer != null)
		{
			tween_timer.Kill();
		}
		tween_timer = null;
		if (this.Stage == null || this.Root == null)
		{
			return;
		}
		// A new score item is created and added on each call.
		mc_mobaScore = new ArenaScoreItem();
		mc_mobaScore.Name = "mc_mobaScore";
		mc_mobaScore.X = -155f;
		mc_mobaScore.Y = -75f;
		mc_mobaScore.ScaleX = 1f;
		mc_mobaScore.ScaleY = 1f;
		mc_mobaScore.Alpha = 1f;
		mc_mobaScore.AssetBackground.Visible = false;
		mc_championHolder.AddChild(mc_mobaScore);
		AsyncOpponentVO asyncOpponentVO = new AsyncOpponentVO(null);
		asyncOpponentVO.PlayerName = _playerProfileBridge.GetPlayerName();
		int eloScore = _playerProfileBridge.Profile.MobaSection.EloScore;
		// Example: an Elo of 1500 with a modification of +25 shows 1525 and a difference of 25;
		// without args both use a modification of 0.
		asyncOpponentVO.Score = eloScore + (_mobaRewardArgs?.EloModification ?? 0);
		asyncOpponentVO.Level = _playerProfileBridge.GetPlayerLevel();
		asyncOpponentVO.AvatarPath = _playerProfileBridge.GetPlayerAvatar();
		mc_mobaScore.AsyncPvpVo = asyncOpponentVO;
		mc_mobaScore.ScoreDifference = _mobaRewardArgs?.EloModification ?? 0;
		mc_champion = new VictoryRewardChampionItem();
		mc_champion.Name = "mc_champion";
		mc_champion.X = 550f;
		mc_champion.Y = 185f;
		mc_champion.Visible = false;
		mc_championHolder.AddChild(mc_champion);
		ChampionVO championVO = null;
		// With no cached player, mc_champion stays hidden and no XP animation runs.
		PlayerVO playerVO = this.Root.GetAndReleaseCachedData<PlayerVO>("UI_MobaCurrentPlayer", null);
		if (playerVO != null)
		{
			championVO = playerVO.SelectedChampionVo;
			// A UniqueID of -1 leaves mc_champion hidden, and the XP block below skips that
			// champion as well.
			if (championVO.UniqueID != -1)
			{
				mc_champion.ChampionVO = championVO;
				mc_champion.Visible = true;
			}
		}
		if (championVO != null && _mobaRewardArgs != null && championVO.UniqueID != -1)
		{
			int chosenXPAmount = _mobaRewardArgs.RewardData.ChosenXPAmount;
			InventoryBridge bridge = this.Root.GetBridge<InventoryBridge>();
			// Level is derived from the XP held before the match reward is added below.
			championVO.Level = bridge.GetLevelForXP(championVO.Star, championVO.XP, championVO.Saga != 0);
			// At max level the bar is shown full, with no animation and no XP sound.
			if (championVO.Level == championVO.MaxLevel)
			{
				mc_champion.LevelPercent = 1f;
				mc_champion.ChampionVO = championVO;
				mc_champion.IsEmpty = false;
				mc_champion.HasLeveledUp = false;
				mc_champion.LevelUpTF.Text = LocalizationManager.FromStringID("menu.common_max_level");
			}
			else
			{
				// The target level is clamped to MaxLevel: Level 9 with MaxLevel 10 targets level
				// 10, and so does Level 10.
				championVO.XPForLevel = bridge.GetXPForLevel(championVO.Star, ((championVO.Level + 1 >= championVO.MaxLevel) ? championVO.MaxLevel : (championVO.Level + 1)), championVO.Saga != 0);
				championVO.XPForPreviousLevel = bridge.GetXPForLevel(championVO.Star, championVO.Level, championVO.Saga != 0);
				mc_champion.ChampionVO = championVO;
				mc_champion.IsEmpty = false;
				mc_champion.Experience = chosenXPAmount;
				// LevelPercent is read before and after XP grows, giving the bar's start and end;
				// PlayExpAnimation clamps an end above 1, and ExpAnimationCompleHandler carries
				// the rest into the next level.
				float previousPercent = championVO.LevelPercent;
				championVO.XP += chosenXPAmount;
				float newPercent = championVO.LevelPercent;
				mc_champion.HasLeveledUp = false;
				PlayExpAnimation(mc_champion, previousPercent, newPercent, 350);
			}
		}
		TweenLite.To(mc_titleHolder, 300, new TweenLiteArgs(null, 190f, 1f, 1f, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null), int.MinValue, null);
		// Detaches this method from Stage.TouchEnd in case it was attached, then moves straight on
		// to step 3.
		Stage.TouchEnd -= new TouchEventHandler(OnIntroStep2);
		OnIntroStep3(null, null);
	}

	private void OnIntroStep3(object sender, TouchEventArgs touchEvent)
	{
		// Same detaching as in step 2, so a later stage touch cannot run this step again.
		Stage.TouchEnd -= new TouchEventHandler(OnIntroStep3);
		tf_continue.Visible = false;
		mc_decotitleHolder.Visible = false;
		tf_rewardsLabel.Visible = true;
		tf_rewardsLabel.Alpha = 0f;
		TweenLite.To(tf_rewardsLabel, 500, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1f, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null), int.MinValue, null);
		// Champion and rewards enter together at 200 ms; the buttons follow at 1200 ms, after both
		// slide-ins have finished.
		Tween.DelayedCall(200f, new Tween.DelayedDelegate(PlayChampionAnimation), null, null);
		Tween.DelayedCall(200f, new Tween.DelayedDelegate(PlayRewardAnimation), null, null);
		Tween.DelayedCall(1200f, new Tween.DelayedDelegate(PlayButtonsAnimation), null, null);
		RootManager.IsShowClickAnywhere = false;
	}

	private void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
		// The shop redirect runs only when Root.Environment is 0; otherwise the press does
		// nothing.
		if (this.Root.Environment == 0)
		{
			// Leaves the target view type and the PvP tab index in the temporary cache, then loads
			// the hub.
			this.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ShopView));
			this.Stage.World.TemporaryCache.SetData<string>("UI_RedirectionTabIndex", ShopBridge.TAB_INDEX_PVP);
			this.Root.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>().LoadHUB();
		}
	}

	private void ExpAnimationCompleHandler(ITween tween, object param)
	{
		// param is the item that PlayExpAnimation passed as onCompleteParams.
		VictoryRewardChampionItem victoryRewardChampionItem = (VictoryRewardChampionItem)param;
		InventoryBridge bridge = this.Root.GetBridge<InventoryBridge>();
		// A full bar with at least two levels left before max levels up and runs the bar again
		// from 0. Example: Level 5 with MaxLevel 10 becomes 6, and its target threshold is level
		// 7.
		if (victoryRewardChampionItem.LevelPercent >= 1f && victoryRewardChampionItem.ChampionVO.Level + 1 < victoryRewardChampionItem.ChampionVO.MaxLevel)
		{
			victoryRewardChampionItem.HasLeveledUp = true;
			ChampionVO championVO = victoryRewardChampionItem.ChampionVO;
			victoryRewardChampionItem.Level = championVO.Level = championVO.Level + 1;
			victoryRewardChampionItem.ChampionVO = championVO;
			championVO.XPForLevel = bridge.GetXPForLevel(championVO.Star, ((championVO.Level + 1 >= championVO.MaxLevel) ? championVO.MaxLevel : (championVO.Level + 1)), championVO.Saga != 0);
			championVO.XPForPreviousLevel = bridge.GetXPForLevel(championVO.Star, championVO.Level, championVO.Saga != 0);
			TweenMax.To(victoryRewardChampionItem.LevelProgressBar, 50, new
			{
				tint = 12303291,
				repeat = 1,
				yoyo = true,
				cancelationToken = this
			}, int.MinValue, null);
			this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");
			if (victoryRewardChampionItem.VfxManager == null)
			{
				victoryRewardChampionItem.VfxManager = this.Root.VfxManager;
			}
			victoryRewardChampionItem.PlayLevelUpVFX();
			// Replays from empty to the new percent, which calls this handler again until the bar
			// stops short of full or reaches the last level before max.
			PlayExpAnimation(victoryRewardChampionItem, 0f, championVO.LevelPercent);
			return;
		}
		victoryRewardChampionItem.ReleaseExpVFX();
		// A full bar with exactly one level left, for example Level 9 with MaxLevel 10, sets the
		// level to MaxLevel and shows the display max level with the max-level text.
		if (victoryRewardChampionItem.LevelPercent == 1f && victoryRewardChampionItem.ChampionVO.Level + 1 == victoryRewardChampionItem.ChampionVO.MaxLevel)
		{
			victoryRewardChampionItem.ChampionVO.Level = victoryRewardChampionItem.ChampionVO.MaxLevel;
			victoryRewardChampionItem.Level = victoryRewardChampionItem.ChampionVO.DisplayMaxLevel;
			victoryRewardChampionItem.LevelUpTF.Text = LocalizationManager.FromStringID("menu.common_max_level");
			this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");
			TweenMax.To(victoryRewardChampionItem.LevelProgressBar, 50, new
			{
				tint = 12303291,
				repeat = 1,
				yoyo = true,
				cancelationToken = this
			}, int.MinValue, null);
		}
		// Reached on every path that ends the chain, stopping the looped sound that
		// PlayExpAnimation started.
		this.Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
		_isExpSFXPlaying = false;
	}

	public override void OnBackKeyPress()
	{
		// Before OnIntroStep3 the prompt is still Visible, so back skips the intro; once the
		// buttons show, back acts like Continue.
		if (tf_continue.Visible)
		{
			OnIntroStep2(null, null);
		}
		else if (mc_buttonHolder.Visible)
		{
			ContinueTouchEndHandler(null, null);
		}
	}

	public async Task PlayVFXAsync(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
	{
		try
		{
			VfxManager = vfxManager ?? VfxManager;
			if (VfxManager == null)
			{
				return;
			}
			// The token comes from the menu's taskTokenSource; checking it after the await keeps a
			// VFX that finished loading after cancellation from being added, and the catch below
			// means callers resume normally.
			CancellationToken ct = taskTokenSource.Token;
			VFX vfx = await VfxManager.GetInstanceAsync(ct, filename, default(VFXManager.ReleaseMode));
			ct.ThrowIfCancellationRequested();
			// Named by current count, so the third instance is mc_vfx_2.
			vfx.Name = "mc_vfx_" + list_vfxInstances.Count;
			vfx.UniformScale = scale;
			vfx.Loop = false;
			vfx.X = posX;
			vfx.Y = posY;
			vfx.RotationX = rotationX;
			vfx.RotationY = rotationY;
			mc_vfxHolder.AddChild(vfx);
			list_vfxInstances.Add(vfx);
		}
		catch (OperationCanceledException)
		{
		}
	}

	/// <summary>
	/// Fire-and-forget wrapper; as async void it cannot be awaited, and PlayVFXAsync already
	/// swallows cancellation.
	/// </summary>
	public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
	{
		await PlayVFXAsync(filename, posX, posY, scale, rotationX, rotationY, vfxManager);
	}

	public void ReleaseVFX()
	{
		// If any of these is missing, nothing is released and the list keeps its entries.
		if (this.Stage != null && this.Root != null && VfxManager != null)
		{
			foreach (VFX vfx in list_vfxInstances)
			{
				this.Root.VfxManager.ReleaseInstance(vfx);
			}
			list_vfxInstances.Clear();
			mc_vfxHolder.RemoveAllChildren();
		}
	}

	private void PlayExpAnimation(VictoryRewardChampionItem item, float xpFrom, float xpTo, int delay = 0)
	{
		// The bar jumps to the start value before the tween runs.
		item.LevelPercent = xpFrom;
		if (item.VfxManager == null)
		{
			item.VfxManager = this.Root.VfxManager;
		}
		item.PlayExpVFX();
		// Duration scales with the distance travelled, 1200 ms for a full bar: 0.25 to 0.75 takes
		// 600 ms, and 0.25 to 1.4 is clamped to 1 and takes 900 ms.
		TweenMax.To(item, (int)(1200f * (Math.Min(xpTo, 1f) - xpFrom)), new
		{
			delay = delay,
			LevelPercent = Math.Min(xpTo, 1f),
			onComplete = new TweenDelegate(ExpAnimationCompleHandler),
			onCompleteParams = item,
			cancelationToken = this
		}, int.MinValue, null);
		if (!_isExpSFXPlaying)
		{
			this.Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase", false);
			_isExpSFXPlaying = true;
		}
	}

	private async void PlayIntroAnimation()
	{
		// The background is dimmed before the emblem loads; the await means the music and
		// everything after start only once the load has finished or been cancelled.
		this.Root.GetControl<Background>().Alpha = 0.1f;
		await PlayVFXAsync("Templates/vfx/menus/victory/vfx_menus_victory_emblem.tx", 1024f, 570f, 100f, 0f, 0f);
		this.Root.GetBridge<SoundBridge>().PlayMusic("m_ui_moba_match_win");
		TweenMax.To(this.Root.GetControl<Background>(), 1500, new
		{
			alpha = 0.8f
		}, int.MinValue, null);
		// The title plays 1600 ms after the emblem, while the background is still fading up.
		Tween.DelayedCall(1600f, new Tween.DelayedDelegate(PlayTitleAnimation), null, tweenCancellationToken);
		// A zero-length tween with a 2500 ms delay works as a timer for
		// OnIntroAnimationEndHandler; it is stored so that OnIntroStep2 can kill it.
		tween_timer = TweenMax.To(tf_continue, 0, new
		{
			delay = 2500,
			alpha = 0f,
			onComplete = new TweenDelegate(OnIntroAnimationEndHandler)
		}, int.MinValue, null);
	}

	private void PlayTitleAnimation(object param)
	{
		// Both holders start low on screen so that they can rise later; the deco holder sits 20
		// above the main one.
		mc_titleHolder.Y = 785f;
		mc_titleHolder.Alpha = 1f;
		mc_titleHolder.Visible = true;
		mc_decotitleHolder.Visible = true;
		mc_decotitleHolder.Y = 765f;
		tf_victoryDeco.Alpha = 0f;
		// The deco text pulses up to 0.6 and back once.
		TweenMax.To(tf_victoryDeco, 500, new
		{
			delay = 0,
			alpha = 0.6f,
			repeat = 1,
			yoyo = true,
			cancelationToken = this
		}, int.MinValue, null);
		// The title starts at 4x scale and transparent, and shrinks to normal size in 200 ms.
		TweenMax.From(mc_titleHolder, 200, new
		{
			delay = 0,
			alpha = 0f,
			scaleX = 4f,
			scaleY = 4f,
			cancelationToken = this
		}, int.MinValue, null);
		// The deco holder grows to 4x while fading out over 300 ms, leaving an expanding echo of
		// the title.
		TweenMax.To(mc_decotitleHolder, 300, new
		{
			delay = 0,
			alpha = 0f,
			scaleX = 4f,
			scaleY = 4f,
			cancelationToken = this
		}, int.MinValue, null);
		// At 725 ms the holder rises to y 240. Its two victory texts fade out in 75 ms from 700
		// ms, so when it arrives only tf_rewardsLabel, shown by OnIntroStep3, is left in it.
		TweenMax.To(mc_titleHolder, 375, new
		{
			delay = 725,
			y = 240
		}, int.MinValue, null);
		TweenMax.To(tf_victory, 75, new
		{
			delay = 700,
			alpha = 0
		}, int.MinValue, null);
		TweenMax.To(tf_victoryDeco, 75, new
		{
			delay = 700,
			alpha = 0
		}, int.MinValue, null);
	}

	private void PlayChampionAnimation(object param)
	{
		// Slides in from x -1024 to the X set in Init, with an exponential ease-out.
		TweenMax.From(mc_championHolder, 300, new
		{
			x = -1024,
			alpha = 0f,
			ease = new Tween.EaseDelegate(Easing.Exponential.EaseOut)
		}, int.MinValue, null);
		mc_championHolder.Visible = true;
	}

	private void PlayRewardAnimation(object param)
	{
		if (this.Stage == null || this.Root == null)
		{
			return;
		}
		// Sets the row count from BasicRewards before the loop below reads rows by index.
		list_rewards.ItemCount = BasicRewards.Count;
		TweenMax.From(list_rewards, 300, new
		{
			x = 3072,
			alpha = 0f,
			ease = new Tween.EaseDelegate(Easing.Exponential.EaseOut)
		}, int.MinValue, null);
		bool isSfxPlaying = false;
		// One shared stop handler; each counting row's tween calls it on completion, and because
		// they share the same delay and duration, the sound stops as they finish.
		TweenDelegate stopSfxHandler = delegate
		{
			isSfxPlaying = false;
			this.Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
		};
		for (int i = 0; i < list_rewards.ItemCount; i++)
		{
			VictoryRewardItem victoryRewardItem = list_rewards.GetItemByDataIndex(i) as VictoryRewardItem;
			// Amounts of 2 or less appear at once; larger ones count up from 0 over 500 ms after a
			// 100 ms delay, starting from the already capped value.
			if (victoryRewardItem.CurrencyValue > 2)
			{
				if (!isSfxPlaying)
				{
					isSfxPlaying = true;
					this.Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase", false);
				}
				TweenMax.From(victoryRewardItem, 500, new
				{
					delay = 100,
					CurrencyValue = 0,
					onComplete = stopSfxHandler
				}, int.MinValue, null);
			}
		}
		list_rewards.Visible = true;
	}

	private void PlayButtonsAnimation(object param)
	{
		// Slides up from y 558 while fading in.
		TweenMax.From(mc_buttonHolder, 300, new
		{
			y = 558,
			alpha = 0
		}, int.MinValue, null);
		mc_buttonHolder.Visible = true;
	}
}
