/*
 * Declares the game's shared enums, each with explicit integer values: result codes that
 * operations return, and the kinds, roles, tiers and debug actions that other code stores or
 * switches on. Most status enums put Success at 0, which is also the value of any enum field left
 * unset, so a default status reads as Success. BuildingType and Element end with a Count member
 * equal to the number of members declared before it. Some members share a value with another
 * member, which makes them aliases of it rather than separate cases.
 */
namespace Game
{
    /// <summary>
    /// None is 0, so a default bonus type means no bonus.
    /// </summary>
    public enum AwakeningBonusType
    {
        None = 0,
        Stat = 1,
        LeaderTrait = 2,
        Skill = 3,
    }

    public enum AwakeningStatus
    {
        Success = 0,
        NotEnoughCurrency = 1,
        AlreadyAwakened = 2,
        CannotAwaken = 3,
    }

    public enum BlackMarketOperationResult
    {
        Success = 0,
        NotEnoughCurrency = 1,
        AlreadyBought = 2,
        Expired = 3,
        InvalidIndex = 4,
    }

    public enum BlackMarketRefreshResult
    {
        Success = 0,
        NotEnoughCurrency = 1,
        NotExpiredYet = 2,
        RefreshFailed = 3,
    }

    public enum BoneUpdateCondition
    {
        AlwaysUpdate = 0,
        NeverUpdate = 1,
        SkillDependentUpdate = 2,
    }

    public enum BuildingType
    {
        Player = 0,
        Hero = 1,
        Count = 2,
    }

    public enum BuyBlackMarketSlotResult
    {
        Success = 0,
        NotEnoughCurrency = 1,
        MaxSlot = 2,
    }

    /// <summary>
    /// NoLimitation shares 0 with None, so the two compare equal and Enum.ToString on 0 may give
    /// either name; PerDay through PerDays then run 1 to 5.
    /// </summary>
    public enum BuyLimitation
    {
        None = 0,
        NoLimitation = None,
        PerDay = 1,
        PerWeek = 2,
        Per2Weeks = 3,
        PerMonth = 4,
        PerDays = 5,
    }

    public enum CalculatedStatLevel
    {
        Base = 0,
        PreCombat = 1,
        Combat = 2,
    }

    /// <summary>
    /// None is 0, so an unset role is None; Boss and the later members continue the sequence from 5
    /// to 8.
    /// </summary>
    public enum CharacterRole
    {
        None = 0,
        Player = 1,
        Ally = 2,
        Enemy = 3,
        Neutral = 4,
        /// <summary>
        /// The HUD's kinds of boss bar: a boss, a guild war soul piece (no bar), an ally's master and its shadow.
        /// </summary>
        Boss = 5,
        GuildwarSoulPiece = 6,
        MASTER = 7,
        SHADOW = 8,
    }

    public enum ClaimScenarioMissionStatus
    {
        Success = 0,
        IsRepeatable = 1,
        AlreadyClaimed = 2,
        NotUnlocked = 3,
        NotClaimable = 4,
        Other = 5,
        InvalidMission = 6,
    }

    /// <summary>
    /// Values start at 1, so 0, the default of an unset field, matches no member.
    /// </summary>
    public enum ClanHierarchy
    {
        Leader = 1,
        Officer = 2,
        Member = 3,
    }

    public enum CollectSocialChestStatus
    {
        Success = 0,
        InvalidSocialChestID = 1,
        NotReady = 2,
    }

    public enum DebugGearAction
    {
        LevelUp = 0,
        MaxLevel = 1,
        Remove = 2,
        LevelUpAll = 3,
        MaxLevelAll = 4,
    }

    public enum DebugHeroAction
    {
        LevelUp = 0,
        ResetLevel = 1,
        MaxLevel = 2,
        StarUpAndLevelReset = 3,
        StarUp = 4,
        StarDown = 5,
        MaxStar = 6,
        Awaken = 7,
        Remove = 8,
        RemoveAll = 9,
        UnlockAll = 10,
        MaxSkill = 11,
        MaxAll = 12,
        // The inventory's debug action for a hero at its top level: its experience to the full.
        MaxXP = 13,
    }

