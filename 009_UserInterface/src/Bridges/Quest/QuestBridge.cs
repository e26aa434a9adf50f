using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Quest
{
	/// <summary>
	/// The quests by category (daily, achievement, recruitment, roadmap goals, weekly), read from
	/// the achievement component's lists: counts, items, unclaimed checks, claiming and the links
	/// to the screens where a quest is played.
	/// </summary>
	public class QuestBridge : Bridge
	{
		public delegate void QuestEventHandler(object sender, QuestEventArgs args);

		/// <summary>
		/// The categories by index; the first four follow QuestCategory, the bingo's tasks are 4
		/// (the bingo's grid reads them there).
		/// </summary>
		public enum QuestType : int
		{
			Daily = QuestCategory.Daily,
			Achievement = QuestCategory.Achievement,
			Recruitment = QuestCategory.Recruitment,
			Roadmap = QuestCategory.Goal,
			EventBingo,
			Weekly,
			Guild,
		}

		private static readonly Dictionary<QuestType, AchievementType> CategoryTypes = new Dictionary<QuestType, AchievementType>
		{
			{ QuestType.Daily, AchievementType.Daily },
			{ QuestType.Achievement, AchievementType.Achievement },
			{ QuestType.Recruitment, AchievementType.RecruitmentMission },
			{ QuestType.Roadmap, AchievementType.Goal },
			{ QuestType.EventBingo, AchievementType.EventBingo },
			{ QuestType.Weekly, AchievementType.Weekly },
		};

		/// <summary>
		/// The tabs' labels and the titles the screens show; a category without one has none.
		/// </summary>
		private static readonly Dictionary<QuestType, string> CategoryLabels = new Dictionary<QuestType, string>
		{
			{ QuestType.Daily, "menu.quests_tab_daily" },
			{ QuestType.Achievement, "menu.quests_tab_achievement" },
		};

		private static readonly Dictionary<QuestType, string> CategoryTitles = new Dictionary<QuestType, string>
		{
			{ QuestType.Daily, "menu.quests_title_daily" },
			{ QuestType.Achievement, "menu.quests_title_achievement" },
		};

		public event QuestEventHandler OnQuestEvent;

		public bool IsInit { get; private set; }

		/// <summary>
		/// The parsed quests of each category, or null before ParseRawData.
		/// </summary>
		public List<List<QuestVO>> QuestItems { get; private set; }

		/// <summary>
		/// The dailies' "complete all" quest, kept apart from the daily list.
		/// </summary>
		private QuestVO _completeAll;

		public QuestBridge(RootManager root) : base(root)
		{
		}

		public void InitRawData(Action callback)
		{
			IsInit = Stage.World.GetGlobalComponent<AchievementComponent>() != null;
			ParseRawData();
			callback?.Invoke();
		}

		/// <summary>
		/// The player's quests of each category: the achievement component's active ones, with the
		/// states that the player's profile holds.
		/// </summary>
		public void ParseRawData()
		{
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			AchievementComponent achievements = Stage?.World.GetGlobalComponent<AchievementComponent>();
			List<QuestVO> dailies = Parse(achievements, QuestType.Daily, inventory);
			_completeAll = dailies.FirstOrDefault(x => x.IsTheDailyCompleteAll);
			QuestItems = Enum.GetValues(typeof(QuestType)).Cast<QuestType>()
				.Select(x => x == QuestType.Daily ? dailies.Where(y => y != _completeAll).ToList() : Parse(achievements, x, inventory))
				.ToList();
		}

		private List<QuestVO> Parse(AchievementComponent achievements, QuestType category, InventoryBridge inventory)
		{
			List<AchievementData> list = null;
			if (achievements != null && achievements.IsInit)
			{
				switch (category)
				{
					case QuestType.Daily: list = achievements.GetActiveDailyList(); break;
					case QuestType.Achievement: list = achievements.GetActiveAchievementList(); break;
					case QuestType.Recruitment: list = achievements.GetActiveRecruitmentMissionList(); break;
					case QuestType.Roadmap: list = achievements.GetActiveGoalList(); break;
					case QuestType.EventBingo: list = achievements.GetActiveEventBingoList(); break;
					case QuestType.Weekly: list = achievements.GetActiveWeeklyList(); break;
				}
			}
			return (list ?? new List<AchievementData>())
				.Select(y => new QuestVO(y, inventory) { AchievementType = CategoryTypes[category], IsTheDailyCompleteAll = category == QuestType.Daily && y.Matcher is CompleteAllAchievement })
				.OrderBy(y => y.Priority).ToList();
		}

		public void DispatchEvent(object sender, QuestEventType type)
		{
			OnQuestEvent?.Invoke(sender, new QuestEventArgs(type));
		}

		public int GetCategoryCount()
		{
			return (int)QuestCategory.Count;
		}

		public string GetCategoryLabelId(int category)
		{
			return CategoryLabels.TryGetValue((QuestType)category, out string label) ? label : null;
		}

		public string GetCategoryTitleStrId(int category)
		{
			return CategoryTitles.TryGetValue((QuestType)category, out string title) ? title : null;
		}

		/// <summary>
		/// Every parsed quest, the "complete all" included.
		/// </summary>
		private IEnumerable<QuestVO> AllQuests => (QuestItems ?? new List<List<QuestVO>>()).SelectMany(x => x).Concat(_completeAll == null ? new QuestVO[0] : new[] { _completeAll });

		private List<QuestVO> GetQuests(int category)
		{
			return QuestItems?.ElementAtOrDefault(category) ?? new List<QuestVO>();
		}

		public int GetQuestCount(int category)
		{
			return GetQuests(category).Count;
		}

		public QuestVO GetItem(int category, int index)
		{
			return GetQuests(category).ElementAtOrDefault(index);
		}

		/// <summary>
		/// The quest of this category with this id (a bingo cell's task), or null.
		/// </summary>
		public QuestVO GetItemById(int category, string id)
		{
			return GetQuests(category).FirstOrDefault(x => x.Id == id);
		}

		/// <summary>
		/// The daily "complete all" quest.
		/// </summary>
		public QuestVO GetTheCompleteAllItem()
		{
			return _completeAll;
		}

		/// <summary>
		/// Whether a quest of the category (any category when -1) is completed and not claimed.
		/// </summary>
		public bool CheckUnclaimedQuest(int category = -1)
		{
			IEnumerable<QuestVO> quests = category < 0 ? AllQuests : GetQuests(category);
			if (category == (int)QuestType.Daily && _completeAll != null)
				quests = quests.Append(_completeAll);
			return quests.Any(x => x.IsCompleted && !x.IsClaimed);
		}

		public bool HasAnyActiveQuest(int category)
		{
			return GetQuests(category).Any(x => !x.IsClaimed);
		}

		public void ClaimReward(QuestVO vo, Action<UserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(ClaimRewardTask(vo, callback));
		}

		private async Task ClaimRewardTask(QuestVO vo, Action<UserInterfaceRequestResponse> callback)
		{
			UserInterfaceRequestResponse response = await Profile.ClaimRequest(Stage.World.CancellationToken, vo.AchievementType, vo.Id);
			ParseRawData();
			callback?.Invoke(response);
		}

		/// <summary>
		/// Opens the screen where the quest is played (its menu redirection).
		/// </summary>
		public void LinkTo(QuestVO vo, bool fromQuestMenu)
		{
			MissionRedirection(vo, fromQuestMenu);
		}

		public void MissionRedirection(QuestVO vo, bool fromQuestMenu)
		{
			if (vo?.RawData != null)
				RedirectionManager.Redirect(Root, vo.RawData, RedirectionType.None);
		}

		public string GetAchievementIcon(VO.QuestType type)
		{
			switch (type)
			{
				case VO.QuestType.Boss:
					return "../" + menuAchievements.achievement_icon_boss;
				case VO.QuestType.Moba:
				case VO.QuestType.Rivals:
				case VO.QuestType.Arena:
				case VO.QuestType.Tower:
				case VO.QuestType.Coop:
					return "../" + menuAchievements.achievement_icon_pvp;
				case VO.QuestType.Gear:
				case VO.QuestType.PowerUpGear:
					return "../" + menuAchievements.achievement_icon_gear;
				case VO.QuestType.Shop:
				case VO.QuestType.ShopRefill:
				case VO.QuestType.ShopSpecial:
				case VO.QuestType.ShopPvp:
				case VO.QuestType.ShopBundle:
				case VO.QuestType.BlackMarket:
					return "../" + menuAchievements.achievement_icon_energy;
				default:
					return "../" + menuAchievements.achievement_icon_champion;
			}
		}

		/// <summary>
		/// Raises ShowPlayerLevelUp when the profile holds a level-up not shown yet.
		/// </summary>
		public void CheckLevelUp()
		{
			if (Root.GetBridge<PlayerProfileBridge>()?.PlayerLevelUpData != null)
				DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
		}

		private List<RoadmapTab> Roadmaps => Stage.World.GetGlobalComponent<AchievementComponent>()?.Roadmaps ?? new List<RoadmapTab>();

		private MilestoneTab GetMilestone(int roadmap, int milestone)
		{
			return Roadmaps.ElementAtOrDefault(roadmap)?.MilestoneTabList?.ElementAtOrDefault(milestone);
		}

		private QuestVO CreateQuestVO(int category, AchievementData data)
		{
			if (data == null)
				return null;
			QuestVO vo = new QuestVO(data, Root.GetBridge<InventoryBridge>());
			if (CategoryTypes.TryGetValue((QuestType)category, out AchievementType type))
				vo.AchievementType = type;
			return vo;
		}

		/// <summary>
		/// The roadmaps (the goals' topics), each made of milestones of goals.
		/// </summary>
		public int GetRoadmapsCount()
		{
			return Roadmaps.Count;
		}

		public RoadmapTab GetRoadmapsItem(int roadmap)
		{
			return Roadmaps.ElementAtOrDefault(roadmap);
		}

		public int GetMilestonesCount(int roadmap)
		{
			return Roadmaps.ElementAtOrDefault(roadmap)?.MilestoneTabList?.Count ?? 0;
		}

		public MilestoneTab GetMilestoneItem(int roadmap, int milestone)
		{
			return GetMilestone(roadmap, milestone);
		}

		public int GetGoalQuestCount(int roadmap, int milestone)
		{
			return GetMilestone(roadmap, milestone)?.GoalList?.Count ?? 0;
		}

		public QuestVO GetGoalQuestItem(int category, int roadmap, int milestone, int index)
		{
			return CreateQuestVO(category, GetMilestone(roadmap, milestone)?.GoalList?.ElementAtOrDefault(index));
		}

		/// <summary>
		/// The goal that completes the milestone.
		/// </summary>
		public QuestVO GetGoalQuestMilestoneItem(int category, int roadmap, int milestone)
		{
			return CreateQuestVO(category, GetMilestone(roadmap, milestone)?.CompleteGoalData);
		}

		/// <summary>
		/// The goal that completes the roadmap.
		/// </summary>
		public QuestVO GetGoalQuestRoadmapItem(int category, int roadmap)
		{
			return CreateQuestVO(category, Roadmaps.ElementAtOrDefault(roadmap)?.CompleteGoalData);
		}

		public void DebugClaimAllRequest(AchievementType type)
		{
			foreach (QuestVO vo in AllQuests.Where(x => x.AchievementType == type && x.IsCompleted && !x.IsClaimed).ToList())
				ClaimReward(vo, null);
		}
	}
}
