using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class SkillComponent : Component
	{
		/// <summary>
		/// The HUD slot a skill sits in. Slots before Map_Follower_1 are the character's own
		/// buttons; the names after it are the other spellings the data tables use.
		/// </summary>
		public enum SkillHudPositionId
		{
			Undefined,
			Auto,
			Attack,
			AutoAttackSkill,
			FirstSkill,
			SecondSkill,
			ThirdSkill,
			Ultimate,
			LeaderSkill,
			PassiveSkill,
			Skill1,
			Skill2,
			Skill3,
			Skill4,
			Skill5,
			Class,
			Map_Follower_1,
			AUTO_ATTACK,
			LEADERSKILL,
			Ability01,
			Ability02,
			Ability03,
			POS_3,
			left_cd1,
			left_cd2,
			right_cd1,
			right_cd2,
		}
	}
}
