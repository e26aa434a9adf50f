/*
 * Declares the state of the HUD partial class: component references, keyed and pooled display
 * objects, tween handles, named display children, and the properties that outside code reads. Only
 * a few members exist as soon as an instance is built: the keyed collections and lists that have
 * initializers, the two named blocker sprites, and the empty-string IDs. Every other reference
 * field starts null. Most public properties have protected setters, so only the class and its
 * subclasses can change them. The encounter settings, EncounterTextSize and DebugHasShownTutorial
 * can be set from outside.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD
{
	/// <summary>
	/// The HUD's members, as the other pieces and its fast-access table name them.
	/// </summary>
	public partial class HUD
	{
		// The fast-access table's tokens by member (HUD.FastAccess builds it).
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		protected GameMode _gameMode;
		protected HudComponent _hudComponent;
		protected HudGamepadComponent _gamepadComponent;
		protected HudHealthBarsComponent _healthBarsComponent;
		protected OffScreenMarkersComponent _offScreenMarkersComponent;
		protected ControlModeManager _controlModeManager;
		protected TacticalModeComponent _tacticalModeComponent;
		protected CombatTextAnimationComponent _combatTextAnimationComponent;
		private ICharacterPathProgression _characterPathProgressionComponent;
		/// <summary>
		/// Unlike the collections further down, this list has no initializer, so it is null until
		/// something assigns it.
		/// </summary>
		private List<IKillCounter> _killCounterComponents;
		protected PotionManagerComponent _potionManagerComponent;
		private IDefendMonitor _defendMonitorComponent;
		protected HudComponent.ResultScreenEventArgs _resultScreenArgs;
		protected TweenLite tick_buff;
		protected TweenLite tick_debuffChanneling;
		protected int _touchMoveTouchID;
		protected CharacterSpawnInfo _selectedChampion;
		protected CharacterSpawnInfo _selectedOpponent;
		/// <summary>
		/// Keyed by the same type as the selected champion and opponent, so either of those values
		/// can be used to look up its portrait.
		/// </summary>
		protected Dictionary<CharacterSpawnInfo, HUDChampionPortrait> _portraitsByChampion;
		protected Dictionary<string, TextBase> _debugTextByID;
		/// <summary>
		/// A Dictionary holds one bar per GameObject. Adding a key that is already present with Add
		/// throws, while the indexer silently replaces the existing bar.
		/// </summary>
		protected Dictionary<GameObject, HUDHealthBar> _healthBarsByGO;
		protected List<HUDHealthBar> _healthBarsPool;
		protected List<HUDCombatText> _combatTextPool;
		protected Dictionary<GameObject, HUDChampionOffScreenIndicator> _offScreenIndicators;
		protected TweenLite tween_fade;
		protected TweenLite tween_warning;
		protected TweenCancellationToken _transitionCT;
		// Skill descriptions by their string id.
		protected Dictionary<string, string> _skillDescMap = new Dictionary<string, string>();
		// The joysticks and buttons held down now.
		internal List<HUDJoystickButton> HoldedButtons = new List<HUDJoystickButton>();
		/// <summary>
		/// Each touch zone maps to one interactive display object, and a zone can appear only once.
		/// </summary>
		protected Dictionary<HUDTouchZone, InteractiveObject> _touchMap;
		// Milliseconds left of the arena's fight.
		protected float _arenaTimer;
		protected int _encounterAnimationDelay;
		protected int _encounterAnimationDuration;
		protected float _encounterAnimationScale;
		protected string _encounterText;
		protected Sprite mc_touchMap;
		/// <summary>
		/// Built and named when the HUD is constructed, so this sprite is never null, unlike the
		/// uninitialized sprites around it.
		/// </summary>
		protected Sprite mc_mapBlocker = new Sprite { Name = "mc_mapBlocker" };
		protected TextBase tf_encounterText;
		/// <summary>
		/// Also built at construction under a fixed name, so it is never null.
		/// </summary>
		protected Sprite mc_blocker = new Sprite { Name = "mc_blocker" };
		protected SimpleButton btn_skipTransition;
		protected Sprite mc_fade;
		protected HUDCharacterIntro mc_characterIntro;
		protected Sprite mc_interfaceHolder;
		protected ContainerBase mc_tacticalMode;
		protected TextBase tf_tacticalMode;
		protected TimerText tf_timer;
		protected TextBase tf_fps;
		protected FadingText tf_skillError;
		protected Sprite mc_warning;
		protected TextBase tf_warning;
		protected TextBase tf_loading;
		protected HUDSkillDetail mc_skillDetail;
		protected ListBase list_champions;
		protected ListBase list_opponents;
		protected HUDGuildWarScore mc_guildwarScore;
		protected ListBase list_guildWarPlayer;
		protected ListBase list_guildWarOpponent;
		protected ListBase list_speedBtns;
		protected HUDTacticalButton btn_tacticalMode;
		protected SimpleButton btn_pause;
		protected AssetBase mc_timerSeparator;
		protected PlaceholderButton btn_debug;
		protected PlaceholderButton btn_activeFPS;
		protected PlaceholderButton btn_onlineDisconnect;
		protected ProgressBar cmp_channelingBar;
		protected ControlBase mc_debuffBar;
		protected Sprite mc_debuffBarFill;
		protected ImageLoaderBase mc_debuffIcon;
		protected HUDAutomodeButton btn_autoMode;
		protected SimpleButton btn_slowMode;
		protected TextBase tf_speed;
		protected SimpleButton btn_speed;
		protected HUDKillCount mc_killcount;
		protected HUDKillRaceScore mc_killRace;
		protected HUDEscort mc_escort;
		protected HUDObjectives mc_objectives;
		protected HUDChaseBar mc_chaseBar;
		protected HUDDefence mc_crystalDefence;
		protected HUDComboText mc_comboText;
		protected Sprite mc_inputsHolder;
		protected HUDSkillButton btn_skill1;
		protected HUDSkillButton btn_skill2;
		protected HUDSkillButton btn_skill3;
		protected HUDSkillButton btn_skill4;
		protected HUDSkillButton btn_skill5;
		protected HUDSkillButton btn_attack;
		protected HUDDragZone mc_cancelZone;
		protected HUDDragZone mc_AILockZone;
		protected HUDPotionButton btn_potion;
		protected HUDJoystickButton btn_move;
		protected Sprite mc_debugTextHolder;
		protected Sprite mc_healthBarsHolder;
		protected Sprite mc_offScreenIndicatorsHolder;
		// 0 paused, 1 slow, 2 normal.
		protected int speedMode;
		protected MainCharacterControlsComponent maincharcomp;
		protected bool mRightPressState;
		protected bool SkillIsPressed;
		protected bool isHintKeyPress;
		protected bool isTacticalActive;

		/// <summary>
		/// Starts as an empty string rather than null, and so does ChampionIntroID. A reader sees
		/// no null unless a subclass assigns one.
		/// </summary>
		public string TransitionID { get; protected set; } = "";
		public string ChampionIntroID { get; protected set; } = "";
		public bool HasBeenPaused { get; protected set; }
		public bool IsTacticalModeOn { get; protected set; }
		public bool DebugHasShownTutorial { get; set; }
		// Scales the world's screen positions to the HUD's.
		public Vector2 HealthBarPositionModifier { get; protected set; }
		// Room kept for a notched screen's edges and cameras.
		public int IphonexEdgeOffset { get; protected set; }
		public int IphonexLeftInputOffset { get; protected set; }
		public int IphonexRightInputOffset { get; protected set; }
		public int IphonexLeftCameraOffset { get; protected set; }
		public int IphonexRightCameraOffset { get; protected set; }
		// The transitions under way, the last one on top.
		public List<TransitionType> TransitionTypes { get; } = new List<TransitionType>();
		/// <summary>
		/// True while at least one entry is in the list. The property has only a getter, so the
		/// list itself is never replaced; only adding, removing or clearing entries changes this
		/// result.
		/// </summary>
		public bool IsInTransition => TransitionTypes.Count > 0;
		// The keys of those who hide the touch map now.
		public List<string> TouchMapVisibilityStack { get; } = new List<string>();
		// Seconds left of the mission.
		public float MissionTimer => _arenaTimer / 1000f;
		public int EncounterTextSize { get; set; }
		/// <summary>
		/// These four properties read and write the protected fields directly, so subclasses and
		/// outside callers always see the same values. EncounterTextSize is the only encounter
		/// setting with no named backing field.
		/// </summary>
		public int EncounterAnimationDelay { get => _encounterAnimationDelay; set => _encounterAnimationDelay = value; }
		public int EncounterAnimationDuration { get => _encounterAnimationDuration; set => _encounterAnimationDuration = value; }
		public float EncounterAnimationScale { get => _encounterAnimationScale; set => _encounterAnimationScale = value; }
		public string EncounterText { get => _encounterText; set => _encounterText = value; }
		public bool HasExitedHUD { get; protected set; }
		// The boss bars, by their index.
		public Dictionary<int, HUDBossHealthBar> BossHealthBars { get; } = new Dictionary<int, HUDBossHealthBar>();
		/// <summary>
		/// Exposes the same object as mc_touchMap, which is null until assigned.
		/// </summary>
		public Sprite TouchMap => mc_touchMap;
	}
}
