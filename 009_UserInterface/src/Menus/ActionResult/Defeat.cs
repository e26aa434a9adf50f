/*
 * Shows the defeat screen after a lost battle and routes the player onward: replay, an auto-replay
 * countdown, regroup, a link chosen by the failure hint, the game-mode screen, the main menu or,
 * for arena, a score comparison. On the first focus, OnFocusIn plays an emblem effect and
 * schedules delayed title, tip and button animations. RefreshData fills labels, costs and link
 * visibility from GameplayBridge, and PlayButtonsAnimation decides which buttons appear for each
 * level type. A full-screen input blocker and the TouchBeginInMenu flag keep touches from acting
 * before the buttons are ready. When auto-replay is on, a tick tween counts secondsToReplay down
 * and replays by itself, and every action that leaves the screen first asks whether to stop
 * auto-replay.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Menus.Arena;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Coop;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.Tower;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// A menu that also implements IVFXPlayable, so effects can be spawned into its own holder and
	/// released together through ReleaseVFX.
	/// </summary>
	internal class Defeat : MenuBase, IVFXPlayable
	{
		private GameplayBridge _gameplayBridge;

		private PlayerProfileBridge _playerProfile;

		/// <summary>
		/// Result data handed in through OnPush. It stays null if the push parameter had another
		/// type; in that case the end-time label is skipped and null is forwarded to StatReport.
		/// </summary>
		private ResultScreenParams _resultScreenArgs;

		/// <summary>
		/// Captcha parameter created on the first replay press. Once its Validated flag is set,
		/// later replay presses on this instance skip the captcha.
		/// </summary>
		private CaptchaPopUpParam _captchaResult;

		/// <summary>
		/// Tween whose update callback drives the auto-replay countdown. It is created on focus in
		/// and after a cancelled stop alert, and it is killed on focus out and when the stop alert
		/// opens.
		/// </summary>
		private TweenLite tick_timer;

		/// <summary>
		/// Full-screen, almost transparent rectangle added last in Init so it lies over the other
		/// children. RemoveBlocker hides it, and each replay request shows it again.
		/// </summary>
		private Sprite mc_inputBlocker;

		private Sprite mc_buttonHolder;

		private FreemiumBarCurrencyButton btn_energy;

		private FreemiumBarCurrencyButton btn_currency;

		private Sprite mc_titleHolder;

		private TextBase tf_defeat;

		private TextBase tf_missionName;

		/// <summary>
		/// Copy of the big defeat word with a wider glow; PlayTitleAnimation fades it in under
		/// tf_defeat and out again.
		/// </summary>
		private TextBase tf_defeatDeco;

		/// <summary>
		/// Second title group laid out like mc_titleHolder; PlayTitleAnimation moves it to the same
		/// height but keeps it hidden.
		/// </summary>
		private Sprite mc_decotitleHolder;

		private TextBase tf_decoDefeat;

		private TextBase tf_decoMissionName;

		private Sprite mc_tipHolder;

		private TextBase tf_tipLabel;

		private TextBase tf_tip;

		private SimpleButton btn_mainMenu;

		private SimpleButton btn_regroup;

		private SimpleButton btn_mode;

		private SimpleButton btn_link;

		private PurchaseButton btn_replay;

		private PurchaseButton4 btn_autoReplay;

		private SimpleButton btn_groupReplay;

		private SimpleButton btn_report;

		private ArenaScore mc_arenaScore;

		private TextBase tf_continue;

		private WorldDisplay mc_vfxHolder;

		/// <summary>
		/// VFX instances fetched in manual release mode. ReleaseVFX hands each one back to the
		/// manager, so every instance added to the holder must also be recorded here.
		/// </summary>
		private List<VFX> list_vfxInstances;

		private TextBase tf_endTime;

		private TextBase tf_autoReplayTime;

		/// <summary>
		/// Resolved through Root on each read; it yields null when the menu has no root, and
		/// PlayVFXAsync and ReleaseVFX then do nothing.
		/// </summary>
		public VFXManager VfxManager
		{
			get
			{
				VFXManager result;
				if (base.Root != null)
				{
					result = base.Root.VfxManager;
				}
				else
				{
					result = null;
				}
				return result;
			}
			set
			{
			}
		}

		/// <summary>
		/// Mission title held by the text field; RefreshData sets it on every focus gain.
		/// </summary>
		public string MissionName
		{
			get
			{
				return this.tf_missionName.Text;
			}
			set
			{
				this.tf_missionName.Text = value;
			}
		}

		/// <summary>
		/// Set to false on every focus in and to true by the stage's touch-begin capture. The
		/// replay, mode, main-menu and regroup handlers therefore act only on a touch that began
		/// after this menu gained focus; OnBackKeyPress sets it itself.
		/// </summary>
		public bool TouchBeginInMenu { get; set; }

		/// <summary>
		/// Seconds left before an automatic replay, where -1 means no countdown.
		/// PlayButtonsAnimation starts it from the CRM value, and a manual replay or group replay
		/// sets it back to -1.
		/// </summary>
		private int secondsToReplay = -1;

		public Defeat()
		{
			base.Name = "menu_defeat";
			// The shared freemium bar is off because this menu places its own energy and
			// speed-shard buttons.
			base.ShowFreemiumBar = false;
			base.BackgroundType = BackgroundType.Default;
			base.ViewId = "menu_defeat";
			base.Mockup = "dh6_defeat.png";
		}

		/// <summary>
		/// Builds the whole display tree once. Most buttons and holders start hidden or transparent
		/// and are revealed later by the intro animations, PlayButtonsAnimation or RefreshData.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			this.mc_titleHolder = new Sprite();
			this.mc_titleHolder.Name = "mc_titleHolder";
			this.mc_titleHolder.MouseEnabled = false;
			this.mc_titleHolder.MouseChildren = false;
			// The title group is centred horizontally, and each text field sits at X -512 with
			// width 1024, so the text spans 512 on either side of the group's origin.
			this.mc_titleHolder.X = Config.Global.Master.Center.X;
			this.mc_titleHolder.Visible = false;
			this.mc_titleHolder.Y = 250f;
			this.tf_missionName = new TextBase();
			this.tf_missionName.Name = "tf_missionName";
			this.tf_missionName.X = -512f;
			this.tf_missionName.Y = 104f;
			this.tf_missionName.FontName = "Roboto-Bold";
			this.tf_missionName.FontSize = 36;
			this.tf_missionName.TextColor = 13686517U;
			this.tf_missionName.Width = 1024f;
			this.tf_missionName.IsUpperCase = true;
			// Starts transparent; PlayTitleAnimation fades it in after the big word has moved up.
			this.tf_missionName.Alpha = 0f;
			this.mc_titleHolder.AddChild(this.tf_missionName);
			this.tf_defeatDeco = new TextBase();
			this.tf_defeatDeco.Name = "tf_DefeatDeco";
			this.tf_defeatDeco.X = -512f;
			this.tf_defeatDeco.Y = -6f;
			this.tf_defeatDeco.FontName = "BebasNeue";
			this.tf_defeatDeco.FontSize = 200;
			this.tf_defeatDeco.TextColor = 15396086U;
			this.tf_defeatDeco.Width = 1024f;
			this.tf_defeatDeco.StringID = "menu.endscenario_defeat";
			this.tf_defeatDeco.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(3435079734U), 64f, 32f, 1f, false)
			};
			this.tf_defeatDeco.Alpha = 0f;
			this.tf_defeatDeco.Visible = false;
			this.mc_titleHolder.AddChild(this.tf_defeatDeco);
			this.tf_defeat = new TextBase();
			this.tf_defeat.Name = "tf_defeat";
			this.tf_defeat.X = -512f;
			this.tf_defeat.Y = -6f;
			this.tf_defeat.FontName = "BebasNeue";
			this.tf_defeat.FontSize = 200;
			this.tf_defeat.TextColor = 15396086U;
			this.tf_defeat.Width = 1024f;
			this.tf_defeat.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(3149867062U), 48f, 24f, 1f, false)
			};
			this.tf_defeat.StringID = "menu.endscenario_defeat";
			this.mc_titleHolder.AddChild(this.tf_defeat);
			this.mc_decotitleHolder = new Sprite();
			this.mc_decotitleHolder.Name = "mc_decotitleHolder";
			this.mc_decotitleHolder.MouseEnabled = false;
			this.mc_decotitleHolder.MouseChildren = false;
			this.mc_decotitleHolder.X = Config.Global.Master.Center.X;
			this.mc_decotitleHolder.Y = 250f;
			this.mc_decotitleHolder.Visible = false;
			this.tf_decoMissionName = new TextBase();
			this.tf_decoMissionName.Name = "tf_decoMissionName";
			this.tf_decoMissionName.X = -512f;
			this.tf_decoMissionName.Y = 104f;
			this.tf_decoMissionName.FontName = "Roboto-Bold";
			this.tf_decoMissionName.FontSize = 36;
			this.tf_decoMissionName.TextColor = 13686517U;
			this.tf_decoMissionName.Width = 1024f;
			this.tf_decoMissionName.IsUpperCase = true;
			this.mc_decotitleHolder.AddChild(this.tf_decoMissionName);
			this.tf_decoDefeat = new TextBase();
			this.tf_decoDefeat.Name = "tf_decoDefeat";
			this.tf_decoDefeat.X = -512f;
			this.tf_decoDefeat.Y = -6f;
			this.tf_decoDefeat.FontName = "BebasNeue";
			this.tf_decoDefeat.FontSize = 200;
			this.tf_decoDefeat.TextColor = 15396086U;
			this.tf_decoDefeat.Width = 1024f;
			this.tf_decoDefeat.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(3149867062U), 48f, 24f, 1f, false)
			};
			this.tf_decoDefeat.StringID = "menu.endscenario_defeat";
			this.mc_decotitleHolder.AddChild(this.tf_decoDefeat);
			this.mc_buttonHolder = new Sprite();
			this.mc_buttonHolder.Name = "mc_buttonHolder";
			this.AddChild(this.mc_buttonHolder);
			// The replay button pays with the level's energy. RefreshData overwrites CurrencyId
			// and Cost from the difficulty data.
			this.btn_replay = new PurchaseButton(commonButton.btn_large_orange, 90f, 90f, 0f, 20f, 0f, 60f, 20f, 0f, 60f, true, 0.74f);
			this.btn_replay.Name = "btn_replay";
			this.btn_replay.X = 1024f;
			this.btn_replay.Y = 978f;
			this.btn_replay.LabelID = "menu.endscenario_replay";
			this.btn_replay.CurrencyId = "Energy";
			this.btn_replay.SfxTouchEnd = "sfx_ui_confirm";
			this.btn_replay.Visible = false;
			this.mc_buttonHolder.AddChild(this.btn_replay);
			// The auto-replay variant sits exactly over btn_replay. For mission and dungeon
			// levels, PlayButtonsAnimation shows at most one of the two, chosen by
			// IsGoOnAfterLoss.
			this.btn_autoReplay = new PurchaseButton4(commonButton.btn_large_orange, 0.74f);
			this.btn_autoReplay.Name = "btn_autoReplay";
			this.btn_autoReplay.X = this.btn_replay.X;
			this.btn_autoReplay.Y = this.btn_replay.Y;
			this.btn_autoReplay.LabelAsset.Visible = true;
			this.btn_autoReplay.LabelAsset.StringID = "menu.endscenario_replay";
			this.btn_autoReplay.Visible = false;
			this.mc_buttonHolder.AddChild(this.btn_autoReplay);
			// Countdown text placed relative to the replay button, 20 to the right and 40 up.
			this.tf_autoReplayTime = new TextBase();
			this.tf_autoReplayTime.Name = "tf_autoReplayTime";
			this.tf_autoReplayTime.FontName = "Roboto";
			this.tf_autoReplayTime.FontSize = 80;
			this.tf_autoReplayTime.X = this.btn_replay.X + 20f;
			this.tf_autoReplayTime.Y = this.btn_replay.Y - 40f;
			this.tf_autoReplayTime.Visible = false;
			this.mc_buttonHolder.AddChild(this.tf_autoReplayTime);
			// Group replay is added to the menu itself, not to the button holder; it is shown only
			// for coop levels.
			this.btn_groupReplay = new SimpleButton(commonButton.btn_large_orange, true, 0.74f);
			this.btn_groupReplay.Name = "btn_groupReplay";
			this.btn_groupReplay.LabelID = "menu.endscenario_replay";
			this.btn_groupReplay.Textfield.Y = -22f;
			this.btn_groupReplay.Textfield.FontSize = 67;
			this.btn_groupReplay.ScaleX = 0.78f;
			this.btn_groupReplay.ScaleY = 0.78f;
			this.btn_groupReplay.HeightBoundRatio = 0.74f;
			this.btn_groupReplay.Center();
			this.btn_groupReplay.X = 1430f;
			this.btn_groupReplay.Y = 1080f;
			this.btn_groupReplay.Visible = false;
			this.AddChild(this.btn_groupReplay);
			// Only the starting label; PlayButtonsAnimation replaces it for each level type.
			this.btn_mode = new SimpleButton(commonButton.btn_large);
			this.btn_mode.Name = "btn_worldMap";
			this.btn_mode.X = 403f;
			this.btn_mode.Y = 1010f;
			this.btn_mode.ScaleY = (this.btn_mode.ScaleX = 0.75f);
			this.btn_mode.LabelID = "menu.endscenario_adventure";
			this.btn_mode.SfxTouchEnd = "sfx_ui_confirm";
			this.btn_mode.Textfield.FontSize = 50;
			this.btn_mode.Textfield.Filters = Config.TextColors.BasicShadow;
			this.btn_mode.Visible = false;
			this.mc_buttonHolder.AddChild(this.btn_mode);
			this.btn_link = new SimpleButton(commonButton.btn_large_blue);
			this.btn_link.Name = "btn_link";
			this.btn_link.X = 840f;
			this.btn_link.Y = 760f;
			this.btn_link.Textfield.FontSize = 40;
			this.btn_link.Textfield.Filters = Config.TextColors.BasicShadow;
			this.btn_link.SfxTouchEnd = "sfx_ui_confirm";
			this.btn_link.Visible = false;
			this.mc_buttonHolder.AddChild(this.btn_link);
			this.btn_mainMenu = new SimpleButton(commonButton.btn_large);
			this.btn_mainMenu.Name = "btn_mainMenu";
			this.btn_mainMenu.X = 88f;
			this.btn_mainMenu.Y = 1010f;
			this.btn_mainMenu.ScaleY = (this.btn_mainMenu.ScaleX = 0.75f);
			this.btn_mainMenu.LabelID = "menu.endscenario_mainmenu";
			this.btn_mainMenu.Textfield.FontSize = 50;
			this.btn_mainMenu.Textfield.Filters = Config.TextColors.BasicShadow;
			this.btn_mainMenu.SfxTouchEnd = "sfx_ui_confirm";
			this.btn_mainMenu.Visible = false;
			this.mc_buttonHolder.AddChild(this.btn_mainMenu);
			this.btn_regroup = new SimpleButton(commonButton.btn_large);
			this.btn_regroup.Name = "btn_regroup";
			this.btn_regroup.X = 1562f;
			this.btn_regroup.Y = 978f;
			this.btn_regroup.ScaleY = (this.btn_regroup.ScaleX = 1.235f);
			this.btn_regroup.LabelID = "menu.endscenario_regroup";
			this.btn_regroup.Textfield.FontSize = 50;
			this.btn_regroup.Textfield.Filters = Config.TextColors.BasicShadow;
			this.btn_regroup.Visible = false;
			this.btn_regroup.SfxTouchEnd = "sfx_ui_confirm";
			this.mc_buttonHolder.AddChild(this.btn_regroup);
			// The news badge lives inside the main-menu button's content and is found again by the
			// name mc_news in PlayButtonsAnimation.
			Sprite sprite = new NewsIcon(NewsIconType.New);
			sprite.Name = "mc_news";
			sprite.X = 365f;
			sprite.Y = 8f;
			sprite.Visible = false;
			sprite.MouseChildren = false;
			sprite.MouseEnabled = false;
			this.btn_mainMenu.Content.AddChild(sprite);
			this.mc_tipHolder = new Sprite();
			this.mc_tipHolder.Name = "mc_tipHolder";
			this.mc_tipHolder.Visible = false;
			this.mc_tipHolder.MouseChildren = false;
			this.mc_tipHolder.MouseEnabled = false;
			this.AddChild(this.mc_tipHolder);
			this.tf_tip = new TextBase();
			this.tf_tip.Name = "tf_tip";
			this.tf_tip.X = 644f;
			this.tf_tip.Y = 375f;
			this.tf_tip.Width = 890f;
			this.tf_tip.Height = 496f;
			this.tf_tip.Multiline = true;
			this.tf_tip.FontName = "Roboto";
			this.tf_tip.FontSize = 30;
			this.tf_tip.TextColor = 9869556U;
			this.tf_tip.Align = TextFormatAlign.LEFT;
			this.mc_tipHolder.AddChild(this.tf_tip);
			this.tf_tipLabel = new TextBase();
			this.tf_tipLabel.Name = "tf_tipLabel";
			this.tf_tipLabel.X = 512f;
			this.tf_tipLabel.Y = 460f;
			this.tf_tipLabel.Width = 1024f;
			this.tf_tipLabel.FontName = "BebasNeue";
			this.tf_tipLabel.FontSize = 80;
			this.tf_tipLabel.TextColor = 15396086U;
			this.tf_tipLabel.Align = TextFormatAlign.CENTER;
			this.tf_tipLabel.StringID = "menu.endscenario_tip_title";
			this.mc_tipHolder.AddChild(this.tf_tipLabel);
			// Starts on the standard energy currency; RefreshData switches it to PVP or dungeon
			// energy where needed.
			this.btn_energy = new FreemiumBarCurrencyButton();
			this.btn_energy.Name = "btn_energy";
			this.btn_energy.Currency = Game.Energy.Type.Energy.ToString();
			this.btn_energy.IconPath = CurrencyData.GetCurrencyIconPath(this.btn_energy.Currency);
			this.btn_energy.X = 1694f;
			this.btn_energy.Y = 62f;
			this.AddChild(this.btn_energy);
			// Speed-shard balance, shown only while auto-replay continues after a loss.
			this.btn_currency = new FreemiumBarCurrencyButton();
			this.btn_currency.Name = "btn_currency";
			this.btn_currency.Visible = false;
			this.btn_currency.Currency = Game.Currency.Type.SpeedShard.ToString();
			this.btn_currency.IconPath = CurrencyData.GetCurrencyIconPath(this.btn_currency.Currency);
			this.btn_currency.X = 1500f;
			this.btn_currency.Y = 62f;
			this.AddChild(this.btn_currency);
			this.tf_endTime = new TextBase();
			this.tf_endTime.Name = "tf_timer";
			this.tf_endTime.Width = 200f;
			this.tf_endTime.X = 1810f;
			this.tf_endTime.Y = 185f;
			this.tf_endTime.FontName = "BebasNeue";
			this.tf_endTime.FontSize = 50;
			this.tf_endTime.TextColor = 15396086U;
			this.tf_endTime.Align = TextFormatAlign.RIGHT;
			this.tf_endTime.Filters = Config.TextColors.LightBlueShadow;
			this.tf_endTime.MouseEnabled = false;
			this.AddChild(this.tf_endTime);
			this.btn_report = new SimpleButton(menuBattleReport.battleReport_btn, true);
			this.btn_report.Name = "btn_report";
			this.btn_report.X = 1960f;
			this.btn_report.Y = 85f;
			// The battle report is offered only in the action environment. Root must already be
			// set when Init runs, because it is dereferenced here.
			this.btn_report.Visible = (base.Root.Environment == RootManager.EnvironmentTypes.Action);
			this.mc_buttonHolder.AddChild(this.btn_report);
			this.tf_continue = new TextBase();
			this.tf_continue.Name = "tf_continue";
			this.tf_continue.FontSize = 50;
			this.tf_continue.Width = 800f;
			tf_continue.X = Config.Global.Master.Center.X - 400;
			tf_continue.Y = 900;
			// The prompt text depends on the input mode: gamepad is checked first, then keyboard
			// support, and otherwise the touch wording is used.
			if (Game.ControlModeManager.IsGamePadMode())
			{
				this.tf_continue.StringID = "tutorialwin.moba_tap_to_continue_Ctrl";
			}
			else if (RootManager.IsKeyboardSupport)
			{
				this.tf_continue.StringID = "tutorialwin.moba_tap_to_continue_win";
			}
			else
			{
				this.tf_continue.StringID = "menu.moba_tap_to_continue";
			}
			this.tf_continue.Alpha = 0f;
			this.AddChild(this.tf_continue);
			this.mc_vfxHolder = new WorldDisplay();
			this.mc_vfxHolder.Name = "mc_vfxHolder";
			this.AddChild(this.mc_vfxHolder);
			this.list_vfxInstances = new List<VFX>();
			// These adds come after the tip, text and effect layers, so the title groups and
			// buttons draw above them, and the input blocker, added last, covers everything.
			this.AddChild(this.mc_decotitleHolder);
			this.AddChild(this.mc_titleHolder);
			this.AddChild(this.mc_buttonHolder);
			// Sized to the master area here and stretched to the full stage on each focus in.
			this.mc_inputBlocker = Draw.DrawRectangle(Config.Global.Master, 0U, null);
			this.mc_inputBlocker.Name = "mc_inputBlocker";
			this.mc_inputBlocker.Alpha = 0.01f;
			this.AddChild(this.mc_inputBlocker);
			// Quest and challenge data are parsed only once the challenge bridge reports it is
			// initialised, quests first. PlayButtonsAnimation later asks both bridges about
			// unclaimed rewards.
			ChallengeBridge bridge = base.Root.GetBridge<ChallengeBridge>();
			if (bridge.IsInit)
			{
				QuestBridge questBridge = base.Root.GetBridge<QuestBridge>();
				questBridge.ParseRawData();
				bridge.ParseRawData();
			}
			this._playerProfile = base.Root.GetBridge<PlayerProfileBridge>();
			this._gameplayBridge = base.Root.GetBridge<GameplayBridge>();
			// Tutorial targets for the link and main-menu buttons, looked up by these ids.
			base.RegisterTutorialTarget("defeat_btn_link", this.btn_link, 0f, 0f, null);
			base.RegisterTutorialTarget("defeat_btn_main", this.btn_mainMenu, 0f, 0f, null);
		}

		protected override void Destroy()
		{
			// After base teardown both bridge references become null.
			base.Destroy();
			this._playerProfile = null;
			this._gameplayBridge = null;
		}

		/// <summary>
		/// Each subscription here has a matching removal in UnregisterFocusedListeners, so these
		/// events reach the menu only while it has focus. Replay and auto-replay share one handler.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			this.btn_energy.TouchEnd += this.EnergyTouchEndHandler;
			this.btn_replay.TouchEnd += this.ReplayTouchEndHandler;
			this.btn_autoReplay.TouchEnd += this.ReplayTouchEndHandler;
			this.btn_link.TouchEnd += this.LinkTouchEndHandler;
			this.btn_mode.TouchEnd += this.GameModeTouchEndHandler;
			this.btn_mainMenu.TouchEnd += this.MainMenuTouchEndHandler;
			this.btn_regroup.TouchEnd += this.RegroupTouchEndHandler;
			base.Root.GetBridge<PlayerProfileBridge>().EnergyChanged += this.ProfileEnergyChangedHandler;
			base.Stage.CaptureTouchBegin += this.StageCaptureTouchBeginHandler;
			this.btn_report.TouchEnd += this.ReportTouchEndHandler;
			this.btn_groupReplay.TouchEnd += this.GroupReplayTouchEndHandler;
			// Starts the countdown tween. OnTimerUpdateHandler does nothing unless secondsToReplay
			// is non-negative and auto-replay is still on.
			this.tick_timer = TweenLite.To(this, 1000, new TweenLiteArgs
			{
				OnUpdate = this.OnTimerUpdateHandler,
				OnUpdateParams = this
			}, int.MinValue, null);
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.btn_energy.TouchEnd -= this.EnergyTouchEndHandler;
			this.btn_replay.TouchEnd -= this.ReplayTouchEndHandler;
			this.btn_autoReplay.TouchEnd -= this.ReplayTouchEndHandler;
			this.btn_link.TouchEnd -= this.LinkTouchEndHandler;
			this.btn_mode.TouchEnd -= this.GameModeTouchEndHandler;
			this.btn_mainMenu.TouchEnd -= this.MainMenuTouchEndHandler;
			this.btn_regroup.TouchEnd -= this.RegroupTouchEndHandler;
			base.Root.GetBridge<PlayerProfileBridge>().EnergyChanged -= this.ProfileEnergyChangedHandler;
			base.Stage.CaptureTouchBegin -= this.StageCaptureTouchBeginHandler;
			this.btn_report.TouchEnd -= this.ReportTouchEndHandler;
			this.btn_groupReplay.TouchEnd -= this.GroupReplayTouchEndHandler;
			// The null check is needed because ShowStopAlert may already have killed and cleared
			// the timer.
			if (this.tick_timer != null)
			{
				this.tick_timer.Kill();
				this.tick_timer = null;
			}
		}

		/// <summary>
		/// Starts the defeat music, keeps the result parameters when the push carried
		/// ResultScreenParams, and resumes notifications under the root key.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			base.Root.GetBridge<SoundBridge>().PlayMusic("m_ui_defeat");
			if (e.Param != null && e.Param is ResultScreenParams)
			{
				this._resultScreenArgs = (e.Param as ResultScreenParams);
			}
			base.Root.GetBridge<NotificationBridge>().ResumeNotifications("KEY_ROOT");
		}

		/// <summary>
		/// Runs on every focus gain. RefreshData and the blocker sizing always run. The intro
		/// sequence runs only while IsDataUpToDate is false, so returning from a pushed menu such
		/// as StatReport or the captcha shows the link button at once without replaying the
		/// animation.
		/// </summary>
		protected override async void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Lets a throbber flush remove the input blocker while a DefeatReplay transaction is
			// pending.
			base.Root.GetControl<Throbber>().FlushThrobber = new Throbber.FlushThrobberDelegate(this.onFlushThrobber);
			this.RefreshData();
			this.TouchBeginInMenu = false;
			PositionUtilities.SetFullScreen(this.mc_inputBlocker, this.Stage, true);
			if (this.IsDataUpToDate)
			{
				this.btn_link.Alpha = 1f;
			}
			else
			{
				// The background is dimmed to 0.1 while the emblem effect loads, then tweened
				// toward 0.8.
				base.Root.GetControl<Background>().Alpha = 0.1f;
				await this.PlayVFXAsync("Templates/vfx/menus/defeat/visual/v_vfx_menus_defeat_emblem.tx", 1024f, 550f, 100f, 0f, 0f, null);
				TweenMax.To(base.Root.GetControl<Background>(), 500, new { alpha = 0.8f }, int.MinValue, null);
				// Intro timeline: the title at 800 and the tip at 2100. At 2600 either the buttons
				// appear or, for arena, the tap-to-continue prompt that leads to the score panel.
				// All three calls use the menu's tweenCancellationToken.
				Tween.DelayedCall(800f, new Tween.DelayedDelegate(this.PlayTitleAnimation), null, this.tweenCancellationToken);
				Tween.DelayedCall(2100f, new Tween.DelayedDelegate(this.PlayTipAnimation), null, this.tweenCancellationToken);
				if (GameplayBridge.LevelType != LevelType.Arena)
				{
					Tween.DelayedCall(2600f, new Tween.DelayedDelegate(this.PlayButtonsAnimation), null, this.tweenCancellationToken);
				}
				else
				{
					Tween.DelayedCall(2600f, new Tween.DelayedDelegate(this.ShowTapToContine), null, this.tweenCancellationToken);
				}
				// Marks in the world cache that the post-action phase has begun.
				base.Stage.World.TemporaryCache.SetData<bool>("UI_IsPostActionPhase", true);
				if (this._resultScreenArgs != null)
				{
					// The end time is shown only when result parameters exist and carry a
					// non-default time.
					if (this._resultScreenArgs.EndTime != default(Time))
					{
						this.tf_endTime.Text = TextUtilities.FormatTime((double)this._resultScreenArgs.EndTime.Milliseconds);
					}
				}
				// Set after scheduling, so later focus gains skip this branch.
				this.IsDataUpToDate = true;
			}
			// Both branches end with the background at 0.8; OnFocusOut restores full opacity.
			base.Root.GetControl<Background>().Alpha = 0.8f;
		}

		/// <summary>
		/// Undoes the background dimming and detaches the throbber flush delegate before the base
		/// focus-out runs.
		/// </summary>
		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.Root.GetControl<Background>().Alpha = 1f;
			base.Root.GetControl<Throbber>().FlushThrobber = null;
			base.OnFocusOut(sender, e);
		}

		/// <summary>
		/// Takes an unused parameter so it matches Tween.DelayedDelegate and can be scheduled
		/// directly.
		/// </summary>
		private void RemoveBlocker(object param)
		{
			this.mc_inputBlocker.Visible = false;
		}

		/// <summary>
		/// Hides the blocker only when the throbber holds a DefeatReplay key, so flushes for other
		/// transactions leave it in place.
		/// </summary>
		private void onFlushThrobber()
		{
			if (base.Root.GetControl<Throbber>().KeyStack.ContainsKey("DefeatReplay"))
			{
				this.RemoveBlocker(null);
			}
		}

		private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Opens the statistics report with the same result parameters, which may be null.
			base.MenuStack.Push(typeof(StatReport), this._resultScreenArgs);
		}

		private void EnergyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Cancels any running countdown first. Without a validated captcha, it re-enables input,
		/// ends the TeamSelectionStartBattle throbber transaction, pushes a CaptchaPopUp with a
		/// fresh parameter and moves the replay into the popup's callback. Otherwise it blocks
		/// input, opens a DefeatReplay throbber transaction and asks the bridge to replay, passing
		/// whether auto-replay continues after losses.
		/// </summary>
		private void ReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.secondsToReplay = -1;
			if (this.TouchBeginInMenu)
			{
				if (this._captchaResult == null || !this._captchaResult.Validated)
				{
					base.MouseChildren = (this.MouseEnabled = true);
					base.Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
					// The new parameter is stored before the push, so the popup's validation is
					// seen on the next press.
					base.MenuStack.Push(typeof(CaptchaPopUp), this._captchaResult = new CaptchaPopUpParam());
					// GetMenuByType is called right after Push to attach the callback to the popup
					// just opened.
					base.MenuStack.GetMenuByType<CaptchaPopUp>().Callback = delegate ()
					{
						this.mc_inputBlocker.Visible = true;
						base.Root.GetControl<Throbber>().TransactionBegin("DefeatReplay", null, true);
						this._gameplayBridge.ReplayLevel(new Action<StartMissionResult>(this.ReplayLevelCallback), this.IsGoOnAfterLoss());
						// The tracking redirection is set to AUTO_REPLAY on both the captcha path
						// and the direct path.
						TrackingBridge.StartMissionRedirection = MissionRedirection.AUTO_REPLAY;
					};
				}
				else
				{
					this.mc_inputBlocker.Visible = true;
					base.Root.GetControl<Throbber>().TransactionBegin("DefeatReplay", null, true);
					this._gameplayBridge.ReplayLevel(new Action<StartMissionResult>(this.ReplayLevelCallback), this.IsGoOnAfterLoss());
					TrackingBridge.StartMissionRedirection = MissionRedirection.AUTO_REPLAY;
				}
			}
		}

		/// <summary>
		/// Returns to the hub and stops the countdown; it does not check TouchBeginInMenu or
		/// auto-replay.
		/// </summary>
		private void GroupReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Root.GetBridge<GameplayBridge>().LoadHUB();
			this.secondsToReplay = -1;
		}

		/// <summary>
		/// The multiplayer replay caches are released before the TouchBeginInMenu check, so they
		/// are cleared even when the touch is ignored. During auto-replay it asks to stop first and
		/// is run again through ShowStopAlert on confirmation.
		/// </summary>
		private void GameModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Root.ReleaseCachedData("MultiplayerTeamReplayId");
			base.Root.ReleaseCachedData("MultiplayerTeamReplayMode");
			base.Root.ReleaseCachedData("MultiplayerTeamReplayDifficulty");
			if (this.TouchBeginInMenu)
			{
				if (this.IsGoOnAfterLoss())
				{
					this.ShowStopAlert(new PopUpConfirmHandler(this.GameModeTouchEndHandler));
				}
				else
				{
					// In the action environment, the next menu is written to UI_Redirection by
					// level type and the hub is loaded. Mission goes to Adventure with scenario,
					// mission and difficulty; Dungeon and DUNGEON_CHALLENGE go to BossDungeon with
					// boss and mission ids; Tower, PVP to Rivals, Arena and Coop follow. Other
					// level types write no redirection.
					if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
					{
						base.TutorialBridgeRef.DispatchExitView(this.ViewId);
						LevelType levelType = GameplayBridge.LevelType;
						if (levelType != LevelType.Mission)
						{
							if (levelType != LevelType.Dungeon && levelType != LevelType.DUNGEON_CHALLENGE)
							{
								if (levelType != LevelType.Tower)
								{
									if (levelType != LevelType.PVP)
									{
										if (levelType != LevelType.Arena)
										{
											if (levelType == LevelType.Coop)
											{
												base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(CoopMain));
											}
										}
										else
										{
											base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Arena.Arena));
										}
									}
									else
									{
										base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Rivals));
									}
								}
								else
								{
									base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Tower.Tower));
								}
							}
							else
							{
								base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(BossDungeon.BossDungeon));
								base.Stage.World.TemporaryCache.SetData<string>("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
								base.Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
							}
						}
						else
						{
							base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Adventure));
							base.Stage.World.TemporaryCache.SetData<string>("UI_PrevScenarioId", GameplayBridge.ScenarioID);
							base.Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
							base.Stage.World.TemporaryCache.SetData<Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
						}
						this._gameplayBridge.LoadHUB();
					}
					else
					{
						// Outside the action environment, the stack is rewound to an existing
						// Adventure menu, or SoloModes and then Adventure are pushed, leaving
						// SoloModes beneath Adventure.
						if (base.MenuStack.GetMenuIndexInStack(typeof(Adventure)) != MenuStack.INVALID_INDEX)
						{
							base.MenuStack.PopAllAbove(typeof(Adventure));
						}
						else
						{
							base.Root.MenuStack.Push(typeof(SoloModes), null);
							base.MenuStack.Push(typeof(Adventure), null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same cache release and guards as the mode handler. For Mission and Dungeon
		/// levels it records the previous scenario or dungeon ids without setting UI_Redirection.
		/// It then loads the hub in the action environment, or else rewinds to or pushes the root
		/// menu class.
		/// </summary>
		private void MainMenuTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Root.ReleaseCachedData("MultiplayerTeamReplayId");
			base.Root.ReleaseCachedData("MultiplayerTeamReplayMode");
			base.Root.ReleaseCachedData("MultiplayerTeamReplayDifficulty");
			if (this.TouchBeginInMenu)
			{
				if (this.IsGoOnAfterLoss())
				{
					this.ShowStopAlert(new PopUpConfirmHandler(this.MainMenuTouchEndHandler));
				}
				else
				{
					LevelType levelType = GameplayBridge.LevelType;
					if (levelType != LevelType.Mission)
					{
						if (levelType == LevelType.Dungeon || levelType == LevelType.DUNGEON_CHALLENGE)
						{
							base.Stage.World.TemporaryCache.SetData<string>("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
							base.Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
						}
					}
					else
					{
						base.Stage.World.TemporaryCache.SetData<string>("UI_PrevScenarioId", GameplayBridge.ScenarioID);
						base.Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
						base.Stage.World.TemporaryCache.SetData<Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
					}
					if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
					{
						base.TutorialBridgeRef.DispatchExitView(this.ViewId);
						this._gameplayBridge.LoadHUB();
					}
					else
					{
						if (base.MenuStack.GetMenuIndexInStack(base.Root.RootClass) != MenuStack.INVALID_INDEX)
						{
							base.MenuStack.PopAllAbove(base.Root.RootClass);
						}
						else
						{
							base.MenuStack.Push(base.Root.RootClass, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens team selection, unless auto-replay is running, in which case the stop confirmation
		/// comes first.
		/// </summary>
		private void RegroupTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this.TouchBeginInMenu)
			{
				if (this.IsGoOnAfterLoss())
				{
					this.ShowStopAlert(new PopUpConfirmHandler(this.RegroupTouchEndHandler));
				}
				else
				{
					base.Root.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
				}
			}
		}

		/// <summary>
		/// Updates the energy button only when the changed currency is the one it shows, reading
		/// amount, maximum and refill time again from the bridge.
		/// </summary>
		private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args)
		{
			if (args.ChangedEnergy == this.btn_energy.Currency)
			{
				PlayerProfileBridge bridge = base.Root.GetBridge<PlayerProfileBridge>();
				this.btn_energy.CurrencyValue = bridge.GetCurrencyAmount(this.btn_energy.Currency);
				this.btn_energy.MaxEnergyValue = bridge.GetEnergyMaxAmount(this.btn_energy.Currency);
				this.btn_energy.EnergyRefillTime = bridge.GetEnergyRefillTime(this.btn_energy.Currency);
			}
		}

		/// <summary>
		/// Ignored once the menu has lost Root or Stage. On success the DefeatReplay throbber and
		/// the blocker stay up and the exit view is dispatched. A null result ends the transaction
		/// and shows the unknown alert. Every failure status ends the transaction and removes the
		/// blocker.
		/// </summary>
		private void ReplayLevelCallback(StartMissionResult obj)
		{
			if (base.Root != null && base.Stage != null)
			{
				if (obj == null || obj.SubStatus != StartMissionStatus.Success)
				{
					base.Root.GetControl<Throbber>().TransactionEnd("DefeatReplay");
				}
				if (obj == null)
				{
					base.Root.UnknownAlert(false, null);
				}
				else
				{
					StartMissionStatus subStatus = obj.SubStatus;
					if (subStatus != StartMissionStatus.Success)
					{
						switch (subStatus)
						{
						case StartMissionStatus.NotEnoughEnergy:
						{
							// Currency for the popup: PVP energy for Arena and PVP, EnergySNK for
							// the dungeon whose scenario id is "10", and standard energy
							// otherwise.
							string currencyId = "Energy";
							LevelType levelType = GameplayBridge.LevelType;
							if (levelType == LevelType.Arena || levelType == LevelType.PVP)
							{
								currencyId = "EnergyPVP";
							}
							else if (levelType == LevelType.Dungeon)
							{
								if (GameplayBridge.ScenarioID == "10")
								{
									currencyId = "EnergySNK";
								}
							}
							NotEnoughCurrencyPopUp notEnoughEnergy = new NotEnoughCurrencyPopUp(currencyId, base.MenuStack, default(int?), base.Root, default(int?));
							notEnoughEnergy.Name = "mc_notEnoughEnergy";
							base.Root.LayerPopUps.AddChild(notEnoughEnergy);
							notEnoughEnergy.Show();
							this.RemoveBlocker(null);
							return;
						}
						// With no speed shards left, auto-replay is switched off (both root cache
						// flags, the countdown text and the profile) before the speed-shard popup
						// appears.
						case StartMissionStatus.SSNoShards:
						{
							base.Root.ReleaseCachedData("AutoReplay");
							base.Root.ReleaseCachedData("GoOnAfterLoss");
							this.tf_autoReplayTime.Visible = false;
							PlayerProfileComponent profile = base.Stage.World.GetProfile();
							if (profile != null)
							{
								profile.StopAutoReplay();
							}
							NotEnoughCurrencyPopUp notEnoughSpeedShards = new NotEnoughCurrencyPopUp("SpeedShard", base.MenuStack, default(int?), base.Root, default(int?));
							notEnoughSpeedShards.Name = "mc_notEnoughSpeedShards";
							base.Root.LayerPopUps.AddChild(notEnoughSpeedShards);
							notEnoughSpeedShards.Show();
							this.RemoveBlocker(null);
							return;
						}
						}
						// Any other failure status falls through the switch to the generic alert.
						base.Root.UnknownAlert(false, null);
						this.RemoveBlocker(null);
					}
					else
					{
						base.TutorialBridgeRef.DispatchExitView(this.ViewId);
					}
				}
			}
		}

		/// <summary>
		/// Captured at stage level, so a touch begin anywhere on screen marks the touch as started
		/// inside this menu.
		/// </summary>
		private void StageCaptureTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			this.TouchBeginInMenu = true;
		}

		/// <summary>
		/// Picks a destination from the failure hint shown in tf_tip. The mission hint leads to
		/// PowerUp, the gear hint to ChampionInventory opened on the Gear tab, and the dungeon and
		/// tower hints to Gacha. Unlike the other leaving handlers, it does not check
		/// TouchBeginInMenu.
		/// </summary>
		private void LinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (base.Root != null && base.Stage != null)
			{
				if (this.IsGoOnAfterLoss())
				{
					this.ShowStopAlert(new PopUpConfirmHandler(this.LinkTouchEndHandler));
				}
				else
				{
					string hintId = tf_tip.StringID;
					if (hintId != null)
					{
						if (!(hintId == "menu.failure_hints_mission"))
						{
							if (!(hintId == "menu.failure_hints_team_not_full"))
							{
								if (!(hintId == "menu.failure_hints_team_not_fully_geared"))
								{
									if (!(hintId == "menu.failure_hints_dungeon"))
									{
										if (hintId == "menu.failure_hints_tower")
										{
											base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Gacha.Gacha));
										}
									}
									else
									{
										base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Gacha.Gacha));
									}
								}
								else
								{
									ChampionInventoryParams RedirectionParams = new ChampionInventoryParams();
									RedirectionParams.Tab = new InventoryTab?(InventoryTab.Gear);
									base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ChampionInventory));
									base.Stage.World.TemporaryCache.SetData<ChampionInventoryParams>("UI_RedirectionDetail", RedirectionParams);
								}
							}
							else
							{
								// The team-not-full hint is handled here. It keeps the selected
								// opponent as pre-selected, switches to the adventure loading
								// music and pushes team selection, returning before the hub load
								// below.
								AsyncPVPBridge bridge = base.Root.GetBridge<AsyncPVPBridge>();
								AsyncOpponentVO opponentVo = (bridge != null) ? bridge.GetSelectedOpponent() : null;
								bridge.PreSelectedOpponent = opponentVo;
								base.Root.GetBridge<SoundBridge>().StopLoadingMusic();
								base.Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_ui_adventure_mode");
								base.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
								return;
							}
						}
						else
						{
							base.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Menus.PowerUp.PowerUp));
						}
					}
					// A null or unknown hint writes no redirection but still leaves the screen
					// this way.
					if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
					{
						this._gameplayBridge.LoadHUB();
					}
					else
					{
						base.MenuStack.PopAllAbove(base.Root.RootClass);
					}
				}
			}
		}

		/// <summary>
		/// The back key acts as the main-menu button, but only once that button is visible. It sets
		/// TouchBeginInMenu itself because no touch began.
		/// </summary>
		public override void OnBackKeyPress()
		{
			if (this.btn_mainMenu.Visible)
			{
				this.TouchBeginInMenu = true;
				this.MainMenuTouchEndHandler(null, null);
			}
		}

		/// <summary>
		/// Loads an effect in manual release mode, places it as a non-looping instance in
		/// mc_vfxHolder and records it for ReleaseVFX. If taskTokenSource is cancelled during or
		/// after the load, the exception is swallowed and nothing is added.
		/// </summary>
		public async Task PlayVFXAsync(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			try
			{
				VfxManager = ((vfxManager != null) ? vfxManager : VfxManager);
				if (VfxManager != null)
				{
					CancellationToken ct = taskTokenSource.Token;
					VFX vfxInstance = await VfxManager.GetInstanceAsync(ct, filename, VFXManager.ReleaseMode.Manual);
					// Checked again after the await, because the menu may have been closed while
					// the instance loaded.
					ct.ThrowIfCancellationRequested();
					// Names are numbered by the list count: the first effect is mc_vfx_0 and the
					// second mc_vfx_1.
					vfxInstance.Name = "mc_vfx_" + list_vfxInstances.Count;
					vfxInstance.UniformScale = scale;
					vfxInstance.Loop = false;
					vfxInstance.X = posX;
					vfxInstance.Y = posY;
					vfxInstance.RotationX = rotationX;
					vfxInstance.RotationY = rotationY;
					mc_vfxHolder.AddChild(vfxInstance);
					list_vfxInstances.Add(vfxInstance);
				}
			}
			catch (OperationCanceledException){}
		}

		/// <summary>
		/// Fire-and-forget wrapper for callers that cannot await.
		/// </summary>
		public async void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			await PlayVFXAsync(filename,  posX,  posY,  scale,  rotationX,  rotationY,  vfxManager);
		}

		/// <summary>
		/// Returns every tracked instance to the root's manager, then clears the list and the
		/// holder. It does nothing without Stage, Root or a manager.
		/// </summary>
		public void ReleaseVFX()
		{
			if (base.Stage != null && base.Root != null && this.VfxManager != null)
			{
				foreach (VFX instance in this.list_vfxInstances)
				{
					base.Root.VfxManager.ReleaseInstance(instance);
				}
				this.list_vfxInstances.Clear();
				this.mc_vfxHolder.RemoveAllChildren();
			}
		}

		/// <summary>
		/// Reveals the end-of-battle buttons, and is also reached from the arena score panel. Each
		/// button slides in from x 1536 at alpha 0 over 300, and the blocker goes away 150 after
		/// the call. Replay buttons stay hidden when the loadout holds a lent friend champion. At
		/// the end it either starts the auto-replay countdown or clears a leftover auto-replay
		/// flag.
		/// </summary>
		private void PlayButtonsAnimation(object param)
		{
			if (base.Root != null && base.Stage != null)
			{
				Tween.DelayedCall(150f, new Tween.DelayedDelegate(this.RemoveBlocker), null, this.tweenCancellationToken);
				TweenMax.From(this.btn_mainMenu, 300, new { x = 1536, alpha = 0f }, int.MinValue, null);
				TweenMax.From(this.btn_mode, 300, new { x = 1536, alpha = 0f }, int.MinValue, null);
				TweenMax.From(this.btn_replay, 300, new { x = 1536, alpha = 0f }, int.MinValue, null);
				TweenMax.From(this.btn_autoReplay, 300, new { x = 1536, alpha = 0f }, int.MinValue, null);
				TweenMax.From(this.btn_regroup, 300, new { x = 1536, alpha = 0f }, int.MinValue, null);
				this.btn_link.Alpha = 1f;
				TweenMax.From(this.btn_link, 300, new { x = 1536, alpha = 0f }, int.MinValue, null);
				this.btn_mainMenu.Visible = true;
				this.btn_mode.Visible = true;
				// The badge shows and animates only when a quest or challenge reward is unclaimed.
				NewsIcon icon = this.btn_mainMenu.Content.GetChildByName("mc_news") as NewsIcon;
				if (icon != null && base.Root != null)
				{
					icon.Visible = (base.Root.GetBridge<QuestBridge>().CheckUnclaimedQuest() || base.Root.GetBridge<ChallengeBridge>().CheckUnclaimedChallenge());
					if (icon.Visible)
					{
						icon.PlayAnimation();
					}
				}
				PlayerProfileBridge bridge = base.Root.GetBridge<PlayerProfileBridge>();
				// Reads the current loadout, with friend representation allowed according to the
				// level type. Null entries are skipped when looking for friend lending.
				List<ChampionVO> loadoutVO = bridge.GetTeamLoadoutVO(bridge.GetLoadoutName(default(LevelType?), "unassigned", "unassigned", null), this._gameplayBridge.IsFriendRepAllowed(new LevelType?(GameplayBridge.LevelType)), default(int?));
				bool hasFriendChampion = false;
				loadoutVO.ForEach(delegate (ChampionVO x)
				{
					hasFriendChampion = (hasFriendChampion || (x != null && x.IsFriendLending));
				});
				LevelType levelType = GameplayBridge.LevelType;
				// Mission and dungeon levels show either replay or auto-replay, plus regroup.
				// Tower shows replay without the auto-replay choice. PVP and Arena hide replay.
				// Coop swaps in group replay, hides the link and sets the dungeon hint. Other
				// level types keep only what was set above.
				switch (levelType)
				{
					case LevelType.Mission:
						this.btn_mode.LabelID = "menu.endscenario_adventure";
						this.btn_replay.Visible = (!hasFriendChampion && !this.IsGoOnAfterLoss());
						this.btn_autoReplay.Visible = (!hasFriendChampion && this.IsGoOnAfterLoss());
						this.btn_regroup.Visible = true;
						break;
					case LevelType.Dungeon:
					case LevelType.DUNGEON_CHALLENGE:
						this.btn_mode.LabelID = "menu.bossraids_title";
						this.btn_replay.Visible = (!hasFriendChampion && !this.IsGoOnAfterLoss());
						this.btn_autoReplay.Visible = (!hasFriendChampion && this.IsGoOnAfterLoss());
						this.btn_regroup.Visible = true;
						break;
					case LevelType.Tower:
						this.btn_mode.LabelID = "menu.endscenario_tower";
						this.btn_replay.Visible = !hasFriendChampion;
						this.btn_regroup.Visible = true;
						break;
					case LevelType.PVP:
						this.btn_mode.LabelID = "menu.endscenario_rival";
						this.btn_replay.Visible = false;
						break;
					case LevelType.Arena:
						this.btn_mode.LabelID = "menu.arena_title";
						this.btn_replay.Visible = false;
						break;
					case LevelType.Coop:
						this.tf_tip.StringID = "menu.failure_hints_dungeon";
						this.btn_mode.LabelID = "coop.coop_results_btn_back_to_coop";
						this.btn_link.Visible = false;
						this.btn_replay.Visible = false;
						this.btn_groupReplay.Visible = true;
						break;
				}
				// Input is re-enabled here, which also undoes the disabling done by
				// ShowTapToContine on the arena path.
				this.MouseEnabled = true;
				this.MouseChildren = true;
				// The countdown starts only if a CRM user component exists for the profile, and
				// its seconds value is read once. With auto-replay off, a leftover AutoReplay flag
				// in the root cache is released and the profile's auto-replay is stopped.
				if (this.IsGoOnAfterLoss())
				{
					GameCrmComponent crmProfile = base.Stage.World.CRM?.GetUserComponent<GameCrmComponent>(base.Root.Profile.FedId);
					if (crmProfile != null)
					{
						this.tf_autoReplayTime.Visible = true;
						this.secondsToReplay = crmProfile.GetAutoReplaySeconds();
					}
				}
				else
				{
					if (base.Root.GetCachedData<bool>("AutoReplay", false))
					{
						base.Root.ReleaseCachedData("AutoReplay");
						PlayerProfileComponent profile = base.Stage.World.GetProfile();
						if (profile != null)
						{
							profile.StopAutoReplay();
						}
					}
				}
			}
		}

		/// <summary>
		/// Used on the arena path: disables input on the menu, fades in the continue prompt and
		/// waits for one stage touch end.
		/// </summary>
		private void ShowTapToContine(object obj)
		{
			if (base.Root != null && base.Stage != null)
			{
				RootManager.IsShowClickAnywhere = true;
				this.MouseEnabled = false;
				this.MouseChildren = false;
				TweenMax.To(this.tf_continue, 300, new { alpha = 1f }, int.MinValue, null);
				this.Stage.TouchEnd += this.StageTouchEndHandler;
			}
		}

		/// <summary>
		/// Unsubscribes first so the score panel is built only once. The panel is inserted below
		/// the button holder, its opponent side is filled from the pre-selected opponent, and the
		/// player's score is fetched asynchronously.
		/// </summary>
		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager.IsShowClickAnywhere = false;
			this.Stage.TouchEnd -= this.StageTouchEndHandler;
			this.tf_continue.Visible = false;
			AsyncPVPBridge PvPBridge = base.Root.GetBridge<AsyncPVPBridge>();
			this.mc_arenaScore = new ArenaScore();
			this.mc_arenaScore.Name = "mc_arenaScore";
			this.mc_arenaScore.X = 300f;
			this.mc_arenaScore.Y = 335f;
			base.AddChildAt(this.mc_arenaScore, this.GetChildIndex(this.mc_buttonHolder) - 1);
			this.mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo = PvPBridge.PreSelectedOpponent;
			PvPBridge.GetArenaScore(new Action<int>(this.OnArenaScoreCallback));
		}

		/// <summary>
		/// Builds the player's side from the profile, with fallbacks when the profile is missing;
		/// the level defaults to 1. The tip then fades out, the panel slides up from y 2048, and
		/// the buttons follow 1000 later.
		/// </summary>
		private void OnArenaScoreCallback(int score)
		{
			if (base.Root != null && base.Stage != null && this.mc_arenaScore != null)
			{
				AsyncOpponentVO vo = new AsyncOpponentVO(null)
				{
					PlayerName = this._playerProfile?.GetPlayerName() ?? "",
					Score = score,
					Level = ((this._playerProfile != null) ? this._playerProfile.GetPlayerLevel() : 1),
					AvatarPath = this._playerProfile?.GetPlayerAvatar() ?? ""
				};
				this.mc_arenaScore.PlayerArenaScoreItem.AsyncPvpVo = vo;
				// When an arena table component exists, the profile's failure score change, or 0
				// without a profile, is mirrored onto the opponent. For example, with a
				// ScoreDifference of 20, an opponent score of 1000 becomes 980 and the opponent's
				// difference becomes -20.
				if (base.Root?.Stage?.World.GetGlobalComponent<ArenaTableComponent>() != null)
				{
					this.mc_arenaScore.PlayerArenaScoreItem.ScoreDifference = ((this._playerProfile != null && this._playerProfile.Profile != null) ? (int?)this._playerProfile.Profile.ArenaScoreFailureResult : null) ?? 0;
					if (this.mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo != null)
					{
						this.mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo.Score -= this.mc_arenaScore.PlayerArenaScoreItem.ScoreDifference;
					}
					this.mc_arenaScore.OpponentArenaScoreItem.ScoreDifference = -this.mc_arenaScore.PlayerArenaScoreItem.ScoreDifference;
				}
				this.mc_arenaScore.Show();
				TweenMax.To(this.mc_tipHolder, 150, new { alpha = 0 }, int.MinValue, null);
				TweenMax.From(this.mc_arenaScore, 300, new { y = 2048 }, int.MinValue, null);
				Tween.DelayedCall(1000f, new Tween.DelayedDelegate(this.PlayButtonsAnimation), null, this.tweenCancellationToken);
			}
		}

		/// <summary>
		/// Fades the tip group in from 0 to 1 over 300.
		/// </summary>
		private void PlayTipAnimation(object param)
		{
			this.mc_tipHolder.Alpha = 0f;
			TweenMax.To(this.mc_tipHolder, 300, new { alpha = 1f }, int.MinValue, null);
			this.mc_tipHolder.Visible = true;
		}

		/// <summary>
		/// Places the title group at y 620 (750 minus 130) at zero scale. After 300 (1150 minus
		/// 850) it scales and fades in together with the glow copy. At 1150 the group rises to y
		/// 205 (750 minus 545) while both large words fade out, and at 1200 the mission name fades
		/// in as the remaining title.
		/// </summary>
		private void PlayTitleAnimation(object param)
		{
			this.mc_titleHolder.Y = 750f - 130f;
			this.mc_titleHolder.Alpha = 0f;
			this.mc_titleHolder.ScaleX = (this.mc_titleHolder.ScaleY = 0f);
			this.mc_decotitleHolder.Y = 750f - 130f;
			this.tf_defeatDeco.Alpha = 0f;
			this.tf_missionName.Alpha = 0f;
			this.mc_titleHolder.Visible = true;
			this.tf_defeatDeco.Visible = true;
			this.mc_decotitleHolder.Visible = false;
			TweenMax.To(this.tf_defeatDeco, 200, new
			{
				delay = 1150 - 850,
				alpha = 1f,
				onStartParams = this
			}, int.MinValue, null);
			TweenMax.To(this.mc_titleHolder, 200, new
			{
				delay = 1150 - 850,
				alpha = 1f,
				scaleX = 1f,
				scaleY = 1f,
				onStartParams = this
			}, int.MinValue, null);
			TweenMax.To(this.mc_titleHolder, 250, new
			{
				delay = 1150,
				y = 750 - 545
			}, int.MinValue, null);
			TweenMax.To(this.tf_defeat, 100, new
			{
				delay = 1150,
				alpha = 0
			}, int.MinValue, null);
			TweenMax.To(this.tf_defeatDeco, 100, new
			{
				delay = 1150,
				alpha = 0
			}, int.MinValue, null);
			TweenMax.To(this.tf_missionName, 200, new
			{
				delay = 1200,
				alpha = 1f
			}, int.MinValue, null);
		}

		/// <summary>
		/// Refills the mission name, failure hint, link button, energy currency, replay costs and
		/// currency balances from the bridges; called on every focus gain.
		/// </summary>
		private void RefreshData()
		{
			this.MissionName = this._gameplayBridge.GetMissionName(default(LevelType?), "unassigned", "unassigned");
			// In coop the hint is cleared only before the intro has run. PlayButtonsAnimation then
			// sets the dungeon hint, and later focus gains keep it.
			if (GameplayBridge.LevelType == LevelType.Coop)
			{
				if (!this.IsDataUpToDate)
				{
					this.tf_tip.StringID = "";
				}
			}
			else
			{
				this.tf_tip.StringID = this._gameplayBridge.GetFailureHint();
			}
			DifficultyVO diffVO = this._gameplayBridge.GetDifficulty(default(LevelType?), "unassigned", "unassigned", null);
			this.btn_link.Visible = false;
			this.btn_link.Alpha = 0f;

			// The link button is hidden first and shown only for the known hints, with a label
			// that matches each hint. In Arena, the team-not-full link is hidden once the
			// pre-selected opponent's attempts are maxed.
			switch (this.tf_tip.StringID)
			{
			case "menu.failure_hints_mission":
				this.btn_link.Label = LocalizationManager.FromStringID("menu.endscenario_train");
				this.btn_link.Visible = true;
				break;
			case "menu.failure_hints_team_not_full":
				this.btn_link.Label = LocalizationManager.FromStringID("menu.endscenario_bring_more");
				if (GameplayBridge.LevelType == LevelType.Arena)
				{
					AsyncPVPBridge bridge = base.Root.GetBridge<AsyncPVPBridge>();
					this.btn_link.Visible = !bridge.PreSelectedOpponent.IsAttemptMaxed;
				}
				else
				{
					this.btn_link.Visible = true;
				}
				break;
			case "menu.failure_hints_team_not_fully_geared":
				this.btn_link.Label = LocalizationManager.FromStringID("menu.endscenario_gear_up");
				this.btn_link.Visible = true;
				break;
			case "menu.failure_hints_dungeon":
				// In coop, the dungeon hint gets no link.
				if (GameplayBridge.LevelType != LevelType.Coop)
				{
					this.btn_link.LabelID = "menu.endscenario_summon_more";
					this.btn_link.Visible = true;
				}
				break;
			case "menu.failure_hints_tower":
				this.btn_link.LabelID = "menu.endscenario_summon_more";
				this.btn_link.Visible = true;
				break;
			}

			// Currency for the energy button: PVP energy for PVP and Arena, and the difficulty's
			// energy for Dungeon, falling back to standard energy when no difficulty is found.
			// Other level types keep the current currency.
			LevelType levelType = GameplayBridge.LevelType;
			if (levelType != LevelType.PVP && levelType != LevelType.Arena)
			{
				if (levelType == LevelType.Dungeon)
				{
					this.btn_energy.Currency = ((diffVO != null) ? diffVO.EnergyId : "Energy");
					this.btn_energy.IconPath = CurrencyData.GetCurrencyIconPath(this.btn_energy.Currency);
				}
			}
			else
			{
				this.btn_energy.Currency = "EnergyPVP";
				this.btn_energy.IconPath = CurrencyData.GetCurrencyIconPath("EnergyPVP");
			}

			PlayerProfileBridge profileBridge = base.Root.GetBridge<PlayerProfileBridge>();
			// Replay costs come from the difficulty, or standard energy at cost 0 when none is
			// found. Auto-replay adds one speed shard as its secondary cost.
			DifficultyVO replayDiffVO = this._gameplayBridge.GetDifficulty(default(LevelType?), "unassigned", "unassigned", null);
			this.btn_replay.CurrencyId = ((replayDiffVO != null) ? replayDiffVO.EnergyId : "Energy");
			this.btn_replay.Cost = ((replayDiffVO != null) ? replayDiffVO.EnergyQty : 0);
			this.btn_autoReplay.PrimaryCurrencyId = ((replayDiffVO != null) ? replayDiffVO.EnergyId : "Energy");
			this.btn_autoReplay.PrimaryCurrencyQty = ((replayDiffVO != null) ? replayDiffVO.EnergyQty : 0);
			this.btn_autoReplay.SecondaryCurrencyId = "SpeedShard";
			this.btn_autoReplay.SecondaryCurrencyQty = 1;
			this.btn_autoReplay.RefreshDisplay();
			this.btn_energy.CurrencyValue = profileBridge.GetCurrencyAmount(this.btn_energy.Currency);
			this.btn_energy.MaxEnergyValue = profileBridge.GetEnergyMaxAmount(this.btn_energy.Currency);
			this.btn_energy.EnergyRefillTime = profileBridge.GetEnergyRefillTime(this.btn_energy.Currency);
			// The energy button is hidden in coop, and the speed-shard balance shows only while
			// auto-replay continues.
			this.btn_energy.Visible = (GameplayBridge.LevelType != LevelType.Coop);
			this.btn_currency.CurrencyValue = profileBridge.GetCurrencyAmount(this.btn_currency.Currency);
			this.btn_currency.Visible = this.IsGoOnAfterLoss();
		}

		/// <summary>
		/// True only when both AutoReplay and GoOnAfterLoss are set in the world's temporary cache;
		/// a missing key counts as false.
		/// </summary>
		private bool IsGoOnAfterLoss()
		{
			return base.Stage.World.TemporaryCache.GetData<bool>("AutoReplay", false) && base.Stage.World.TemporaryCache.GetData<bool>("GoOnAfterLoss", false);
		}

		/// <summary>
		/// Automatic replay run when the countdown ends. It does nothing if auto-replay was turned
		/// off in the meantime, and it has no captcha step, unlike the manual path.
		/// </summary>
		private void ReplayLevel()
		{
			if (this.IsGoOnAfterLoss())
			{
				this.mc_inputBlocker.Visible = true;
				base.Root.GetControl<Throbber>().TransactionBegin("DefeatReplay", null, true);
				this._gameplayBridge.ReplayLevel(new Action<StartMissionResult>(this.ReplayLevelCallback), this.IsGoOnAfterLoss());
				TrackingBridge.StartMissionRedirection = MissionRedirection.AUTO_REPLAY;
			}
		}

		/// <summary>
		/// Each update shows the current value, then decrements it, and replays once the value
		/// drops below zero. Starting from 3, updates show 3, 2, 1 and 0; the fourth sets -1 and
		/// calls ReplayLevel, and later updates fail the check and do nothing.
		/// </summary>
		private void OnTimerUpdateHandler(ITween tween, object param)
		{
			if (this.secondsToReplay >= 0 && this.IsGoOnAfterLoss())
			{
				this.tf_autoReplayTime.Text = LocalizationManager.ParseStringID("menu.endscenario_autoreplay_timer", new object[]
				{
					this.secondsToReplay
				});
				this.secondsToReplay--;
				if (this.secondsToReplay < 0)
				{
					this.ReplayLevel();
				}
			}
		}

		/// <summary>
		/// Freezes the countdown by killing the tick tween, then asks whether to stop auto-replay.
		/// The handler to resume is passed through the alert as its params.
		/// </summary>
		public void ShowStopAlert(PopUpConfirmHandler callback)
		{
			if (this.tick_timer != null)
			{
				this.tick_timer.Kill();
				this.tick_timer = null;
			}
			base.Root.GetControl<GenericAlert>().Alert("menu.endscenario_autoreplay_stop_popup_msg", "menu.endscenario_autoreplay_stop_popup_title", "menu.endscenario_autoreplay_stop_popup_btn", "menu.common_btn_cancel", new PopUpAnswerHandler(this.StopConfirmationHandler), true, false, null, callback, true, true, false, false);
		}

		/// <summary>
		/// On confirm, it releases AutoReplay and GoOnAfterLoss from the root cache, hides the
		/// countdown, runs the stored handler with null sender and args, and stops auto-replay on
		/// the profile. On cancel, it starts a new tick tween, and since secondsToReplay was left
		/// unchanged, the countdown continues from where it stopped.
		/// </summary>
		private void StopConfirmationHandler(object sender, PopUpAnswer args)
		{
			PopUpAnswer.PopUpAction action = args.Action;
			if (action == PopUpAnswer.PopUpAction.Confirm)
			{
				base.Root.ReleaseCachedData("AutoReplay");
				base.Root.ReleaseCachedData("GoOnAfterLoss");
				this.tf_autoReplayTime.Visible = false;
				((PopUpConfirmHandler)args.Params)(null, null);
				PlayerProfileComponent profile = base.Stage.World.GetProfile();
				if (profile != null)
				{
					profile.StopAutoReplay();
				}
			}
			else
			{
				if (action == PopUpAnswer.PopUpAction.Cancel)
				{
					this.tick_timer = TweenLite.To(this, 1000, new TweenLiteArgs
					{
						OnUpdate = this.OnTimerUpdateHandler,
						OnUpdateParams = this
					}, int.MinValue, null);
				}
			}
		}
	}
}