    public enum Dungeon
    {
        Giant = 0,
        Dragon = 1,
        Necro = 2,
        HallOfMagic = 3,
        HallOfFire = 4,
        HallOfWater = 5,
        HallOfWind = 6,
        HallOfLight = 7,
        HallOfDark = 8,
        HallOfHeroes = 9,
        SecretDungeon = 10,
    }

    /// <summary>
    /// As in ClanHierarchy, values start at 1 and leave 0 unnamed.
    /// </summary>
    public enum DungeonScenario
    {
        Boss_Dragon = 1,
        Boss_Spider = 2,
        BossBullDemon_Magic = 3,
        BossBullDemon_Dark = 4,
        BossBullDemon_Light = 5,
        BossBullDemon_Water = 6,
        BossBullDemon_Nature = 7,
        BossBullDemon_Fire = 8,
        Boss_Outer = 9,
        Boss_MaiKyo = 10,
    }

    /// <summary>
    /// Fire through Neutral take 0 to 5, with Count at 6 after them. None (-1) and Boss (-2) are
    /// negative, so they fall outside any 0 to Count-1 range, and NONE is an alias of None.
    /// </summary>
    public enum Element
    {
        Fire = 0,
        Water = 1,
        Nature = 2,
        Light = 3,
        Dark = 4,
        Neutral = 5,
        Count = 6,
        // The names the UI gives: no element and a boss's own mark.
        None = -1,
        NONE = None,
        Boss = -2,
    }

    public enum ElixirCombinationStatus
    {
        Success = 0,
        InternalError = 1,
        NotEnoughMaterial = 2,
        NotEnoughCurrency = 3,
        // The request itself was refused (the lab shows the status).
        BadRequest = 4,
    }

    public enum EvolutionStatus
    {
        Success = 0,
        MaxStarReached = 1,
        NotEnoughCurrency = 2,
        NotEnoughMaterial = 3,
        MaterialLocked = 4,
    }

    public enum FriendRequestStatus
    {
        Success = 0,
        NotFound = 1,
        AlreadyFriend = 2,
        TooManyFriends = 3,
        Error = 4,
        Conflict = 5,
    }

    public enum FusionResultStatus
    {
        Success = 0,
        InternalError = 1,
        Exception = 2,
        NotEnoughCurrency = 3,
        WrongMaterials = 4,
        InvalidHero = 5,
        LockedHero = 6,
        RepHero = 7,
        WrongNumberOfMaterials = 8,
        ArenaDefenseHero = 9,
    }

    /// <summary>
    /// Values are single bits or sums of them. AllTutos, 83, is TutorialVersionAStep1 |
    /// TutorialVersionAStep2 | TutorialVersionD1 (1 + 2 + 80), and NoTutos is All with those bits
    /// cleared: 65535 − 83 = 65452. There is no [Flags] attribute, so ToString prints any
    /// combination that no member names as a plain number.
    /// </summary>
    public enum GachaGroup
    {
        TutorialVersionAStep1 = 1,
        TutorialVersionAStep2 = 2,
        Normal = 4,
        Rare = 8,
        Vip = 16,
        Legendary = 32,
        TutorialVersionC1 = 64,
        TutorialVersionD1 = 80,
        AllTutos = 83,
        NoTutos = 65452,
        All = 65535,
    }

    /// <summary>
    /// Unlike most status enums here, None is 4 rather than 0, so an unset status reads as Success,
    /// not None.
    /// </summary>
    public enum GachaStatus
    {
        Success = 0,
        NotEnoughCurrency = 1,
        ServerError = 2,
        MaxHeroes = 3,
        None = 4,
    }

    public enum GachaTab
    {
        SoulDiscs = 0,
        Shards = 1,
        Fusion = 2,
    }

