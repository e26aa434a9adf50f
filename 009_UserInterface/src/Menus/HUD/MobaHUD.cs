/*
 * Declares the fields of the MOBA match HUD, a partial class built on HUD that also implements
 * IFastAccess, and gives it a constructor that sets only base menu properties. The fields fall
 * into three groups: timing values and cached match state; bridge and game component references;
 * and display objects for score, death, minimap, settings, latency, shop, commands, skills,
 * countdown, talents, scoreboard and quick chat. Apart from three initialized fields, all start at
 * their type defaults, so reference fields stay null until assigned.
 */
using Game;
using static Game.HudComponent;
using static Game.PlayerProfileComponent;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.HUD.Controls;
namespace UserInterface.Menus.HUD
{
	public partial class MobaHUD : HUD, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// These four timing values are fixed at declaration; nothing in this part reassigns them.
		/// </summary>
		private int _pingLimit = 3;
		private int _pingCheckInterval = 1000;
		private int _updateInterval = 125;
		private int _drawInterval = 250;
		private bool _skillBtnsInit;
		private bool _isCameraMoving;
		private MobaHUDStates _currentState;
		/// <summary>
		/// Both start at -1 rather than the default 0, so an unset cache can be told apart from a
		/// zero latency or condition.
		/// </summary>
		private int _prevLatencyValue = -1;
		private int _prevLatencyCondition = -1;
		private int _playerTeamScore;
		private int _enemyTeamScore;
		private ResultScreenEventArgs _gameResultArgs;
		private MobaRewardEventArgs _mobaRewardArgs;
		private UserInterface.Utilities.TweenLite tick_ping;
		private UserInterface.Utilities.TweenLite tick_update;
		private UserInterface.Utilities.TweenLite tick_draw;
		private UserInterface.Utilities.TweenLite tween_resetAdvancedBtns;
		private MultiplayerBridge _mobaBridge;
		private SoundBridge _soundBridge;
		private MultiplayerComponent _multiplayerComponent;
		private MinimapComponent _minimapComponent;
		private PlayerComponent _myPlayerComponent;
		private PingComponent _pingComponent;
		/// <summary>
		/// Static, so one map is shared by every MobaHUD instance; it is null until something
		/// assigns it.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Created at declaration, so it is never null after construction, unlike the other
		/// reference fields.
		/// </summary>
		private PlayerRecordVO _playerScore = new PlayerRecordVO();
		private ContainerBase mc_teamScore;
		private BitmapBase mc_teamScoreBg;
		private TextBase tf_scoreTeam1;
		private TextBase tf_scoreTeam2;
		private TextBase tf_elapsedTime;
		private TextBase tf_IdleWarning;
		private ContainerBase mc_death;
		private Sprite mc_deathBg;
		private TextBase tf_respawnTime;
		private ListBase list_team;
		private ListBase list_opponent;
		private Sprite mc_minimapInterfaceHolder;
		private Sprite mc_minimapScreen;
		private MobaHUDMinimap mc_miniMap;
		private ContainerBase mc_hiddenDragZoneHolder;
		private Sprite mc_hiddenDragZone;
		private ContainerBase mc_playerScore;
		private BitmapBase mc_playerScoreBg;
		private BitmapBase mc_playerKillIcon;
		private BitmapBase mc_playerDeathIcon;
		private BitmapBase mc_playerAssistIcon;
		private TextBase tf_playerKill;
		private TextBase tf_playerDeath;
		private TextBase tf_playerAssist;
		private ContainerBase mc_settings;
		private SimpleButton btn_options;
		private SimpleButton btn_sound;
		private SimpleButton btn_voice;
		private ContainerBase mc_latency;
		private BitmapBase mc_latencyIcon;
		private TextBase tf_latency;
		private SimpleButton btn_shop;
		private TextBase tf_shopGold;
		private SimpleButton btn_ping;
		private MobaHUDKillNotification mc_killNotification;
		private ContainerBase mc_commands;
		private SimpleButton btn_commandsAttack;
		private SimpleButton btn_commandsDefence;
		private SimpleButton btn_commandsRally;
		private SimpleButton btn_commandsChat;
		private Sprite mc_skillBtnsHolder;
		private HUDSkillButton btn_skill6;
		private HUDSkillButton btn_attackMinion;
		private HUDSkillButton btn_attackBuilding;
		private TextBase tf_countdown;
		private Sprite mc_countdownHolder;
		private TextBase tf_countdownBg;
		private Sprite mc_countdownDecoHolder;
		private TextBase tf_countdownDeco;
		private MobaHUDTalentSelection mc_talentSelection;
		private MobaHUDTalentsTree mc_talentTree;
		private SimpleButton btn_talents;
		private MobaHUDScoreboard mc_scoreboard;
		private Sprite mc_quickChatScreen;
		private MobaHUDQuickChat mc_quickChat;
		/// <summary>
		/// Starts true, unlike the other bool flags, which default to false.
		/// </summary>
		private bool isTalentSelecting = true;
		/// <summary>
		/// Starts explicitly at Inactive instead of the enum's default value.
		/// </summary>
		private PlayerActivityState current = PlayerActivityState.Inactive;
		/// <summary>
		/// Keyed by player component, so each player has at most one portrait entry; the map is
		/// null until assigned.
		/// </summary>
		private Dictionary<PlayerComponent, HUDChampionPortrait> _mobaPortraitsByChampion;
		public MobaHUD()
		{
			// The constructor only sets base properties: a fixed name, no background, and the
			// freemium bar and minimized chat hidden.
			base.Name = "menu_mobaHUD";
			base.Mockup = string.Empty;
			base.BackgroundType = BackgroundType.None;
			base.ShowFreemiumBar = false;
			base.ShowMinimizedChat = false;
			// Multitouch is turned off for this HUD.
			base.Multitouch = MultitouchMode.NONE;
		}
	}
}
