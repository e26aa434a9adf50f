using System;

namespace Game
{
	/// <summary>
	/// What a MOBA match gave the player, told to the HUD and the result screens once the match's
	/// result is applied to the profile.
	/// </summary>
	public partial class PlayerProfileComponent
	{
		public class MobaRewardEventArgs : EventArgs
		{
			public MOBADataComponent.MobaRewardData RewardData { get; set; }

			// The change of the player's rating: up on a win, down on a loss.
			public int EloModification { get; set; }

			public bool WasInactive { get; set; }

			// A custom lobby's match gives nothing: the HUD shows the score screen only.
			public bool NoRewards { get; set; }
		}

		public event EventHandler<MobaRewardEventArgs> MobaRewardEarnedEvent;
	}
}
