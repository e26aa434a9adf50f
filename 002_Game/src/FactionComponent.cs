using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A side of a fight: the characters that belong to it, and whether it is the player's or
	/// allied to it. The last of its characters to die raises AllCharactersDead.
	/// </summary>
	[Component("Game Specific/Faction")]
	public class FactionComponent : Component
	{
		readonly List<CharacterComponent> characters = new List<CharacterComponent>();

		public bool IsPlayerFaction { get; set; }

		public bool Neutral { get; set; }

		public List<FactionComponent> Allies { get; set; } = new List<FactionComponent>();

		public IEnumerable<CharacterComponent> CharactersInTheFaction => characters;

		public IEnumerable<CharacterComponent> AliveCharactersInTheFaction => characters.Where(c => !c.IsDead);

		/// <summary>
		/// The characters in play that the faction sees.
		/// </summary>
		public IEnumerable<CharacterComponent> CharactersVisibleByTheFaction => World.EnumerateActiveComponents<CharacterComponent>().Where(c => CanSee(c, false));

		public event EventHandler<CharacterComponent> OnCharacterAdded;

		public event EventHandler<CharacterComponent> OnCharacterRemoved;

		public event EventHandler AllCharactersDead;

		internal void AddCharacter(CharacterComponent character)
		{
			if (characters.Contains(character))
				return;
			characters.Add(character);
			if (character.Health != null)
				character.Health.DeathEvent += OnCharacterDeath;
			OnCharacterAdded?.Invoke(this, character);
		}

		internal void RemoveCharacter(CharacterComponent character)
		{
			if (!characters.Remove(character))
				return;
			if (character.Health != null)
				character.Health.DeathEvent -= OnCharacterDeath;
			OnCharacterRemoved?.Invoke(this, character);
		}

		void OnCharacterDeath(object sender, DamageReceivedEventArgs e)
		{
			if (characters.All(c => c.IsDead))
				AllCharactersDead?.Invoke(this, EventArgs.Empty);
		}

		public bool IsAllyWithPlayer() => IsPlayerFaction || Allies.Any(f => f.IsPlayerFaction);

		public bool IsSameFactionAsPlayer() => IsPlayerFaction;

		/// <summary>
		/// Whether this faction fights the player: neither the player's own or allied faction nor a
		/// neutral one (the MOBA HUD marks the damage such a faction takes).
		/// </summary>
		public bool IsEnemyTowardsPlayer() => !IsAllyWithPlayer() && !Neutral;

		// How two factions stand: allies (the same, or one lists the other), neutral (one of them is
		// a neutral faction, such as the jungle's creeps) or enemies.
		public bool IsAlly(FactionComponent other) => other != null && (other == this || Allies.Contains(other) || other.Allies.Contains(this));

		public bool IsNeutral(FactionComponent other) => other != null && !IsAlly(other) && (Neutral || other.Neutral);

		public bool IsEnemy(FactionComponent other) => other != null && !IsAlly(other) && !IsNeutral(other);

		/// <summary>
		/// A faction sees its own characters and those of its allies, and the others while they
		/// are not invisible.
		/// </summary>
		public bool CanSee(CharacterComponent character, bool ignoreInvisibility)
		{
			FactionComponent other = character.Faction;
			return other == this || Allies.Contains(other) || ignoreInvisibility || !character.IsInvisible;
		}
	}
}
