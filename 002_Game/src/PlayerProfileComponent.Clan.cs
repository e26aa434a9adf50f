using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// What the player did in its clan, as the profile keeps it: the day of its last check-in and
	// gift, who it gave to today, when it may join a clan again, and the contribution it earned
	// that the clan has not had yet.
	public partial class PlayerProfileComponent
	{
		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastClanCheckIn { get; set; }

		// The check-in leaderboard whose reward the player last claimed.
		[SyncReliable, TemplateIgnore(false)]
		public string LastClaimedClanCheckIn { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastSentGift { get; set; }

		// The members the player gave a gift to on the day of LastSentGift.
		[SyncReliable, TemplateIgnore(false)]
		public List<string> ClanRewardsSent { get; set; } = new List<string>();

		[SyncReliable, TemplateIgnore(false)]
		public DateTime NextAvailableClanJoin { get; set; }

		[TemplateIgnore(false)]
		public DateTime LastClanEventNotificationSent { get; set; }

		// The contribution earned in this clan (posted as the member's score) and the part of it
		// not yet added to the clan's currency, posted at most once an hour.
		[TemplateIgnore(false)]
		public int ClanContributionAmount { get; set; }

		[TemplateIgnore(false)]
		public int ClanContributiontoAdd { get; set; }

		[TemplateIgnore(false)]
		public DateTime LastClanContributionUpdate { get; set; }

		public void AddClanContribution(int points)
		{
			if (points <= 0)
				return;
			ClanContributionAmount += points;
			ClanContributiontoAdd += points;
		}
	}
}
