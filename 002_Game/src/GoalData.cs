/*
 * Data-only types that describe a roadmap goal. GoalData extends AchievementData with detail text
 * and an image, and holds a list of RoadmapAction entries. Each action lists currencies to
 * display, lock conditions with their strings, completion conditions and its targets, such as a
 * champion, a scenario or mission, or a shop search. No behavior lives here, and properties with
 * private setters cannot be assigned by outside code directly.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    /**
     * @class GoalData
     * @brief Represent a goal and its informations.
     */
    public class GoalData : AchievementData
    {
        public string ImgPathDetails { get; set; }
        public string TitleDetails { get; set; }
        /// <summary>
        /// The lists start empty, so callers can iterate them without null checks unless null is
        /// assigned.
        /// </summary>
        public List<string> StringIdDescExtras { get; set; } = new List<string>();
        public List<string> Details { get; set; } = new List<string>();
        public List<RoadmapAction> Actions { get; set; } = new List<RoadmapAction>();
    }


    /**
     * @class RoadmapAction
     */
    public class RoadmapAction
    {
        public List<DisplayCurrency> DisplayCurrencies { get; set; } = new List<DisplayCurrency>();
        public string MenuRedirect { get; private set; }

        /// <summary>
        /// LockConditions and LockStrings are separate lists, and nothing here ties an entry in one
        /// to an entry in the other.
        /// </summary>
        public List<ActionLock> LockConditions { get; set; } = new List<ActionLock>();
        public List<string> LockStrings { get; set; } = new List<string>();
        public List<ActionCompletition> CompleteConditions { get; set; } = new List<ActionCompletition>();

        public string ChampionId { get; private set; }
        public int Scenario { get; private set; }
        public int Mission { get; private set; }
        public int MissionChapter { get; private set; }
        public int MissionNumber { get; private set; }
        public string ShopItemSearch { get; private set; }
        public string ImgPath { get; private set; }
        public string StringIdTitle { get; private set; }
    }


    /**
     * @class DisplayCurrency
     * @brief Represent the ressources needed to complete some action.
     */
    public class DisplayCurrency
    {
        public string Id { get; set; }
        public int Amount { get; set; }
    }


    /**
     * @class ActionLock
     * @brief Represent requirements to unlock some action.
     */
    public class ActionLock
    {
        /// <summary>
        /// Type is a plain string, and nothing in these classes decides which of the other fields
        /// apply to a given Type.
        /// </summary>
        public string Type { get; private set; }
        public string HeroId { get; private set; }
        public int Level { get; private set; }
        public string CurrencyId { get; private set; }
        public int CurrencyAmount { get; private set; }
        public LevelType LevelType { get; private set; }
        public int Scenario { get; private set; }
        public int Mission { get; private set; }
    }


    /**
     * @class ActionCompletition
     * @brief Represent requirement to complete some action.
     */
    public class ActionCompletition
    {
        public string Type { get; private set; }
        public string QuestId { get; private set; }
        public LevelType LevelType { get; private set; }
        public int Scenario { get; private set; }
        public int Mission { get; private set; }
    }
}
