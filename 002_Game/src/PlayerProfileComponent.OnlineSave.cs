/*
 * Saves the player profile online. The game section is refreshed from the game object and saved
 * first, then each dependent profile section is fetched, filled by its Prepare method, and stored
 * with the others in one SaveSections call. ProfileSaved fires and a CRM refresh runs or is
 * deferred unless a save step throws, and cancellation is rechecked between steps. Other members
 * post a daily played score and arm a timer for the next UTC midnight, reset arena and MOBA scores
 * once per profile, and trigger iOS auto-login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		private async Task DoSaveProfile(CancellationToken ct)
		{
			// The leaderboard update is not awaited. The transaction counter and auto-save timer
			// are reset before any save happens, so they stay reset even if the save fails.
			MoreAsync.FireAndForgetTask(UpdateSpendingLeaderboards());
			TransactionCountSinceLastSave = 0;
			ResetAutoSaveTimer();

			if (GameProfileSection != null)
			{
				HighestApplicationVersion = Math.Max(HighestApplicationVersion, GetApplicationVersion());
				// The game object's state is copied into the section first, so IsModified reflects
				// the current game state.
				GameProfileSection.FromGameObject(GameObject);
				try
				{
					if (GameProfileSection.IsModified)
					{
						// If the section reloads during Save, this handler copies the game object
						// back into it, so the in-memory state is kept.
						Action<GameProfileSection> section_loaded_event = (ps) =>
						{
							GameProfileSection.FromGameObject(GameObject);
						};
						GameProfileSection.SectionLoaded += section_loaded_event;
						try
						{
							await GameProfileSection.Save(ct);
							ct.ThrowIfCancellationRequested();
						}
						finally
						{
							// The handler is removed in finally so handlers do not pile up across
							// saves.
							GameProfileSection.SectionLoaded -= section_loaded_event;
						}

						// Each Prepare call is wrapped on its own. A failure in one leaves the
						// other sections prepared, and the section is still included in the batch
						// save.
						var profile = await Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
						try
						{
							PrepareStandard(profile);
						}
						catch (Exception)
						{
						}

						var snapshot = await Session.GetService<StorageService>().GetProfile().GetProfileSection<SnapshotSection>("snapshot", ct);
						try
						{
							PrepareSnapshot(snapshot);
						}
						catch (Exception)
						{
						}

						var matchersProfileSection = MatchersProfileSection;
						// The starter pack matcher is replaced only when the matchers JSON has a
						// StarterPacks entry that is an array.
						if (matchersProfileSection.JsonProfile.HasValues && matchersProfileSection.JsonProfile["StarterPacks"] != null && matchersProfileSection.JsonProfile["StarterPacks"] is JArray)
						{
							await GameProfileSection.ReplaceStarterPackMatcher(matchersProfileSection, ct);
						}

						try
						{
							await PrepareMatchers(matchersProfileSection, ct);
						}
						catch (Exception)
						{
						}

						var arenaDefenseSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<ArenaDefenseSection>("ArenaDefense", ct);
						try
						{
							PrepareArenaDefenseSection(arenaDefenseSection);
						}
						catch (Exception)
						{
						}

						var guildwarDefenseSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<GuildwarDefenseSection>("GuildwarDefense", ct);
						try
						{
							PrepareGuildwarDefenseSection(guildwarDefenseSection);
						}
						catch (Exception)
						{
						}

						var championLendingSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<ChampionLendingSection>("championLending", ct);
						try
						{
							PrepareChampionLending(championLendingSection);
						}
						catch (Exception)
						{
						}

						var arenaDefenseLoadoutSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<ArenaDefenseLoadoutSection>("ArenaDefenseLoadout", ct);
						try
						{
							PrepareArenaDefenseLoadout(arenaDefenseLoadoutSection);
						}
						catch (Exception)
						{
						}

						var guildWarDefenseLoadoutSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<GuildwarDefenseLoadoutSection>("GuildwarDefenseLoadout", ct);
						try
						{
							PrepareGuildwarDefenseLoadout(guildWarDefenseLoadoutSection);
						}
						catch (Exception)
						{
						}

						var chatSection = await Session.GetService<StorageService>().GetProfile().GetProfileSection<ChatSection>("chatProfile", ct);
						try
						{
							PrepareChatSection(chatSection);
						}
						catch (Exception)
						{
						}

						try
						{
							// All nine sections are stored in one call after every section has
							// been prepared.
							await ProfileSection.SaveSections(new List<ProfileSection>()
							{
								profile,
								snapshot,
								matchersProfileSection,
								arenaDefenseSection,
								guildwarDefenseSection,
								championLendingSection,
								arenaDefenseLoadoutSection,
								guildWarDefenseLoadoutSection,
								chatSection
							}, ct);
						}
						catch (Exception eee)
						{
							// The sections were not stored, so the save is not reported as done.
							ct.ThrowIfCancellationRequested();
							return;
						}
						ct.ThrowIfCancellationRequested();
					}
				}
				catch (Exception)
				{
					// The sections were not stored, so the save is not reported as done.
					ct.ThrowIfCancellationRequested();
					return;
				}
				// Cancellation is rechecked so that ProfileSaved and the CRM refresh never run for
				// a cancelled save.
				ct.ThrowIfCancellationRequested();

				ProfileSaved?.Invoke(this, EventArgs.Empty);

				// The CRM refresh is due only once server time reaches CrmConfigRefreshTimer and
				// the user has a CRMComponent. It runs now in the main menu; otherwise
				// NeedToRefreshCRM defers it.
				if (GetServerTime() >= CrmConfigRefreshTimer
				    && World.CRM?.GetUserComponent<CRMComponent>(FedId) != null)
				{
					if (World.GetGlobalComponent<GameSynchronizationComponent>()?.IsInMainMenu() == true)
					{
						await RefreshCrm(ct);
					}
					else
					{
						NeedToRefreshCRM = true;
					}
				}
			}
		}

		public async Task ResetUrcDate()
		{
			var dt = DateTime.UtcNow;
			// Month and day are not zero-padded, so the fifth of March gives played_on_<year>_3_5.
			var lb_name = $"played_on_{dt.Year}_{dt.Month}_{dt.Day}";
			try
			{
				// Posts a score of 1 that always replaces the old one, with a lifetime of 10 days
				// (864000 seconds). Failures are caught so the timer below is still armed.
				await Session.GetService<LeaderboardService>()
						?.GetLeaderboard(lb_name, Leaderboard.LeaderboardSort.Ascending)
						?.PostScore(1, SocialPlayerName, null,
							Leaderboard.ReplaceWhen.Always, CancellationToken, null, (int) TimeSpan.FromDays(10).TotalSeconds);
			}
			catch (Exception e)
			{
			}

			// Time left until the next UTC midnight. At 22:30 UTC this is 1 hour 30 minutes.
			var diff = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, DateTimeKind.Utc)
				.AddDays(1) - dt;
			// The previous timer is disposed so only one day-change callback is pending. A zero
			// period makes the new timer fire once.
			DailyCalendarTimer?.Dispose();
			DailyCalendarTimer = new Timer(CheckNewServerDay, null, diff,
				TimeSpan.Zero);
		}

		/// <summary>
		/// Resets the Arena score to 1000 and re-initializes the MOBA score
		/// </summary>
		private async Task ResetChinaScore()
		{
			// ChinaReset is 0 until decided. 1 marks a reset that was done, and 2 marks a profile
			// that does not qualify. An empty datacenter leaves it at 0, so the check runs again
			// on a later call.
			if (ChinaReset == 0)
			{
				var datacenter = World?.OnlinePlatform?.Datacenter;
				if (!string.IsNullOrEmpty(datacenter))
				{
					// A reset applies only to the listed datacenters and to profiles created
					// before the cutoff date.
					if (Array.Exists(new[] {"bdc", "chn", "bdb"}, x => x == datacenter) && CreatedDate < new DateTime(2018, 12, 11))
					{
						if (IsArenaScoreSet)
						{
							await UpdateArenaScore(CancellationToken, 1000, true);
						}

						if (IsMobaScoreSet)
						{
							await CheckMobaScore(CancellationToken, true);
						}

						ChinaReset = 1;
					}
					else
					{
						ChinaReset = 2;
					}
				}
			}
		}

		private async Task TryTriggerAutoLogin()
		{
			// Runs only on iOS for users who are not under legal restrictions. Auto-login failures
			// are ignored.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS && !IsUnderLegalRestrictions)
			{
				var social = await World.Social.GetUserComponentAsync<SocialComponent>(FedId, World.CancellationToken);
				if (social != null)
				{
					try
					{
						await social.TriggerAutoLogin(Sns.SNS_GC, World.CancellationToken);
					}
					catch (Exception)
					{
						//ignored
					}
				}
			}
		}
	}
}
