using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The HUD's skill buttons as the gamepad names them, and the characters a skill aimed at one
	/// ally (direct targeting) may pick.
	/// </summary>
	public partial class HudGamepadComponent : Component
	{
		public enum HudSkillButtonId
		{
			Attack,
			Skill1,
			Skill2,
			Skill3,
			Skill4,
			Skill5,
			MOD0,
			MOD1,
			MOD2,
			btn_attackMinion,
			btn_attackBuilding,
		}

		/// <summary>
		/// One of the player's characters as a direct-targeting skill shows it.
		/// </summary>
		public class DirectTargetingCharacter
		{
			public CharacterComponent Character { get; set; }

			public string HeroID => Character.HeroID;

			// A dead character can't be picked.
			public bool Targetable => !Character.IsDead;
		}

		/// <summary>
		/// The character the player picked for the next direct-targeting skill.
		/// </summary>
		public DirectTargetingCharacter SelectedDirectTargetingCharacter { get; private set; }

		/// <summary>
		/// The player's characters, in the world's order.
		/// </summary>
		public List<DirectTargetingCharacter> GetDirectTargetingCharacters()
		{
			return World.EnumerateActiveComponents<CharacterComponent>().Where(c => c.IsPlayer).Select(c => new DirectTargetingCharacter { Character = c }).ToList();
		}

		public void SetDirectTargetingCharacter(DirectTargetingCharacter character)
		{
			SelectedDirectTargetingCharacter = character;
		}
	}
}
