/*
 * Keeps one vote tally per HeroVote name, reachable by int or by enum; InitNbVote sums the tallies
 * into NbVote, which GetVotePourcentage uses as its divisor.
 */
using System;

namespace Game
{
	public partial class HeroVotes
	{
		public int[] Votes { get; set; } = new int[Enum.GetNames(typeof(Game.HeroVote)).Length];
		public int this[int idx]
		{
			get { return Votes[idx]; }
			set { Votes[idx] = value; }
		}
		public int this[HeroVote vote]
		{
			get { return Votes[(int)vote]; }
			set { Votes[(int)vote] = value; }
		}
	}

	public partial class HeroVotes
	{
		public int NbVote { get; set; }

		/// <summary>
		/// Adds onto NbVote without resetting it, so it expects NbVote to start at 0; negative
		/// tallies are set to 0 in the array before being summed.
		/// </summary>
		public void InitNbVote()
		{
			foreach (HeroVote voteType in Enum.GetValues(typeof(HeroVote)))
			{
				int nbVotesPerType = this[voteType];
				if (nbVotesPerType < 0)
				{
					nbVotesPerType = 0;
					this[voteType] = 0;
				}
				NbVote += nbVotesPerType;
			}
		}

		public float GetVotePourcentage(HeroVote vote)
		{
			if (NbVote > 0)
			{
				// Example: tallies of 3 and 1 give NbVote 4, so the first returns 0.75, a fraction
				// rather than a percent.
				return (float)this[vote] / NbVote;
			}
			else
			{
				return 0.0f;
			}
		}
	}
}
