using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The profile's saved marks of where the player stands: its public alias, whether it is under
	// legal restrictions (shown by alias, kept from social features), the tutorial finished, the
	// arena's winning streak, the review prompt's countdown.
	public partial class PlayerProfileComponent
	{
		[SyncReliable, TemplateIgnore(false)]
		public string Alias { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public bool IsUnderLegalRestrictions { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public bool FinishedTutorial { get; set; }

		[TemplateIgnore(false)]
		public bool IsLanguageSetOnServer { get; set; }

		// The story's reset of update 6 owes the player its gift.
		[TemplateIgnore(false)]
		public bool NeedToSendMigrateToUpdate6Gift { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public int ArenaWinningStreak { get; set; }

		// The login before this one, which the daily calendar compares with today.
		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastLoginForCalendar { get; set; }

		// Counts down the chances to ask for a review; the prompt shows when it reaches 0.
		[SyncReliable, TemplateIgnore(false)]
		public int ShowReviewPopUpCountdown { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public bool IsMobaScoreSet { get; set; }

		// The last rank the player was told of in each event (by EventType).
		[SyncReliable, TemplateIgnore(false)]
		public Dictionary<string, int> EventLastKnownRank { get; set; } = new Dictionary<string, int>();

		// The arena event whose opponents the player last had; a new one refreshes them for free.
		[SyncReliable, TemplateIgnore(false)]
		public int ArenaCurEventId { get; set; } = -1;

		[SyncReliable, TemplateIgnore(false)]
		public bool IsInMobaGroup { get; set; }

		public bool IsArenaUnlock()
		{
			return ArenaUnlocked;
		}
	}
}
