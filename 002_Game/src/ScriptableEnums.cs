using Ixtarex.Sequences;
using System;

namespace Game
{
    [Scriptable]
    public enum GameMode
    {
        /// <summary>
        /// None is the zero default for a mode that was never set.
        /// </summary>
        None,
        Scenario = 1,
        Defend = 2,
        Chase = 3,
        Escort = 4,
        Prey = 5,
        KillRace = 6,
        Survival = 7,
        Boss = 8,
        Tower = 9,
        MOBA = 10,
        COOP = 11,
        MobaScenario = 12,
        Arena = 13,
        ChampionEvent = 14,
        GuildWar = 15,
        ReadySpearThrow = 16,
        // The CRM's own battle modes, whose levels load no UI helper data; no level of this game
        // sets them.
        GameMode_CRM = 17,
        GameMode_CRM_OilBattle = 18,
        // The HUD's layouts for modes that no level of this game sets.
        Tutorial = 19,
        Training = 20,
        NonStoryCombat = 21,
        EscortHordeCombat = 22,
        EscortHordeKillCount = 23,
        Online = 24,
        SandboxMultiplayer = 25,
        SKIRMISH = 26,
        GM_VISION = 27,
        GM_BATTLEOFHEROES = 28,
        PAWNSTORM = 29,
        BOSS_RUSH = 30,
        BOSS_ONLY = 31,
        CHAOS = 32,
        TACTICAL = 33,
    }

    /// <summary>
    /// Each value is a separate bit, so types can be combined and tested with a mask.
    /// </summary>
    [Scriptable]
    public enum BuffType
    {
        Buff = 1 << 0,
        Debuff = 1 << 1,
        PassiveBuff = 1 << 2,
        PassiveDebuff = 1 << 3,
        LegendaryBuff = 1 << 4,
        LegendaryDebuff = 1 << 5,

        /// <summary>
        /// The masks the buff applier's purge and cleanse take off: the debuffs, with the
        /// legendary ones when asked to.
        /// </summary>
        DebuffLegendary = Debuff | LegendaryDebuff,
        Cleanse = Debuff,
        CleanseLegendary = Debuff | LegendaryDebuff,

        /// <summary>
        /// The boss bar's kinds (no kind, damage and effects over time, lasting ones); each a bit of its own.
        /// </summary>
        None = 0,
        DOT = 1 << 6,
        OTF = 1 << 7,
        Permanent = 1 << 8,
        Persistent = 1 << 9,
    }

    [Scriptable]
    public enum Difficulty
    {
        Normal = 0,
        Hard,
        Hell,
        Nightmare,
        /// <summary>
        /// Count is the number of real difficulties and must stay last for loops and array sizes.
        /// </summary>
        Count,
    }

    [Scriptable]
    public enum ElementalRelation
    {
        Neutral = 0,
        Advantage = 1,
        Weakness = 2,
    }

    [Scriptable]
    public enum HorizontalRectangleFillingMode
    {
        FillFromLeft = 0,
        FillFromRight = 1,
    }

    /// <summary>
    /// Character Type which will be used for filling visual list of critters.
    /// This is a flag enum, so more than one type could be set for a character
    /// </summary>
    [Scriptable]
    [Flags]
    public enum CharacterType
    {
        Champion = 1,
        Building = 2,
        TeamMinion = 4,
        NeutralCreep = 8,
        NeutralBoss = 16,
        MobaBuilding = 32,
    }
}            
namespace Game
{
    /// <summary>
    /// List the different type of journal with time constraints
    /// </summary>
    public enum ActivityJournalType
    {
        None,
        ChampionEvent,
        StarterPack,
        ExoticSummon,
        DoubleGold,
        DoubleXP,
        DoubleGoldAndDoubleXP,
        MOBAAlwaysActive,
        MOBAOpen,
        MOBAClosed,
        DailyElementalDungeon,
        MOBAInMaintenance,
    }
}
namespace Game
{
    [Flags]
    internal enum AffectedSkill : int
    {
        AutoAttackSkill = 1,
        FirstSkill = 2,
        SecondSkill = 4,
        ThirdSkill = 8,
        FourthSkill = 16,
        FifthSkill = 32,

        /// <summary>
        /// Bits 6 and 7 sit above the five skill bits and auto attack, so they never overlap a
        /// concrete skill.
        /// </summary>
        RandomSkillInCooldown = 1 << 6,
        CurrentSkill = 1 << 7,

        /// <summary>
        /// All covers the concrete skills only; the random and current selectors are left out.
        /// </summary>
        All = AutoAttackSkill | FirstSkill | SecondSkill | ThirdSkill | FourthSkill | FifthSkill,
    }                
}
