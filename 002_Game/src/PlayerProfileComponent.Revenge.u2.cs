using System.Collections.Generic;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		// Where an attack on the player's arena defense stands for the revenge list.
		public enum RevengeStatus
		{
			NotAvailable,
			NotAttacked,
			Attacked,
			Defended,
			DefendedOther,
			Revenged,
			RevengedOther,
		}

		public List<ArenaRevengeOpponent> GetRevengeOpponentList()
		{
			return ArenaRevengeOpponentList;
		}

		public partial class ArenaRevengeOpponent
		{
			/// <summary>
			/// Revenged once the player beat the attacker back; Defended when the defense held
			/// (the attack gave the player points); NotAvailable once the attempts ran out; else
			/// the revenge is still to be fought (NotAttacked).
			/// </summary>
			public RevengeStatus GetStatus()
			{
				if (IsDefeated)
					return RevengeStatus.Revenged;
				if (RevengePoints > 0)
					return RevengeStatus.Defended;
				if (IsAttemptMaxed)
					return RevengeStatus.NotAvailable;
				return RevengeStatus.NotAttacked;
			}
		}
	}
}
