/*
 * Runs the server side of a guild war mission for a player profile. AddMissionContribution checks
 * that the attack is allowed and that the defender is still in the opposing clan, then stores the
 * matchup id and per-round token reward on the profile. FinishCombat reads that stored state
 * later: it credits tokens, applies the attack and the opponent's defense, posts leaderboards,
 * writes war history and stat logs, then saves and clears the mission fields. The GW_* fields
 * therefore carry state between the two calls.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.Morpheme;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
  public partial class PlayerProfileComponent
  {

    public async Task<GuildWarMissionStatus> AddMissionContribution(GuildwarInfo info, string attacker_fedId, string defender_fedId)
    {
      // A null info and a refused CanAttack both give Failed. The disqualification check only runs
      // after an attack has been allowed.
      if (info == null || !info.CanAttack(attacker_fedId, defender_fedId, false))
        return GuildWarMissionStatus.Failed;

      if (info.IsDisqualified())
        return GuildWarMissionStatus.Disqualified;

      GameClanComponent gameClanComponent = await this.World.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, this.World.CancellationToken);
      if (gameClanComponent?.Clan == null)
        return GuildWarMissionStatus.Error;

      GetClanResult getClanResult = await gameClanComponent.GetClan(World.CancellationToken, info.MatchupInfo.MatchupClanId);

      ClanMember clanMember = getClanResult?.Clan?.GetMember(new Credential?(defender_fedId));
      if (clanMember == null)
      {
        // The if has no braces, so it guards only the await below. The opponent list is updated
        // only when the defender is not already recorded as having left, but OppNotInClan is
        // returned either way.
        if (!info.MatchupInfo.OppLeftClan.Contains(defender_fedId))

        await UpdateOppLeftClanTask(new List<string>()
          {
            defender_fedId
          });

        return GuildWarMissionStatus.OppNotInClan;
      }

      // These two fields are read later by FinishCombat, so this call must come first.
      this.GW_MissionMatchupId = info?.MatchupInfo?.MatchupId ?? 0;
      // The per-round token value is the base reward plus the bonus of the opponent found by
      // GW_DefenderFedId. For example, base 10 plus bonus 5 gives 15.
      this.GW_MissionWarToken = (info?.MatchupInfo?.EndMissionBaseReward ?? 0) + (info?.MatchupInfo?.FindOpponent(this.GW_DefenderFedId)?.BonusReward ?? 0);

      return GuildWarMissionStatus.Success;
    }

    public async Task<MissionResult> FinishCombat(List<bool> combatRoundResults, Dictionary<int, int> champDeadCount)
    {
      BattleLog attLog = null;
      try
      {
        if (combatRoundResults != null)
          attLog = await this.GetBattleLog(BattleLog.CombatRole.Challenger, combatRoundResults);

        bool war_over = false;
        bool victory_triggered = false;
        GuildwarInfo info = null;
        List<int> champIds = new List<int>();
        // The lambda runs inside RunGuildwarServerTask. It writes war_over and victory_triggered
        // through captured locals, which the later steps read. It returns false when either the
        // info or the battle log is null.
        Func<GuildwarInfo, Task<bool>> func1 =  (async (lambda_info) =>
        {
          if (lambda_info == null || attLog == null)
            return false;
          
          war_over = !lambda_info.IsMatchupInCurrentSeason(GW_MissionMatchupId);
          if (!war_over)
          {
                    // Tokens scale with rounds won. With 15 per round and 2 rounds won, 30 is
                    // added, while 0 rounds won adds nothing.
                    int add_warToken = GW_MissionWarToken * attLog.RoundsWon;
            
            lambda_info.AddContribution(attLog.AttFedId, add_warToken);
            
            // The attack is applied only if the matchup is still active and CanAttack, called with
            // true, still passes after the contribution.
            war_over = !lambda_info.IsMatchupActive(GW_MissionMatchupId) || !lambda_info.CanAttack(GW_AttackerFedId, GW_DefenderFedId, true);
            if (!war_over)
            {
              victory_triggered = lambda_info.Attack(attLog);
            }
            // Returns true when tokens were added or the war continues, and false otherwise.
            return add_warToken > 0 || !war_over;
          }

          return false;
        });
        
        info = await this.RunGuildwarServerTask(new GuildwarAction(func1));
        
        BattleLog defLog = await this.GW_GetDefenseBattleLog(this.GW_AttackerFedId, this.GW_DefenderFedId, attLog);
        ServerLogger.LogEvent("endwar", ("victory_trigger", victory_triggered ? "True" : "False"), ("war_is_over", war_over ? "True" : "False"), ("misson_status", GetMissionResult(attLog).ToString()));
        
        // The defender's clan gets the defense log together with the victory flag and the
        // attacker's updated info.
        await RunGuildwarOpponentServerTask(GW_DefenderClanId, new GuildwarAction(async (lambda_info) =>
        {
          return lambda_info.Defense(defLog, victory_triggered, info);
        }));
        
        GameClanComponent gameClanComponent = await this.World.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, this.World.CancellationToken);
        GetClanResult getClanResult = await gameClanComponent.GetClan(World.CancellationToken, GW_DefenderClanId);
        GuildwarInfo guildwarInfo = await gameClanComponent.GetClanGW();
        ServerLogger.LogEvent("endwar_wf2", ("info", "null"), ("victory_trigger", victory_triggered ? "True" : "False"), ("war_is_over", war_over ? "True" : "False"), ("misson_status", GetMissionResult(attLog).ToString()));
        // The leaderboard is posted only when the war ended or a victory fired and the season is
        // still active.
        if ((victory_triggered || war_over) && guildwarInfo != null && guildwarInfo.IsSeasonActive())
          await this.PostLeaderboardGuildwarServer(guildwarInfo, getClanResult?.Clan, info.GetClanLeaderboardId());
        
        if (war_over && attLog != null)
        {
          await this.CreateWarHistoryLogTask(new GVGWarHistoryLog(this.GW_AttackerFedId, this.GW_AttackerName, this.GW_DefenderFedId, this.GW_DefenderName, attLog.RoundsWon > 0, this.GW_MissionWarToken * attLog.RoundsWon, attLog.Logs));
        }

        var protoBattle_missionResult = GetMissionResult(attLog);
        // An EmptyResult overrides this below and forces Failed. A failed mission also clears the
        // defender id.
        if (war_over)
          GW_IsMissionDone = (byte)GuildwarClanListItem.MissionStatus.Completed;
        else
          GW_IsMissionDone = (byte)GuildwarClanListItem.MissionStatus.Failed;

        GW_IsMissionDone = protoBattle_missionResult == MissionResult.EmptyResult ? (byte)GuildwarClanListItem.MissionStatus.Failed : GW_IsMissionDone;
        // The matchup id is kept only if the server task returned info.
        GW_MissionMatchupId = info is null ? 0 : GW_MissionMatchupId;
        GW_DefenderFedId = GW_IsMissionDone == (byte)GuildwarClanListItem.MissionStatus.Failed ? string.Empty : GW_DefenderFedId;
        // A challenge is deducted only when the war is over.
        DeductChallengesCount = war_over;
        DiscardBattleRecord = true;
        if (attLog != null)
        {
          try
          {
            StatLog stat = new StatLog
            {
              MessageId = StatLog.GetMessageId<ChampMissionAttLog>(),
              FedId = this.FedId,
              MatchType = (byte)5,
              RoundsWon = (byte)GW_MissionRoundWon,
              IsGhost = true,
              RecordDate = DateTime.UtcNow
            };
            // Every unit log in the attack log is copied into the stat record. Errors while
            // building or storing it are logged and swallowed, so the save still happens.
            foreach (ChampLog unitLog in attLog.Logs)
              stat.AppendUnitLog(unitLog);
            await this.CreateStatLogTask(stat);
          }
          catch (Exception)
          {
            ServerLogger.LogEvent("Catched DA_Error", 
              ("kind", "BATTLE_LOG"), 
              ("file", "PlayerProfileComponent.Server.Guildwar.cs"), 
              ("line", "469"),("fedId", FedId),("mission", GW_MissionType.ToString()));
          }
        }

              await this.SaveChangesAsync(army_ids: new short[] { 20251 }, slot: 1);

              GW_MissionType = 0;

        return protoBattle_missionResult;
      }
      catch (Exception ex)
      {
        // On any error the mission is marked Failed with ghost state, its ids and wait time are
        // reset, and EmptyResult is returned.
        ServerLogger.LogEvent("guildwar_finish_coumbat_error", ("error", ex.Message));
        War_IsOver = true;
        GW_IsMissionDone = (byte)GuildwarClanListItem.MissionStatus.Failed;
        GW_DefenderFedId = "";
        DiscardBattleRecord = true;
        GW_MissionMatchupId = 0;
        GW_WaitUntilDone = UTCDateTime.MinValue;
        GW_IsGhost = true;
        return MissionResult.EmptyResult;
      }
      finally
      {
        // These fields are cleared on every exit path, including the normal return and the error
        // path.
        GW_AttackerFedId = "";
        GW_DefenderClanId = "";
        GW_MissionType = 0;
      }
    }
  }
}
