using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The profile's saved marks of where the player stands: its public alias, whether it is under
	// legal restrictions (shown by alias, kept from social features) and whether that changed, the
	// tutorial finished and its side steps done, the arena's winning streak, the review prompt's
	// countdown, the subscription's offer shown, the game's version at the profile's creation.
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

		// Whether the MOBA lobby already offered the subscription once.
		[SyncReliable, TemplateIgnore(false)]
		public bool IsSubscriptionPopUpShowed { get; set; }

		public void SetSubscriptionPopUpShowed(bool showed)
		{
			IsSubscriptionPopUpShowed = showed;
		}

		/// <summary>
		/// The game's version when the profile was created (major * 100 + minor).
		/// </summary>
		[SyncReliable, TemplateIgnore(false)]
		public int CreationVersion { get; set; }

		/// <summary>
		/// Set when the player's legal profile changed since the hub last told the player.
		/// </summary>
		public bool HasLegalProfileChanged { get; set; }

		public LegalProfile MyLegalProfile => IsUnderLegalRestrictions ? LegalProfile.Restricted : LegalProfile.None;

		/// <summary>
		/// Marks a tutorial's side step done, so that it does not start again.
		/// </summary>
		public void SetSideStepDone(string id)
		{
			if (SideStepStatus == null)
				SideStepStatus = new Dictionary<string, int>();
			SideStepStatus[id] = 1;
		}
	}
}
