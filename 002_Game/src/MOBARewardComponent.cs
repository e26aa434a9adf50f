/*
 * On the server in MOBA mode, listens for the fight manager's fight-over event and settles each
 * match. It marks the top player of each faction as MVP and computes one Elo delta shared by
 * everyone. It then applies a result, reward data and score change to every human player's
 * profile, and finally posts leaderboard scores in the background. mobaData is cached in OnCreate
 * and fightManager in OnStart. OnStop unsubscribes under the same Enabled, server and null checks.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    class MOBARewardComponent : Component
    {
        /// <summary>
        /// Source of the reward tables read by GetRewardData, keyed by strings such as "Win" and
        /// "Lose".
        /// </summary>
        MOBADataComponent mobaData;
        FightManagerComponent fightManager;

        protected override void OnCreate()
        {
            base.OnCreate();

            mobaData = World.GetGlobalComponent<MOBADataComponent>();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Fetched here rather than in OnCreate. If it is null, both OnStart and OnStop return
            // early and the component does nothing.
            fightManager = World.GetGlobalComponent<FightManagerComponent>();

            if (!Enabled
                || !World.IsServer()
                || fightManager == null)
                return;

            var gameplayComp = World.GetGlobalComponent<GameplayComponent>();
            // The handler is attached only in MOBA mode. OnStop still removes it, and removing a
            // handler that was never added has no effect on a C# event.
            if (gameplayComp.GameMode != GameMode.MOBA)
            {
                return;
            }

            fightManager.FightOverEvent += MOBAGameFinished;
        }

        public override void OnStop()
        {
            base.OnStop();

            if (!Enabled
                || !World.IsServer()
                || fightManager == null)
                return;

            fightManager.FightOverEvent -= MOBAGameFinished;
        }

        private void MOBAGameFinished(object sender, FightOverEventArgs e)
        {
            var config = World.GetGlobalComponent<MultiplayerComponent>();
            var players = config.Players;

            ArenaTableComponent arenaTable = World.GetGlobalComponent<ArenaTableComponent>();
            GameServerComponent gameServer = World.Server as GameServerComponent;
            // Falls back to 300 when World.Server is not a GameServerComponent.
            int capReduction = gameServer?.MOBAEloScoreCapReduction ?? 300;
            // Computed once, from the winning faction's point of view, and passed unchanged to
            // every active player, winner or loser.
            var koccScore = ComputeEloScoreModification(e.WinningFaction, arenaTable.K_Rating, capReduction);
            bool isMVPComputed = false;
            string roomId = gameServer?.Room?.Id ?? "";
            if (!string.IsNullOrEmpty(roomId))
            {
                // Prefixes the owner's country. For example, country "FR" and room "abc" give
                // "FR:abc", and a player on faction "Red" later gets "FR:abc-Red". An empty room
                // id stays empty and gets no faction suffix.
                if (gameServer?.Room?.Owner.HasAttribute("country") == true)
                    roomId = gameServer?.Room?.Owner.GetAttribute<string>("country") + ":" + roomId;
            }
            // Within each faction, the MVP is the player with the highest Score, then Level, then
            // XP. Because the ordering is stable, a full tie goes to whoever comes first in
            // players. Bots are included, so a bot can be MVP.
            var firstFactionPlayer = from x in players
                                     group x by x.Faction into x
                                     select x.OrderByDescending(y => y.Score).ThenByDescending(y => y.Level).ThenByDescending(y => y.XP).ElementAtOrDefault(0);
            firstFactionPlayer.ForEach(x => { if (x != null) x.MVP = true; });

            // In a MobaCustom lobby, connected humans get empty reward data and a zero score
            // change, and the final flag is true. Disconnected humans get nothing, and no
            // leaderboard post is made.
            var isAllBots = (gameServer?.Room?.GetLobbyType() == LobbyType.MobaCustom);
            foreach (var p in players)
            {
                if (!p.IsBot)
                {
                    if (isAllBots)
                    {
                        if (p.Connection.IsConnected)
                        {
                            var result = e.FightAbandoned ? MissionResult.Status.Abandon : p.Faction == e.WinningFaction ? MissionResult.Status.Win : MissionResult.Status.Lose;
                            p.Profile.EndMobaMatch(result, p.MVP);
                            if (result == MissionResult.Status.Win)
                                p.Profile.ApplyMobaMatchResult(new MOBADataComponent.MobaRewardData { }, true, 0, p.UniqueID, "", true);
                            else
                                p.Profile.ApplyMobaMatchResult(new MOBADataComponent.MobaRewardData { }, false, 0, p.UniqueID, "", true);
                        }
                        continue;
                    }
                    if (p.Connection.IsConnected && !p.IsPlayerWasInative())
                    {
                        // Achievements are registered once per match, for the first connected,
                        // active human only.
                        if (!isMVPComputed)
                        {
                            World.GetGlobalComponent<AchievementComponent>()?.RegisterMobaAchievements(p.Profile);
                            isMVPComputed = true;
                        }
                        // An abandoned fight overrides win or lose for everyone.
                        var result = e.FightAbandoned ? MissionResult.Status.Abandon : p.Faction == e.WinningFaction ? MissionResult.Status.Win : MissionResult.Status.Lose;
                        p.Profile.EndMobaMatch(result, p.MVP);
                        if (result == MissionResult.Status.Win)
                            p.Profile.ApplyMobaMatchResult(GetWinnerRewardData(), true, koccScore, p.UniqueID, roomId != "" ? roomId + "-" + p.Faction.Name : roomId, false);
                        else
                            p.Profile.ApplyMobaMatchResult(GetLoserRewardData(), false, koccScore, p.UniqueID, roomId != "" ? roomId + "-" + p.Faction.Name : roomId, false);
                    }
                    else
                        p.Profile.ApplyMobaMatchResult(new MOBADataComponent.MobaRewardData { }, false, Math.Abs(koccScore - arenaTable.K_Rating), p.UniqueID, roomId != "" ? roomId + "-" + p.Faction?.Name : roomId, false, p.IsPlayerWasInative());
                }
            }
            if (!isAllBots)
            {
                // Not awaited: the posts run after this handler returns and stop when the
                // component's token is cancelled.
                MoreAsync.FireAndForgetTask(MOBAGameFinishedPostScore(CancellationToken));
            }
        }

        /// <summary>
        /// Standard Elo expectation: pTeamA = 10^(A/400) / (10^(A/400) + 10^(B/400)), and the
        /// result is K·(1 − pTeamA). With equal ratings and K=32 this gives 16. With A=1900, B=1500
        /// and K=32, pTeamA=10/11, so the result is 2.9, rounded to 3.
        /// </summary>
        public int ComputeEloScoreModification(FactionComponent winningFaction, int KRating, int capReduction)
        {
            int teamAElo, teamBElo;
            World.GetGlobalComponent<MultiplayerComponent>().GetTeamEloScore(winningFaction, out teamAElo, out teamBElo, capReduction);

            var pTeamA = (Math.Pow(10, (teamAElo / 400f)) / (Math.Pow(10, (teamAElo / 400f)) + Math.Pow(10, (teamBElo / 400f))));
            var scoreTeamA = Math.Round((KRating * (1 - pTeamA)));

            return (int)scoreTeamA;
        }

        /// <summary>
        /// Posts run one after another. Cancellation is checked after each completed post, so a
        /// cancel stops the remaining players.
        /// </summary>
        async Task MOBAGameFinishedPostScore(CancellationToken ct)
        {
            var config = World.GetGlobalComponent<MultiplayerComponent>();
            var players = config.Players;
            foreach (var p in players)
            {
                if (!p.IsBot)
                {
                    var profile = p.Profile;
                    if (profile != null && p.IsLeaderboardEnable)
                    {
                        await profile.PostMobaScore(ct, p.LeaderboardId);
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }
        }

        /// <summary>
        /// A missing key yields empty reward data rather than failing.
        /// </summary>
        MOBADataComponent.MobaRewardData GetRewardData(string rewardType)
        {
            if (mobaData.MobaRewards.TryGetValue(rewardType, out var data))
                return data;
            return new MOBADataComponent.MobaRewardData { };
        }

        public MOBADataComponent.MobaRewardData GetWinnerRewardData() => GetRewardData("Win");

        public MOBADataComponent.MobaRewardData GetLoserRewardData() => GetRewardData("Lose");

        public MOBADataComponent.MobaRewardData GetGiveupRewardData() => GetRewardData("Giveup");
    }
}
