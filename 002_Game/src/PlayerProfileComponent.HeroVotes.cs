using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The votes on heroes: one a hero each day, stored in the player's online profile and counted,
	// read again from the server, and posted from the screens.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The day each hero (by unawakened id) was last voted on.
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public Dictionary<string, HeroVoteCollectionInfo> HeroVoteCollection { get; set; } = new Dictionary<string, HeroVoteCollectionInfo>();

		// Where the votes are stored in the player's online profile: one object per hero, one flag
		// per vote.
		static string HeroVotesSelector => GameApplication.Instance.GameProfileSelector + ".heroVotes";

		/// <summary>
		/// A new day (server time) lets every hero be voted on again.
		/// </summary>
		Task CheckResetHeroVote(CancellationToken ct, Session session)
		{
			ct.ThrowIfCancellationRequested();
			DateTime today = GetServerTime().Date;
			foreach (var heroId in HeroVoteCollection.Where(x => x.Value.LastVoteDate.Date < today).Select(x => x.Key).ToList())
			{
				HeroVoteCollection.Remove(heroId);
			}
			return Task.CompletedTask;
		}

		/// <summary>
		/// A hero may be voted on once a day.
		/// </summary>
		public bool CanVoteToday(string heroId)
		{
			string catHeroId = gameDatabase.GetUnawakenedHeroId(heroId);
			return !(HeroVoteCollection.TryGetValue(catHeroId, out HeroVoteCollectionInfo info) && info.LastVoteDate.Date == GetServerTime().Date);
		}

		/// <summary>
		/// The stored path below parent (the votes' root when empty), one name a level.
		/// </summary>
		string GetField(string parent, List<string> names)
		{
			return string.Join(".", new[] { string.IsNullOrEmpty(parent) ? HeroVotesSelector : parent }.Concat(names));
		}

		HeroVote GetMyVote(string catHeroId)
		{
			return HeroCollection.TryGetValue(catHeroId, out HeroCollectionInfo info) ? info.HeroVote : HeroVote.None;
		}

		Task SetHeroField(CancellationToken ct, Session session, string field, bool value)
		{
			return session.GetService<StorageService>().SetProfileField(field, value ? "true" : "false", "storage", Credential.Me, null, StorageApi.Operation.Merge, ct);
		}

		Task InitHeroField(CancellationToken ct, Session session, string field)
		{
			return session.GetService<StorageService>().SetProfileField(field, "{}", "storage", Credential.Me, null, StorageApi.Operation.Merge, ct);
		}

		Task<string> RefreshHeroesField(CancellationToken ct, Session session)
		{
			return session.GetService<StorageService>().GetProfileField(HeroVotesSelector, "storage", Credential.Me, ct);
		}

		/// <summary>
		/// Reads the stored votes into HeroVotes: a vote set to true counts one, a number counts as
		/// many. False when there is nothing to read.
		/// </summary>
		bool RefreshHeroesVote(string field)
		{
			if (string.IsNullOrEmpty(field) || !(JToken.Parse(field) is JObject heroes))
			{
				return false;
			}

			var heroVotes = new Dictionary<string, HeroVotes>();
			foreach (var hero in heroes.Properties())
			{
				var votes = new HeroVotes();
				if (hero.Value is JObject voteFields)
				{
					foreach (var voteField in voteFields.Properties())
					{
						if (Enum.TryParse(voteField.Name, out HeroVote vote))
						{
							votes[vote] = voteField.Value.Type == JTokenType.Boolean ? ((bool)voteField.Value ? 1 : 0) : voteField.Value.Type == JTokenType.Integer ? (int)voteField.Value : 0;
						}
					}
				}
				votes.InitNbVote();
				heroVotes[hero.Name] = votes;
			}
			HeroVotes = heroVotes;
			return true;
		}

		/// <summary>
		/// Takes the player's vote off a hero (vote is what remains: None) and out of the counts.
		/// </summary>
		void Unvote(string catHeroId, HeroVote vote)
		{
			var info = GetHeroCollectionInfo(catHeroId);
			CountVote(catHeroId, info.HeroVote, -1);
			info.HeroVote = vote;
		}

		/// <summary>
		/// The player's vote on a hero, counted and dated today.
		/// </summary>
		void Vote(string catHeroId, HeroVote vote)
		{
			GetHeroCollectionInfo(catHeroId).HeroVote = vote;
			CountVote(catHeroId, vote, 1);
			HeroVoteCollection[catHeroId] = new HeroVoteCollectionInfo { LastVoteDate = GetServerTime() };
		}

		HeroCollectionInfo GetHeroCollectionInfo(string catHeroId)
		{
			if (!HeroCollection.TryGetValue(catHeroId, out HeroCollectionInfo info))
			{
				info = new HeroCollectionInfo();
				HeroCollection[catHeroId] = info;
			}
			return info;
		}

		void CountVote(string catHeroId, HeroVote vote, int amount)
		{
			if (vote == HeroVote.None || !HeroVotes.TryGetValue(catHeroId, out HeroVotes votes))
			{
				return;
			}
			votes[vote] = Math.Max(0, votes[vote] + amount);
			votes.NbVote = Math.Max(0, votes.NbVote + amount);
		}

		/// <summary>
		/// Reads the heroes' votes again from the server; the answer goes to callback.
		/// </summary>
		public void RefreshHeroesVote(Action<RefreshHeroesVoteResult> callback)
		{
			MoreAsync.FireAndForgetTask(RefreshHeroesVoteAndTell(callback));
		}

		private async Task RefreshHeroesVoteAndTell(Action<RefreshHeroesVoteResult> callback)
		{
			RefreshHeroesVoteResult result = await RefreshHeroesVoteRequest(World.CancellationToken);
			callback?.Invoke(result);
		}

		public void PostHeroVote(string heroId, HeroVote vote, Action<VoteResult> callback)
		{
			MoreAsync.FireAndForgetTask(AnswerWithTimeout(HeroVoteRequest(World.CancellationToken, heroId, vote), callback, () => new VoteResult()));
		}
	}
}
