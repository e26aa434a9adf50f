using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The character as the grid and the fog of war see it: where it stands, the bush it hides
	/// in, and whether this machine sees it; the beginner mode's stats and the player's activity
	/// in a MOBA match.
	/// </summary>
	public partial class CharacterComponent : IFactionVisible
	{
		public Vector3 Position => GameObject.WorldPosition;

		/// <summary>
		/// The bush the character stands in (none outside the bushes); the grid keeps it.
		/// </summary>
		internal BushComponent Bush { get; set; }

		BushComponent IFactionVisible.Bush
		{
			get { return Bush; }
			set { Bush = value; }
		}

		GridComponent.Cell IFactionVisible.Cell
		{
			get { return Cell; }
			set { Cell = value; }
		}

		/// <summary>
		/// A character whose state comes from the server is seen as long as the server sends it;
		/// any other is seen.
		/// </summary>
		public bool IsLocallyVisible()
		{
			return CharacterSynchronization?.IsLocallyVisible() ?? true;
		}
			/// <summary>
		/// Scales the main stats (health, attack, defense) by one factor in the fight.
		/// </summary>
		class BeginnerModeStatModifier : IStatModifier
		{
			public event EventHandler StatModifierChanged;

			public float Factor;

			public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
			{
				Dictionary<Stats.Type, StatValue> values = new Dictionary<Stats.Type, StatValue>();
				if (statLevel == CalculatedStatLevel.Combat)
				{
					foreach (Stats.Type type in new[] { Stats.Type.Health, Stats.Type.Attack, Stats.Type.Defense })
						values[type] = new StatValue { Type = type, Percent = Factor - 1f };
				}
				return values;
			}
		}

		BeginnerModeStatModifier beginnerModeStatModifier;

		/// <summary>
		/// In a MOBA match of the beginner mode, the character's stats take the mode's factor of
		/// its side: the player's side, the enemies' or the neutrals'. Applied once.
		/// </summary>
		public void ApplyMobaBeginnerModeStatModifier()
		{
			MultiplayerComponent multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
			if (multiplayer == null || !multiplayer.IsInBeginnerMode || beginnerModeStatModifier != null)
				return;
			float factor;
			if (Faction == null || Faction.Neutral)
				factor = multiplayer.BeginnerModeNeutralStatModifier;
			else if (Faction.IsAllyWithPlayer())
				factor = multiplayer.BeginnerModeAllyStatModifier;
			else
				factor = multiplayer.BeginnerModeEnemyStatModifier;
			beginnerModeStatModifier = new BeginnerModeStatModifier { Factor = factor };
			Stats.AddStatModifier(CalculatedStatLevel.Combat, beginnerModeStatModifier);
		}

		/// <summary>
		/// The human player who controls the character did something: the player counts as
		/// active again.
		/// </summary>
		public void ResetPlayerAFKActivity(RemoteSource source)
		{
			MultiplayerComponent multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
			PlayerComponent player = multiplayer?.Players.FirstOrDefault(p => p.CharacterObject == GameObject);
			player?.InitPlayerActivityFlag();
		}
	}
}
