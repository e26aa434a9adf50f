/*
 * Keeps server-side guild war state on the player profile. It marks the current matchup as seen
 * and records opponents who left their clan, handling any victory that follows. It also banks war
 * tokens, pays matchup-end rewards and disqualifies a matchup after a member is removed. Request
 * methods forward through RemoteRequest when ShouldInvoke is set. Otherwise they work on
 * GuildwarInfo fetched from or updated through the server tasks, and they save the profile with
 * PostTransaction. CheckMatchupEndRewards only queues its work by name through RemoteTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

using Game.Tracking;


namespace Game
{
	public partial class PlayerProfileComponent
	{
		private async Task SetGuildwarMatchupSeenRequest()
		{
			var request = this.RemoteRequest("SetGuildwarMatchupSeenRequest");
			if(request.ShouldInvoke)
			{
				await request.InvokeAsync(new object[0]);
				return;
			}

			GuildwarInfo gw = await this.GetGuildwarInfoServer();
			// A missing info or matchup yields -1, which leaves nothing to mark. The profile is
			// saved only when the seen id actually changes.
			int matchupId = gw?.MatchupInfo?.MatchupId ?? -1;
			if(matchupId != -1)
			{
				if(this.GW_LastSeenId != matchupId)
				{
					this.GW_LastSeenId = matchupId;
					await this.PostTransaction(this.World.CancellationToken);
				}
			}
		}


		private async Task<GuildwarInfo> GW_TryRemoveOpponent(List<string> oppLeftClan)
		{
			// An empty list returns the current info without running a server task.
			if(oppLeftClan.Count == 0)
				return this.GetGuildwarInfo();

			bool victory_triggered = false;
			GuildwarInfo info = await this.RunGuildwarServerTask(async delegate(GuildwarInfo lambda_info)
			{
				if(!lambda_info.IsMatchupActive())
				{
					return false;
				}
				else
				{
					// Names that are already recorded are skipped, so repeating a call adds no
					// duplicates.
					oppLeftClan.ForEach(x =>
					{
						if(!lambda_info.MatchupInfo.OppLeftClan.Contains(x))
						{
							lambda_info.MatchupInfo.OppLeftClan.Add(x);
						}
					});
					// The delegate captures victory_triggered, and the code reads it after the
					// await. It stays false when the matchup is inactive.
					victory_triggered = lambda_info.CheckVictory();

					return true;
				}
			});

			if(info != null)
			{
				if(victory_triggered)
				{
					// send leaderboard update with additional victory status
					await this.PostLeaderboardGuildwarServer(info, GW_IsGhost);

					// force update of the defender defense log.
					GuildwarInfo opponentInfo = await this.RunGuildwarOpponentServerTask(info.MatchupInfo.MatchupClanId, async delegate(GuildwarInfo lambda_info)
					{
						// The opponent is marked defeated only when its active defense log belongs
						// to this same matchup. A null info or log compares unequal and leaves the
						// opponent untouched.
						if(lambda_info?.ActiveDefenseLog?.MatchupId == info.MatchupInfo.MatchupId)
						{
							lambda_info.SetDefenseDefeat();
							return true;
						}

						return false;
					});

					// update the opponent's leaderboard entry while its season is active
					if(opponentInfo != null && opponentInfo.IsSeasonActive())
					{
						var clanComponent = await this.World.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, this.World.CancellationToken);
						Ixtarex.Engine.GetClanResult opponentClanData = await clanComponent.GetClan(this.World.CancellationToken, info.MatchupInfo.MatchupClanId);
						await this.PostLeaderboardGuildwarServer(opponentInfo, opponentClanData.Clan, info.GetClanLeaderboardId(), false);
					}
				}
			}

			return info;
		}


		public async Task<bool> GW_IncWarTokenBankRequest(int amount)
		{
			var request = this.RemoteRequest("GW_IncWarTokenBankRequest");
			if(request.ShouldInvoke)
				return (bool) await request.InvokeAsync(new object[] { amount });
			
			try
			{
				// A zero or negative amount changes nothing and returns false; an exception also
				// returns false.
				if(amount > 0)
				{
					this.GW_IncWarTokenBank(amount);
					await this.PostTransaction(this.World.CancellationToken);
					return true;
				}
			}
			catch(Exception)
			{
			}

			return false;
		}


		private async Task<CheckMatchupEndResponse> GW_GetMatchupEndRewardsRequest()
		{
			var request = this.RemoteRequest("GW_GetMatchupEndRewardsRequest");
			if(request.ShouldInvoke)
				return (CheckMatchupEndResponse) await request.InvokeAsync(new object[0]);

			CheckMatchupEndResponse response = new CheckMatchupEndResponse();

			try
			{
				// The time is read once here and reused both for the over-check and as the new
				// check-in mark.
				DateTime time = this.GetServerTime();
				GuildwarInfo gw = await this.GetGuildwarInfoServer();
				await this.CheckMatchupDefenseRewards();

				int GWPoints = 0;

				// Last played (maybe cached, if offline)
				MatchupLog log = gw.FindMatchupLog(this.GW_LastPlayedId);
				// The cached last-played points are paid only for a finished victory without DSQ,
				// but the cache is cleared for any finished log.
				if(log != null && log.IsOver(time))
				{
					// Gold reward if victory and not DSQ
					if(log.Victory && !log.Dsq)
					{
						CurrencyReward gold_reward = new CurrencyReward(Currency.Type.Soft.ToString(), this.GW_GetMatchupWinGoldReward(), (TrackingSource)IncomeSource.GUILD_WAR);
						gold_reward.Give(this);
						response.rewardList.Add(gold_reward);
						string s = string.Format("gold={0},", gold_reward.Amount);

						// Guildwar Victory points.
						GWPoints += this.GW_LastPlayedPts;
					}
					// reset cache
					this.GW_LastPlayedPts = 0;
					this.GW_LastPlayedId = 0;
				}

				// Logs since last check in
				IEnumerable<MatchupLog> logs = gw.GetMatchupLogsWhere(this.GW_LastMatchupRewardCheck, false, true, true, false);
				// Example: with 40 cached points and two wins since the last check, each worth 10,
				// GWPoints is 40 + 2 × 10 = 60.
				GWPoints += logs.Count() * GameCrmComponent.GuildwarMatchupWinGPReward(this);
				if(GWPoints > 0)
				{
					var rewardData = this.GiveWarTokenServer(GWPoints);
					response.rewardList.Add(rewardData);
				}

				// Moving the mark forward keeps the next call from counting the same logs again.
				this.GW_LastMatchupRewardCheck = time;

				// Track Victories, always last
				foreach(var l in logs)
				{
					// Each win adds one point to WinGuildWar under its end date as the key.
					this.UpdateActionPoints(PointActions.WinGuildWar, l.EndDate.ToString(), 1);
				}

				await this.PostTransaction(this.World.CancellationToken);

				// SubStatus becomes Success only if every step above ran. An exception leaves
				// SubStatus at its default, but any rewards already added stay in the list.
				response.SubStatus = CheckMatchupEndResponse.CheckMatchupEndResponseStatus.Success;

				gw = null;
			}
			catch(Exception)
			{
			}

			return response;
		}



		public void CheckMatchupEndRewards(List<string> oppLeftClan, List<string> members, string removed_fedid, Clan clan)
		{
			this.RemoteTask("CheckMatchupEndRewardsTask", oppLeftClan, members, removed_fedid, clan);
		}


		[Ixtarex.Aspects.JobServer()]
		private async Task<bool> CheckMatchupEndRewardsTask(List<string> oppLeftClan, List<string> members, string removed_fedid, Clan clan)
		{
			if(this.World.IsServer() && clan?.Members != null)
			{
				try
				{
					GuildwarInfo info = await this.RunGuildwarServerTask(async delegate(GuildwarInfo lambda_info)
					{
						if(lambda_info.IsDisqualified() == false)
						{
							if(lambda_info.GW_CanBeDisqualified(clan, removed_fedid) == true)
							{
								await this.GW_Disqualify(lambda_info, removed_fedid);
								return true;
							}
						}

						return false;
					});
				}
				catch(Exception)
				{
					return false;
				}

				return true;
			}

			return false;
		}
	}
}
