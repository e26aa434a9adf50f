/*
 * Holds one quest's display state for the UI, built from an AchievementData record. The
 * constructor copies counts, text ids and flags from the record, maps its MenuRedirection to a
 * QuestType, and wraps each reward in a RewardVO. Priority derives a rank from those flags, and
 * CheckIfFullscreenClaim scans the wrapped rewards.
 */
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
		/// Computed on every read and the setter ignores assigned values: completed but unclaimed
		/// gives 1, completed and claimed gives 4, otherwise 2 if progress has started and 3 if
		/// not, so 3 of 10 uncompleted gives 2.
		/// </summary>
		public int Priority
		{
			get
			{
				int result;
				if (this.IsCompleted)
				{
					if (!this.IsClaimed)
					{
						result = 1;
						return result;
					}
					if (this.IsClaimed)
					{
						result = 4;
						return result;
					}
				}
				if (this.CurrentCount > 0u)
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
			// Claimed comes from the record's state, independently of the Completed flag.
			this.IsClaimed = (rawData.state == AchievementState.State.Claimed);
			// A missing IsOptional value counts as not optional.
			bool? isOptional = rawData.IsOptional;
			if (isOptional != null)
			{
				this.IsOptional = (isOptional == true);
			}
			else
			{
				this.IsOptional = false;
			}
			// Type is the first of the QuestType values before Count whose name equals
			// MenuRedirection exactly; with no match it keeps its default value.
			for (int i = 0; i < (int)QuestType.Count; i++)
			{
				QuestType questType = (QuestType)i;
				if (questType.ToString() == rawData.MenuRedirection)
				{
					this.Type = questType;
					break;
				}
			}
			// With no reward list on the record, Rewards stays empty.
			if (rawData.Rewards != null)
			{
				rawData.Rewards.ForEach(delegate(LevelRewardData x)
				{
					this.Rewards.Add(new RewardVO(x, inventoryBridge, false));
				});
			}
		}

		/// <summary>
		/// Returns true as soon as any reward needs a fullscreen claim; an empty list gives false.
		/// </summary>
		public bool CheckIfFullscreenClaim()
		{
			foreach (RewardVO rewardVO in this.Rewards)
			{
				if (rewardVO.IsFullScreenClaim)
				{
					return true;
				}
			}
			return false;
		}
	}
}
