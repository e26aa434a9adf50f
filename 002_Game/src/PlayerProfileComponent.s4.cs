using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
	// The social side of the profile: the refresh of the friends, the recruits, and the friends the
	// player gave a gift to on the day of its last friend gift.
	public partial class PlayerProfileComponent
	{
		// Asks for the queued tracking (recruitment, spendings) to be sent.
		public bool IsTrackingReady { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastSentFriendGift { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public List<string> FriendGiftsSent { get; set; } = new List<string>();

		// The recruits that counted for the player as recruiter, by fed id.
		[SyncReliable, TemplateIgnore(false)]
		public List<string> Recruits { get; set; } = new List<string>();

		// One more player recruited by this one: the recruitment achievements hear of it.
		public void RecruitPlayer()
		{
			RecruitedAmount++;
			OnRecruitPlayer?.Invoke(this);
		}

		// The social component refreshed the friends and had no callback to answer.
		public void OnSocialRefreshed()
		{
			SocialRefreshed?.Invoke(this, EventArgs.Empty);
		}

		// One gift a friend each server day.
		public bool CanSendGiftToFriend(Credential friend)
		{
			return LastSentFriendGift != GetServerTime().Date || !FriendGiftsSent.Contains((string)friend);
		}

		public async Task SetFriendGiftSent(Credential friend, CancellationToken ct)
		{
			var today = GetServerTime().Date;
			if (LastSentFriendGift != today)
			{
				FriendGiftsSent.Clear();
				LastSentFriendGift = today;
			}
			FriendGiftsSent.Add((string)friend);
			await PostTransaction(ct, true);
		}
	}
}
