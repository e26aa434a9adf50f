using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The health bars over the characters (the UI draws them): their kinds, when allies' and
	/// enemies' bars show, and the character the player focuses.
	/// </summary>
	[Component("Game Specific/HUD Health Bars")]
	public partial class HudHealthBarsComponent : Component
	{
		public enum HealthBarType
		{
			CHARACTER,
			ALLY,
			ENEMY,
			Enemy = ENEMY,
			ESCORT,
			Neutral,
			WorldBoss,
			GuildwarGuardian,
		}

		public enum HPBarVisibility
		{
			Always,
			OnlyIfDamaged,
			Never,
		}

		public CharacterComponent FocusedCharacter { get; private set; }

		public event EventHandler<CharacterComponent> FocusChanged;

		/// <summary>
		/// Brings the character's bar forward (the boss bar's tap).
		/// </summary>
		public void FocusTarget(CharacterComponent character)
		{
			FocusedCharacter = character;
			FocusChanged?.Invoke(this, character);
		}

		// The texts waiting to pop over each character's bar, until its bar's next update.
		readonly Dictionary<GameObject, List<CombatText>> combatTexts = new Dictionary<GameObject, List<CombatText>>();

		/// <summary>
		/// A text to pop over the target's bar (what the source did to it).
		/// </summary>
		public void AddCombatText(GameObject source, GameObject target, CombatText combatText)
		{
			if (target == null || combatText == null)
				return;
			if (!combatTexts.TryGetValue(target, out List<CombatText> texts))
				combatTexts[target] = texts = new List<CombatText>();
			texts.Add(combatText);
		}
	}
}
