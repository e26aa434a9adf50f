/*
 * Shared enums and small structs used across the game: stat formats, animation messages and
 * parameters, lobby, level and player states, quality and tag ranks, loot flags, remote state
 * structs, and the status codes reported by actions such as starting a mission, powering up or
 * redeeming a code. Flag enums give each member its own bit so members can be combined with
 * bitwise OR. Rank enums end in Count, whose value is the number of ranks before it, and keep
 * placeholder members negative so Count does not move. Most status enums put Success first, making
 * it the value of an unset field.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
  public enum StatsDataType
  {
    Integer,
    Float
  }

  public enum StatsFormatType
  {
    Flat,
    Percent,
    NoFormat
  }

  internal enum RetryCancel
  {
    Retry,
    Cancel
  }

  /// <summary>
  /// Flag values: AutoAttack is 1 and Skill is 2, so a recovery covering both is 3, and None (0)
  /// means neither; ISkillAnimator's RecoveryAnimationEnded event passes this type.
  /// </summary>
  [Flags]
  public enum RecoveryAnimationType
  {
    None = 0,
    AutoAttack = 1 << 0,
    Skill = 1 << 1,
  }

  /// <summary>
  /// Most stats come in both a flat and a percent form; MoveSpeed has only a percent form, while
  /// Resistance and Accuracy have only a flat one.
  /// </summary>
  public enum OutfitStatsType
  {
    Attack_Flat,
    Attack_Percent,

    Defense_Flat,
    Defense_Percent,

    Health_Flat,
    Health_Percent,

    AttackSpeed_Flat,
    AttackSpeed_Percent,

    MoveSpeed_Percent,

    CritRate_Flat,
    CritRate_Percent,

    CritDamage_Flat,
    CritDamage_Percent,

    Resistance_Flat,
    Accuracy_Flat,

  }

  /// <summary>
  /// Success is 0, so a default-initialized status reads as Success.
  /// </summary>
  public enum OutfitUnlockResultStatus
  {
    Success,
    InternalError,
    Exception,
    NotEnoughCurrency,
    WrongCostIndex,
    AlreadyUnlocked
  }

  public enum MOBAPingType
  {
    None,

    Minimap,

    Generic,

    AllyTower,

    AllyNexus,

    EnemyTower,

    EnemyNexus,

    AttackBoss,

    Attack,

    Retreat,

    Gather,

    Ally,
    Enemy
  }

  public enum MOBASkinType
  {
    Neutral,
    Ally,
    Enemy
  }

  /// <summary>
  /// Only None is given a value; the rest count on from it, so Champion is 1 and
  /// MINIMAP_ICON_SPAWN_POINT is 11.
  /// </summary>
  public enum MinimapIconType
  {
    None = 0,
    Champion,
    Tower,
    Core,
    Minion,
    JungleCreep,
    JungleBuffCreep,
    JungleMiniBoss,
    JungleBoss,
    // The MOBA HUD's structures that get no kill notice.
    MINIMAP_ICON_GATE,
    MINIMAP_ICON_DOOR,
    MINIMAP_ICON_SPAWN_POINT,
  }

  public enum PreSpawnAnimation
  {
    Idle,
    Attack,
    Stun,
    Skill
  }

  /// <summary>
  /// Default is 0 and the rest follow in order, so Rival is 4.
  /// </summary>
  public enum LobbyType
  {
    Default = 0,
    Moba,
    MobaCustom,
    Coop,
    // A rival's lobby, which the UI asks room info for; no matchmaking of this game opens one.
    Rival
  }

  public enum LevelType
  {
    Mission = 0,
    Dungeon = 1,
    Tower = 2,
    Rivals = 3,
    Arena = 4,
    ChampionEvent = 5,
    Moba = 6,
    Coop = 7,
    GuildWar = 8,
    SpearThrow = 9,
    RoadmapGoal = 10,
    TeamDeath = 11,
    MaxPower = 12,
    TrialEvent = 13,
    Dailies = 14,
    /// <summary>
    /// Written values stop here: LAW_ENFORCEMENT takes 15 after Dailies, and each later member adds
    /// one, up to HARD_SCENARIO at 29; inserting a member above any of them shifts their numbers.
    /// </summary>
    LAW_ENFORCEMENT,
    DUNGEON_CHALLENGE,
    WORLDBOSS,
    TOWERRUSH,
    Chest,
    // The UI's player-versus-player and training-room levels.
    PVP,
    TrainingRoom,
    // Level kinds the menus and the HUD test for; no table of this game holds them.
    ChaosArena,
    TimeAttack,
    TUTORIAL,
    SKIRMISH,
    HORDE_MODE,
    BOSS_RUSH,
    ELITE,
    HARD_SCENARIO,
  }

  /// <summary>
  /// Any is 0, the value of an unset condition.
  /// </summary>
  public enum LeaderTraitCondition
  {
    Any,
    Fire,
    Water,
    Nature,
    Dark,
    Light,
    Boss,
    Arena,
    GuildWar
  }

  public enum LoadingHintType
  {
    Tips,
    Champion,
    Splash
  }

  public enum MissionRedirection
  {
    MainMenu,
    Replay,
    Next,
    Tutorial,
    Debug,
    TRY_BATTLE_OVER,
    // A replay the defeat screen starts by itself (the tracking counts it as going on, not as a try again).
    AUTO_REPLAY,
  }

  /// <summary>
  /// Each message up to PoseToSpawn carries a ValidAnimationState attribute naming a state check;
  /// most name IsNotDead, and the exceptions are StunEnd, NotDead and PoseToSpawn.
  /// </summary>
  [Scriptable]
  public enum MorphemeMessage
  {
    [ValidAnimationState( "IsNotDead" )]
    Attack,

    [ValidAnimationState( "IsNotDead" )]
    AttackSp,

    [ValidAnimationState( "IsNotDead" )]
    Skill,

    [ValidAnimationState( "IsNotDead" )]
    RunAndGun,

    [ValidAnimationState( "IsNotDead" )]
    StartLoopEnd,

    [ValidAnimationState( "IsNotDead" )]
    LoopEnd,

    [ValidAnimationState( "IsNotDead" )]
    LayerSkill,

    [ValidAnimationState( "IsNotDead" )]
    Hurt,

    [ValidAnimationState( "IsNotDead" )]
    Interrupt,

    [ValidAnimationState( "IsNotDead" )]
    Push,

    [ValidAnimationState( "IsNotDead" )]
    PushEnd,

    [ValidAnimationState( "IsNotDead" )]
    Pull,

    [ValidAnimationState( "IsNotDead" )]
    PullEnd,

    [ValidAnimationState( "IsNotDead" )]
    Stun,

    [ValidAnimationState( "IsStun" )]
    StunEnd,

    [ValidAnimationState( "IsNotDead" )]
    StunFreeze,

    [ValidAnimationState( "IsNotDead" )]
    Idle,

    [ValidAnimationState( "IsNotDead" )]
    CombatIdle,

    [ValidAnimationState( "IsNotDead" )]
    Run,

    [ValidAnimationState( "IsNotDead" )]
    Victory,

    [ValidAnimationState( "IsNotDead" )]
    VictoryEnd,

    /// <summary>
    /// Dead is checked against IsNotDead and NotDead against IsDead, and only these two also name
    /// Discard as the action when the check fails.
    /// </summary>
    [ValidAnimationState( "IsNotDead", ValidAnimationStateAttribute.ActionWhenNotValid.Discard )]
    Dead,

    [ValidAnimationState( "IsDead", ValidAnimationStateAttribute.ActionWhenNotValid.Discard )]
    NotDead,

    [ValidAnimationState( "IsSpawn" )]
    PoseToSpawn,

    /// <summary>
    /// From Spawn to the end, members carry no ValidAnimationState attribute.
    /// </summary>
    Spawn,
    Defend,

    ScaleRig,
    ScaleUp,
    ScaleDown,

    PowerUp,

    Summoned,

    MenuTap,

    /// <summary>
    /// The menus' poses and gestures (the screens send them to the heroes they show); Nothing sends no message.
    /// </summary>
    Nothing,
    Stand_Run,
    Stand_Castdebuff,
    Stand_Gesture_IdleChange,
    Stand_Cheer,
    Stand_Gesture,
    OnIdle,
    OnToast,
    CH_Selected_1,
    CH_Selected_2,
    ANIM_STATS_DONE,
    Awakened_Loop,
    EMOTE_READY,
    drop_animation,
    drop_floor,
    swing,
    pose05,
    pose09,
    pose13,
    pose30,
  }

  public enum MorphemeCharacterState
  {
    Gameplay,
    OutOfCombat,
    Cinematic,
    Spawn,
    Menu,
    Init,
    /// <summary>
    /// The menus' two pose sets: standing poses and the poses held in the air.
    /// </summary>
    IdleRun,
    Hanging,
  }

  /// <summary>
  /// Values follow declaration order from DynamicToggle at 0, so inserting or moving a member
  /// renumbers every member after it.
  /// </summary>
  [Scriptable]
  public enum MorphemeID
  {
    DynamicToggle,
    SkillDisplacement,
    SkillRotation,

    UseAttack3,
    LoopAlt,

    Ragdoll,
    Dead,

    LayerAutoFinish,

    EndIndex,
    SLEIndex,

    // Movement
    JoyX,
    JoyY,
    Joy,

    // Spawn Types
    SpawnIndex,

    // Z0 State Machine
    CharacterStateIndex,

    // Z1 Cinematic
    CinematicAnimIndex,

    // Z2 Attacks / Skills
    ElementIndex,
    SkillIndex,
    AttackIndex,

    // Z3 Clips
    ClipPercent,

    Impulse,

    LOD,
    BaseMoveSpeed,
    BuffedMoveSpeedModifier,
    SkillMoveSpeedModifier,

    UseLookAt,
    IdleIndex,
    RunIndex,
    CharacterOverridePos,
    CharacterOverrideRot,

    ImpulseDirection,
    LookTarget
  }

  /// <summary>
  /// Undefined is 0, the value before any lobby state is set.
  /// </summary>
  public enum UserLobbyState
  {
    Undefined,
    ReadyChecked,
    ChampionSelected,
    Ready,
    Bot,
    Connecting,
    Connected
  }

  public enum PlayerState
  {
    Disconnected,
    Connected,
    Ready,
    Running
  }

  /// <summary>
  /// Not marked Flags, yet the members are single bits (Active 1, IdleAFK 2, IdleOOA 4, Inactive 8)
  /// and IdleStates is 6, both idle bits together, so a state ANDed with IdleStates is nonzero for
  /// either idle kind. No member is 0, so an unset value matches no name.
  /// </summary>
  public enum PlayerActivityState
  {
    Active = 1 << 0,
    IdleAFK = 1 << 1,
    IdleOOA = 1 << 2,

    IdleStates = IdleAFK | IdleOOA,

    Inactive = 1 << 3
  }

  public enum OffscreenMarkerType
  {
    Ally,
    ObjectiveAlly,
    ObjectiveEnemy
  }
  public enum OffscreenMarkerHealthDescription
  {
    HighHealth,
    LowHealth
  }


  public enum QualityType
  {
    // A champion's placeholder strength when its data gives none (negative: Count stays last).
    Villain = -1,
    Common = 0,
    Uncommon,
    Rare,
    Great,
    Epic,
    Legendary,
    /// <summary>
    /// Common to Legendary run 0 to 5, so Count is 6; Villain at -1 is not counted.
    /// </summary>
    Count
  }

  public enum TagType
  {
    // No tag (negative: Count stays 24).
    None = -1,
    BestInGame = 0,
    MustHave,
    Great,
    Food,
    MaterialFusion,
    MaterialSkillup,
    MaterialTraining,
    MaterialPromotion,
    Farmer,
    Adventure,
    Blitz,
    Dragon,
    Spider,
    BullAll,
    ArenaOffense,
    ArenaDefense,
    Moba,
    Anywhere,
    Early,
    Mid,
    Late,
    Always,
    CoopDragon,
    Outer,
    Count // Keep at 24 for now.
  }

  public enum Tier
  {
    Zero = 0,
    One,
    Two,
    Three,
    Four,
    Five,
    Six,
    /// <summary>
    /// Zero to Six are 0 to 6, so Count is 7, the number of tiers.
    /// </summary>
    Count
  }

  /// <summary>
  /// Each member is its own bit, so members combine: Goblin | Gold is 17. The members from
  /// RANDOM_LOOT_TYPE_FIRST continue the bits from 128 to 1024, after Campaign at 64.
  /// </summary>
  [Flags]
  public enum RandomLootType
  {
    None = 0,
    Goblin = 1,
    Chest = 2,
    Potion = 4,
    Gems = 8,
    Gold = 16,
    Dungeon = 32,
    Campaign = 64,
    // The QA tab's forced loot givers, one after another (its default is None).
    RANDOM_LOOT_TYPE_FIRST = 128,
    RANDOM_LOOT_TYPE_SECOND = 256,
    RANDOM_LOOT_TYPE_THIRD = 512,
    RANDOM_LOOT_TYPE_EPIC = 1024,
  }

  /// <summary>
  /// Position and orientation of an object held as two plain fields; being a struct, it is copied
  /// on assignment.
  /// </summary>
  public struct ObjectRemoteState
  {
    public Vector3 Position;
    public Quaternion Orientation;
  }

  public struct StaticCharacterRemoteState
  {
    /// <summary>
    /// A byte, so the ratio is held as a whole number from 0 to 255.
    /// </summary>
    public byte HealthRatio;
  }

  public enum Universe
  {
    None,
    WesternFantasyCastle,
    WesternFantasyForest,
    EasternFantasy,
    CyberPunk,
    Desert
  }

  public enum PowerUpStatus
  {
    Success,
    MaxLevelReach,
    NotEnoughCurrency,
    MaterialLocked
  }

  public enum UnequipGearStatus
  {
    Success,
    NotEnoughCurrency
  }

  public enum UnsummonStatus
  {
    Success,
    IsLocked,
    IsRepHero,
    IsRepLending,
    IsArenaDefense,
    IsLastHero,
    Unknown
  }

  public enum ResearchLevelUpResult
  {
    Success,
    NotEnoughCurrency,
    StillLocked,
    Maxed
  }

  /// <summary>
  /// Either bound may be null, and reading Value from a null bound throws, so callers check
  /// HasValue first.
  /// </summary>
  internal struct StatCap
  {
    public float? MinValue;
    public float? MaxValue;
  }

  /// <summary>
  /// Success is 0; the SS-prefixed results sit together from 9 to 12, and Error is last at 18.
  /// </summary>
  public enum StartMissionStatus
  {
    Success,
    NotEnoughEnergy,
    Unavailable,
    AlreadyCompleted,
    StillLocked,
    InCooldown,
    InvalidMission,
    InvalidTeam,
    InvalidChampionLending,
    SSNoStones,
    SSNoShards,
    SSLevelNotCompleted,
    SSInvalidMissionType,
    GearInventoryFull,
    HeroInventoryFull,
    FailedToRetreiveOpponent,
    OpponentDefenseChanged,
    Offline,
    Error
  }

  /// <summary>
  /// None is an alias of Normal, both 0, so a value of 0 cannot tell them apart; Outer is 1, Queen
  /// 2, BurningSoul 3 and RB 4.
  /// </summary>
  public enum Saga
  {
    Normal,
    None = Normal,
    Outer,
    Queen,
    // The sagas the gacha's frame and the inventory's logo test for; no hero of this game is in them.
    BurningSoul,
    RB,
  }

  public enum ReviveStatus
  {
    Success,
    NotEnoughCurrency,
    CannotReviveInThisLevel
  }

  /// <summary>
  /// Unlike most status enums here, Failure comes first and is 0, so an unset status reads as
  /// Failure.
  /// </summary>
  public enum UpdateLocationStatus
  {
    Failure,
    Success,
    TimeOut
  }

  public enum SetHeroPropertiesStatus
  {
    Success,
    IsMaterialHero,
    Error
  }

  public enum RerolledGearSubStatsSelectionStatus
  {
    Success,
    RerollNotDone,
    InvalidGearUID
  }

  public enum SocialConnectionType
  {
    None,
    SuggestedFriend,
    RejectedRequest,
    SentRequest,
    PendingRequest,
    Friend,
    NearMe
  }

  /// <summary>
  /// NearMe here is 3 while SocialConnectionType.NearMe is 6; being different types, they can be
  /// compared only after a cast.
  /// </summary>
  public enum SocialConnectionSubtype
  {
    None,
    SearchedFriend,
    ArtificialFriend,
    NearMe
  }

  /// <summary>
  /// Per-star stat data: health, attack and defense each have a minimum and a maximum, while every
  /// other stat has a single value.
  /// </summary>
  internal struct MOBAChampionsStatTableData
  {
    public int Star;
    public float MinHealth;
    public float MaxHealth;
    public float MinAttack;
    public float MaxAttack;
    public float MinDefense;
    public float MaxDefense;
    public float AttackSpeed;
    public float MoveSpeed;
    public float Range;
    public float CritRate;
    public float CritDamage;
    public float Accuracy;
    public float Resistance;
    public float HealthPassive;
  }

  /// <summary>
  /// With no access modifier, this enum and the next two are internal by default.
  /// </summary>
  enum MovementType
  {
    Push,
    Pull,
    Dash,
    SteerableDash,
    Jump,
    KnockUp,
    LaunchUpward,
    DamageKnockback
  }

  enum ProjectileTrajectoryType
  {
    Direct,
    Lob,
    Inertia,
    Pathing,
    Manual
  }

  enum MoveAwayFromDistanceCalculationOrigin
  {
    Position,
    AffectedObject
  }

  /// <summary>
  /// AnyOrder is 0; the rest come in opposite pairs, descending then ascending, or first then last.
  /// </summary>
  public enum TargetOrderingCriteria
  {
    AnyOrder,
    OrderByDistanceDesc,
    OrderByDistanceAsc,
    OrderByHealthDesc,
    OrderByHealthAsc,
    OrderByHealthRatioDesc,
    OrderByHealthRatioAsc,
    OrderByMaxHealthDesc,
    OrderByMaxHealthAsc,
    ChampionFirst,
    ChampionLast,
    SelfFirst,
    SelfLast,
    NeutralFirst,
    NeutralLast,
    BuildingFirst,
    BuildingLast
  }

  public enum StackingType
  {
    Stacking,
    /// <summary>
    /// SimpleStacking is another name for Stacking (both 0), so a check for either matches the same
    /// value.
    /// </summary>
    SimpleStacking = Stacking,
    KeepNewest,
    KeepCurrent,
    KeepLongest,
    ResetTimer,
    AddTime,
    StackAndReset
  }

  public enum SetUserDetailsResultType
  {
    Success,
    Failed,
    WrongYear
  }

  public enum IrisRedeemStatus
  {
    SUCCESS,
    FAILURE,
    INVALID,
    USED
  }
  
  /// <summary>
  /// Shares its first four values with IrisRedeemStatus (SUCCESS 0 to USED 3) and adds EXPIRED at
  /// 4; the two are different types, so a value moves between them only by cast.
  /// </summary>
  public enum TwitchRedeemStatus
  {
    SUCCESS,
    FAILURE,
    INVALID,
    USED,
    EXPIRED
  }

  public enum TwitchGoodState
  {
    NOOP,
    FULFILL,
    REVOKE
  }

  public enum PNMenuRedirections
  {
    None,
    MainMenu,
    Inbox,
    BlackMarket
  }
}