    /// <summary>
    /// NotFound is 15 even though it is declared after 2, and the codes run 0 to 16 and then jump
    /// to 1000 and up. Only the values count, so a new member given a value already in use becomes
    /// an alias of that member.
    /// </summary>
    public enum GameClanOperationResult
    {
        Success = 0,
        Failed = 1,
        FailedBadParams = 2,
        NotFound = 15,
        MaximumNumberOfClansAttained = 3,
        NotConnected = 4,
        NameTooShort = 5,
        BlankName = 6,
        ProfanityCheckFailed = 7,
        InvalidCategory = 8,
        SessionIsNull = 9,
        ServiceOrComponentIsNull = 10,
        TooManyReload = 11,
        ClanWithSameNameExists = 12,
        CannotKickSomeoneOfTheSameRankOrHigher = 13,
        MaximumNumberOfMembersAttained = 14,
        WaitingRequestApproval = 16,
        NotEnoughCurrency = 1000,
        YouWereRecentlyKickedFromTheClan = 1001,
        NotEnoughTrophies = 1002,
        NotEnoughLevel = 1003,
        GiftLimitReach = 1004,
        GiftAlreadySent = 1005,
        GiftNotSent = 1006,
        LeaderboardNotExist = 1007,
        AlreadyClaimCheckIn = 1008,
        AlreadyCheckedIn = 1009,
        DidNotParticipateCheckIn = 1010,
        NotInClan = 1011,
        DoNotHaveRights = 1012,
        GiftSentForTheDay = 1013,
        AliasProfanityCheckFailed = 1014,
        JoinInCooldown = 1015,
        NotEnoughBattleRating = 1016,
        AlreadyInvited = 1017,
        ChildrenRestriction = 1018,
    }

    public enum GameClanRight
    {
        None = 0,
        Invite = 1,
        AcceptInvite = 2,
        Kick = 3,
        Promote = 4,
        Demote = 5,
        EditClan = 6,
        IncreaseLimit = 7,
        UpgradeClanLevel = 8,
        GuildwarRegistration = 9,
        GuildwarMatchup = 10,
    }

    public enum GearPowerUpStatus
    {
        Success = 0,
        NotEnoughCurrency = 1,
        MaxLevel = 2,
        InvalidMaterial = 3,
    }

    /// <summary>
    /// Stat kinds take 0 to 24, and Invalid (25) and Random (26) come after the last of them.
    /// </summary>
    public enum GearStatsType
    {
        Attack_Flat = 0,
        Attack_Percent = 1,
        Defense_Flat = 2,
        Defense_Percent = 3,
        Health_Flat = 4,
        Health_Percent = 5,
        AttackDelay_Percent = 6,
        MoveSpeed_Percent = 7,
        CritRate_Flat = 8,
        CritDamage_Flat = 9,
        Accuracy_Flat = 10,
        Resistance_Flat = 11,
        HealthLeech_Flat = 12,
        StunRate_Flat = 13,
        SkillCooldownSpeed_Flat = 14,
        LegendaryResistance_Flat = 15,
        DamageDealtMultiplier_Flat = 16,
        ApplyBlight_Flat = 17,
        RemoveBlight_Flat = 18,
        ApplyWithering_Flat = 19,
        SuperDamageMultiplier_Flat = 20,
        HyperdriveFillRate_Flat = 21,
        BasicSkillDamageMultiplier_Flat = 22,
        AllyDefShield_Flat = 23,
        DelayDamage_Flat = 24,
        Invalid = 25,
        Random = 26,
    }

    public enum GearSubStatsRerollStatus
    {
        Success = 0,
        PreviousRerollNotSelected = 1,
        InternalError = 2,
        InvalidGearUID = 3,
        GearLevelTooLow = 4,
        NotEnoughCurrency = 5,
    }

    public enum GuildWarMissionStatus
    {
        Success = 0,
        NotEnoughEnergy = 1,
        InvalidMission = 2,
        InvalidTeam = 3,
        Failed = 4,
        OppNotInClan = 5,
        Disqualified = 6,
        Offline = 7,
        Error = 8,
    }

    /// <summary>
    /// Each tier's value is its number minus one, from Tier1 = 0 to Tier4 = 3.
    /// </summary>
    public enum GuildwarOpponentTier
    {
        Tier1 = 0,
        Tier2 = 1,
        Tier3 = 2,
        Tier4 = 3,
    }

    /// <summary>
    /// None is 0, the default, and the three votes run 1 to 3.
    /// </summary>
    public enum HeroVote
    {
        None = 0,
        Bad = 1,
        Useful = 2,
        Amazing = 3,
    }
}
