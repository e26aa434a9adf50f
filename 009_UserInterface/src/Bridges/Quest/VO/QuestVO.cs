using Game;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Quest.VO
{
	public class QuestVO : VariableObject
	{
		private AchievementData _rawData;

		public AchievementData RawData
		{
			get
			{
				return this._rawData;
			}
			set
			{
				this._rawData = value;
			}
		}

		public string Id { get; set; }

		public QuestType Type { get; set; }

		public bool IsTheDailyCompleteAll { get; set; }

		public bool IsCompleted { get; set; }

		public bool IsClaimed { get; set; }

		public bool IsOptional { get; set; }

		public uint CurrentCount { get; set; }

		public uint GoalCount { get; set; }

		public string TitleStrId { get; set; }

		public string DescriptionStrId { get; set; }

		public AchievementType AchievementType { get; set; }

		public List<RewardVO> Rewards { get; set; } = new List<RewardVO>();

		/// <summary>
		/// Sort rank for listing, lower first: 1 completed but unclaimed, 2 in progress with some
		/// count, 3 not started, 4 claimed. The setter ignores assigned values.
		/// </summary>
		public int Priority
		{
			get
			{
				bool isCompleted = this.IsCompleted;
				int result;
				if (isCompleted)
				{
					bool flag = !this.IsClaimed;
					if (flag)
					{
						result = 1;
						return result;
					}
					// Completed quests always return here, so only incomplete ones reach the count
					// check below.
					bool isClaimed = this.IsClaimed;
					if (isClaimed)
					{
						result = 4;
						return result;
					}
				}
				bool flag2 = this.CurrentCount > 0u;
				if (flag2)
				{
					result = 2;
				}
				else
				{
					result = 3;
				}
				return result;
			}
			set
			{
			}
		}

		public QuestVO()
		{
		}

		public QuestVO(AchievementData rawData, InventoryBridge inventoryBridge)
		{
			this._rawData = rawData;
			this.Id = rawData.Id;
			this.CurrentCount = rawData.progression;
			this.GoalCount = rawData.RequiredAmount;
			this.TitleStrId = rawData.StringIdTitle;
			this.DescriptionStrId = rawData.StringIdDesc;
			this.IsCompleted = rawData.Completed;
			this.IsClaimed = (rawData.state == AchievementState.State.Claimed);
			// A null IsOptional counts as not optional.
			bool? isOptional = rawData.IsOptional;
			bool flag = isOptional != null;
			if (flag)
			{
				isOptional = rawData.IsOptional;
				bool? num = isOptional;
				bool num2 = true;
				this.IsOptional = (num.GetValueOrDefault() == num2 & num != null);
			}
			else
			{
				this.IsOptional = false;
			}
			// Type is the first of the 21 QuestType values whose name equals MenuRedirection
			// exactly; with no match it keeps its default value.
			for (int i = 0; i < 21; i++)
			{
				QuestType questType = (QuestType)i;
				bool flag2 = questType.ToString() == rawData.MenuRedirection;
				if (flag2)
				{
					this.Type = questType;
					break;
				}
			}
			// With null raw rewards the list stays empty, and CheckIfFullscreenClaim then returns
			// false.
			bool flag3 = rawData.Rewards != null;
			if (flag3)
			{
				rawData.Rewards.ForEach(delegate(LevelRewardData x)
				{
					this.Rewards.Add(new RewardVO(x, inventoryBridge, false));
				});
			}
		}

		/// <summary>
		/// True as soon as any one reward needs the full-screen claim view.
		/// </summary>
		public bool CheckIfFullscreenClaim()
		{
			foreach (RewardVO rewardVO in this.Rewards)
			{
				bool isFullScreenClaim = rewardVO.IsFullScreenClaim;
				if (isFullScreenClaim)
				{
					return true;
				}
			}
			return false;
		}
	}
}
