/*
 * Holds the state of a team-selection menu: the gameplay, mission, inventory, player-profile and
 * async PVP bridges, the champion and friend data lists, drag indexes, leader and friend-rep
 * indexes, and the display objects the menu shows. The constructor sets the menu's name, mockup
 * image and view id. It then picks an energy list from the current level type. A static table maps
 * fourteen fast-access keys to the values 1 through 14.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;
using static Game.CharacterComponent;
using Game;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;

namespace UserInterface.Menus.TeamSelection
{
    public partial class TeamSelection : MenuBase, IFastAccess
    {
        #region Fields

        private bool isBossStage = false;

        /// <summary>
        /// Two separate ListSettings objects are created, so changing the settings for one list
        /// leaves the other list's settings untouched.
        /// </summary>
        private ListSettings listSettings = new ListSettings();
        private ListSettings friendListSettings = new ListSettings();

        private GameplayBridge _gameplayBridge;
        private MissionBridge _missionBridge;
        private InventoryBridge _inventoryBridge;
        private PlayerProfileBridge _playerProfileBridge;
        private AsyncPVPBridge _pvpBridge;

        /// <summary>
        /// Both drag indexes start at -1, which no list position can equal. Until they are
        /// assigned, they match no item in the champions list or the team list.
        /// </summary>
        private int _dragItemIndexOfChampionsList = -1;
        private int _dragItemIndexOfTeamList = -1;

        /// <summary>
        /// Starts empty for each menu instance, so any lookup needs an existing key or a guarded
        /// read.
        /// </summary>
        private Dictionary<int, int> map_selectedIndexes = new Dictionary<int, int>();

        private List<ChampionVO> _championList;
        private List<FriendVO> _friendList;

        /// <summary>
        /// Built once for each menu instance from fixed arguments, so every use within that
        /// instance shares the same filter object.
        /// </summary>
        private ChampionFilter combatChampionFilter = new ChampionFilter(-1, -1, null, true, true, true, null, -1, null, null, null, null, true, true, true, null);

        /// <summary>
        /// Stays null until assigned, so a read before any captcha result exists gets null.
        /// </summary>
        private CaptchaPopUpParam _captchaResult;

        private bool PlayVo = false;

        #region Hint VFX

        /// <summary>
        /// Both continuous-play flags start false, so the feature reads as hidden and unlocked
        /// until code sets them.
        /// </summary>
        private bool isContinuosPlayVisible = false;

        private bool isContinuosPlayLocked = false;

        private string continuosPlayUnlockBoard;

        private int HintWidth = 830;

        private QuestionMarkData ListStrings;

        #endregion

        private TweenCancellationToken _cancellationToken;

        #endregion

        #region Properties

        public DifficultyVO Difficulty { get; private set; }

        public bool HasNewSlot { get; private set; }

        public bool IsFriendReps { get; private set; }

        /// <summary>
        /// These indexes default to -1 rather than 0, so an unset value cannot be mistaken for the
        /// first slot. Their private setters mean only this class can change them.
        /// </summary>
        public int RecommendedChampionIndex { get; private set; } = -1;

        public int TotalLeaders { get; private set; }

        public int TeamFriendRepIndex { get; private set; } = -1;

        public int TeamLeaderIndex { get; private set; } = -1;

        /// <summary>
        /// Returns the list_team field itself, not a copy, so callers act on the menu's own list.
        /// It is null until that field is assigned.
        /// </summary>
        public TeamLoadoutList ListTeam
        {
            get { return list_team; }
        }

        #region TeamSelection.MenuComponents

        private Sprite mc_contentHolder;

        private Sprite mc_leaderHolder;

        private IconTextButton btn_leader;

        private TextBase tf_leaderSkillLabel;

        private TextBase tf_leaderSkillValue;

        private TextBase tf_tip;

        private TeamLoadoutList list_team;

        #region Freemium

        private BattleRating teamBattleRating;

        #endregion

        private TeamLoadoutList list_opponents;

        #region Freemium

        private BattleRating opponentBattleRating;

        #endregion

        private BitmapBase mc_teamElementBorder;

        private BitmapBase mc_opponentElementBorder;

        private Sprite mc_teamElementHolder;

        private Sprite mc_opponentElementHolder;

        private TextBase tf_teamElementLabel;

        private TextBase tf_opponentElementLabel;

        private Sprite mc_tabHolder;

        private CommonTabButton btn_tabChampions;

        private CommonTabButton btn_tabFriends;

        private Sprite mc_championsHolder;

        private TextBase tf_myChampion;

        private SimpleTooltip mc_tooltip;

        private DragDropScrollList list_champions;

        private DragDropScrollList list_friendsRep;

        private PlaceholderButton btn_fakeBattle;

        private PurchaseButton btn_battle;

        private PurchaseButton4 btn_autoBattle;

        private SimpleButton btn_help;

        private SimpleButton btn_bossStrategy;

        private ChampionPortraitItem mc_draggingItem;

        private Sprite mc_vs;

        private BitmapBase mc_elementWheel;

        private BitmapBase mc_bossDeco;

        private VFXPool cmp_vfxPool;

        private VFX vfx_burning;

        private BitmapBase vfx_vs;

        private ITween tween_vs;

        private Sprite mc_friendRefreshTimeHolder;

        private TimerText mc_friendRefreshTimer;

        #region Arena Season

        private SimpleButton btn_arenaSeasonEffects;

        private TimerText mc_seasonEndTimer;
        #endregion

        #region Continuos Play

        private Sprite mc_continuosPlayHolder;

        private Sprite mc_autoReplayCheckBox;

        private Sprite mc_afterLossCheckBox;

        private Sprite mc_locked;

        private TextBase tf_lockedTitle;

        private ScrollableListBase list_locked;

        #endregion

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Only Rivals, Arena, and Mission with ScenarioID "10" assign Energies here. For example,
        /// Arena gives ["EnergyPVP"]. Mission with ScenarioID "10" gives ["EnergySNK"]. Mission
        /// with ScenarioID "3" assigns nothing, so Energies keeps whatever it held before this
        /// constructor body ran.
        /// </summary>
        public TeamSelection()
        {
            Name = "menu_teamSelection";
            Mockup = "dh6_teamSelect_01.png";
            ViewId = "menu_teamSelection";

            // Rivals and Arena share one branch and get the same single-entry list. The Mission
            // test also requires the exact string "10", so a numeric value or a padded id would
            // not match.
            if (GameplayBridge.LevelType == LevelType.Rivals || GameplayBridge.LevelType == LevelType.Arena)
            {
                Energies = new List<string>
                {
                    "EnergyPVP"
                };
            }
            else if (GameplayBridge.LevelType == LevelType.Mission && GameplayBridge.ScenarioID == "10") //this is SNK
            {
                Energies = new List<string>
                {
                    "EnergySNK"
                };
            }
        }

        #endregion

        #region IFastAccess Implementation

        /// <summary>
        /// The table is static, so every TeamSelection instance shares it, and it is built once on
        /// first use of the type. The collection initializer calls Add for each pair, so a repeated
        /// key would throw while the table is built. The values run 1 to 14 with no repeats, so
        /// each key resolves to its own number.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> {
            { FastTokenKey.Create(174459201), 1},
            { FastTokenKey.Create(197386201), 2},
            { FastTokenKey.Create(265469201), 3},
            { FastTokenKey.Create(268842201), 4},
            { FastTokenKey.Create(179820201), 5},
            { FastTokenKey.Create(260817201), 6},
            { FastTokenKey.Create(260886201), 7},
            { FastTokenKey.Create(244392201), 8},
            { FastTokenKey.Create(208131201), 9},
            { FastTokenKey.Create(266367201), 10},
            { FastTokenKey.Create(262515201), 11},
            { FastTokenKey.Create(202041201), 12},
            { FastTokenKey.Create(186809201), 13},
            { FastTokenKey.Create(205465201), 14},
        };
        #endregion
    }
}
