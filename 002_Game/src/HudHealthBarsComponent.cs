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
	public class HudHealthBarsComponent : Component
	{
		// The texts waiting to pop over each character's bar, until its bar's next update.
		readonly Dictionary<GameObject, List<CombatText>> combatTexts = new Dictionary<GameObject, List<CombatText>>();

		public CharacterComponent FocusedCharacter { get; private set; }

		public event EventHandler<CharacterComponent> FocusChanged;

		public event EventHandler<HealthBarRegisterEventArgs> HealthBarRegisterEvent;

		public event EventHandler<HealthBarInfoChangedEventArgs> HealthBarInfoChangedEvent;

		/// <summary>
		/// Brings the character's bar forward (the boss bar's tap).
		/// </summary>
		public void FocusTarget(CharacterComponent character)
		{
			FocusedCharacter = character;
			FocusChanged?.Invoke(this, character);
		}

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

		public void RegisterHealthBar(HealthBarRegisterEventArgs args) => HealthBarRegisterEvent?.Invoke(this, args);

		/// <summary>
		/// A bar's new state: the texts waiting for its owner pop with it.
		/// </summary>
		public void UpdateHealthBar(HealthBarInfoChangedEventArgs args)
		{
			if (combatTexts.TryGetValue(args.Owner, out List<CombatText> texts))
			{
				args.UpdateInfo.CombatTexts.AddRange(texts);
				combatTexts.Remove(args.Owner);
			}
			HealthBarInfoChangedEvent?.Invoke(this, args);
		}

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
	}

	/// <summary>
	/// What a health bar shows at one moment: its kind, the character's health, shield and
	/// endured damage, where the bar and the character stand on screen, the buffs, the texts to
	/// pop and the meters.
	/// </summary>
	public class HealthBarUpdateInfo
	{
		public HudHealthBarsComponent.HealthBarType HealthBarType { get; set; }

		public CharacterRole CharacterRole { get; set; }

		public IDamageable Damageable { get; set; }

		public float HealthAmount { get; set; }

		public float MaxHealth { get; set; }

		public float ShieldAmount { get; set; }

		public float ShieldMax { get; set; }

		public float DamageEnduredAmount { get; set; }

		// On the screen, as ratios of its size.
		public Vector2 HealthBarScreenPos { get; set; }

		public Vector2 CharacterScreenPos { get; set; }

		public BuffComponent BuffsToUpdate { get; set; }

		public List<CombatText> CombatTexts { get; set; } = new List<CombatText>();

		public List<MeterComponent> MetersToUpdate { get; set; } = new List<MeterComponent>();

		// Which of the boss bars shows this character.
		public int BossHealthBarIndex { get; set; }

		// The part of the channeled skill still to come (0: none).
		public float ChannelingTime { get; set; }

		public bool IsFocused { get; set; }

		public string DebugText { get; set; }
	}

	public class HealthBarInfoChangedEventArgs : EventArgs
	{
		public GameObject Owner { get; set; }

		public string PlayerName { get; set; }

		public bool HealthBarVisible { get; set; }

		public bool BuffIconsVisible { get; set; }

		public HealthBarUpdateInfo UpdateInfo { get; set; }
	}

	/// <summary>
	/// A bar comes (IsNew) or goes: the notches give the health each small and large notch stands for.
	/// </summary>
	public class HealthBarRegisterEventArgs : HealthBarInfoChangedEventArgs
	{
		public bool IsNew { get; set; }

		public int SmallNotches { get; set; }

		public int LargeNotches { get; set; }
	}
}
