using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// How two factions stand: allies (the same, or one lists the other), neutral (one of them is
	/// a neutral faction, such as the jungle's creeps) or enemies.
	/// </summary>
	public partial class FactionComponent
	{
		public bool Neutral { get; set; }

		public bool IsAlly(FactionComponent other) => other != null && (other == this || Allies.Contains(other) || other.Allies.Contains(this));

		public bool IsNeutral(FactionComponent other) => other != null && !IsAlly(other) && (Neutral || other.Neutral);

		/// <summary>
		/// The characters in play that the faction sees.
		/// </summary>
		public IEnumerable<CharacterComponent> CharactersVisibleByTheFaction => World.EnumerateActiveComponents<CharacterComponent>().Where(c => CanSee(c, false));

		public bool IsEnemy(FactionComponent other) => other != null && !IsAlly(other) && !IsNeutral(other);
	}
}
