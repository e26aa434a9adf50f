/*
 * Display model for a skill, built from an optional instance and optional data. Without an
 * instance, Level stays 1; without data, the identifier and text fields stay null. The description
 * key can be made element-specific, and a bonus key is derived from it. A static helper maps the
 * four HUD cooldown slots to indices 1 to 4.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class SkillVO : VariableObject
	{
		public SkillVO(SkillInstance instance, SkillData data, int championUID = -1, bool isBossCoop = false, Element element = Element.Fire)
		{
			ChampionUniqueID = championUID;
			IsBossCoop = isBossCoop;
			Element = element;
			if (instance != null)
			{
				Level = instance.Level;
			}
			if (data != null)
			{
				SkillID = data.SkillID;
				SkillUpTable = data.SkillUpTable;
				LocId = data.LocId;
				IconPath = data.IconPath;
				IsTinted = data.IsTinted;
				IsLeader = data.IsLeaderSkill;
				LeaderElement = data.LeaderSkillElement;
				DescriptionLocId = data.DescriptionLocId;

				// Example: DescriptionLocId "skill_desc" with Element Fire becomes
				// "skill_desc_fire", because the enum name is lowercased.
				if (data.DescriptionByElement)
					DescriptionLocId = string.Format("{0}_{1}", DescriptionLocId, Element.ToString().ToLower());
			}
		}

		/// <summary>
		/// The initializer runs before the constructor body, so an instance's Level overrides this
		/// default of 1.
		/// </summary>
		public int Level { get; set; } = 1;
		public string SkillID { get; set; }

		public int ChampionUniqueID { get; set; }

		public bool IsBossCoop { get; set; }

		public string SkillUpTable { get; set; }

		public string LocId { get; set; }

		public string IconPath { get; set; }

		public bool IsTinted { get; set; }

		public bool IsLeader { get; set; }

		public string LeaderElement { get; set; }

		public string DescriptionLocId { get; set; }

		public string DescriptionBonusLocId
		{
			get
			{
				// Appends "2" to the description key, so "skill_desc_fire" gives
				// "skill_desc_fire2"; with no description key it returns an empty string.
				if (!string.IsNullOrEmpty(DescriptionLocId))
					return DescriptionLocId + "2";

				return string.Empty;
			}
		}

		public int BattleRating { get; set; }

		public Element Element { get; set; }

		public List<SkillUpData> SkillUpData { get; set; }

		public Dictionary<string, object> DescVariables { get; set; }

		/// <summary>
		/// Right slots map to 1 and 2 and left slots to 3 and 4; any other value returns 0.
		/// </summary>
		public static int GetSkillHudPositionIndex(SkillComponent.SkillHudPositionId skillHudPosition)
		{
			switch (skillHudPosition)
			{
				case SkillComponent.SkillHudPositionId.right_cd1:
					return 1;
				case SkillComponent.SkillHudPositionId.right_cd2:
					return 2;
				case SkillComponent.SkillHudPositionId.left_cd1:
					return 3;
				case SkillComponent.SkillHudPositionId.left_cd2:
					return 4;
				default:
					return 0;
			}
		}
	}
}
