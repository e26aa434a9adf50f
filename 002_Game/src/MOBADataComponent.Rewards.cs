using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The rewards of a MOBA match by its outcome ("Win", "Lose", "Giveup").
	/// </summary>
	public partial class MOBADataComponent
	{
		/// <summary>
		/// What a player gets for a match: the PvP currency and the two currencies of the mode.
		/// </summary>
		public class MobaRewardData
		{
			public int PvPCurrency { get; set; }

			public int CurrencyAmount { get; set; }

			public int CurrencyAmount2 { get; set; }

			// The experience given to the champion the player chose for the match.
			public int ChosenXPAmount { get; set; }
		}

		public Dictionary<string, MobaRewardData> MobaRewards { get; set; } = new Dictionary<string, MobaRewardData>();
	}
}
