/*
 * Handles MOBA champion selection, bot creation, faction assignment and end-of-match reporting for
 * the multiplayer component. Bots are added per faction up to each team's configured size, and
 * each bot picks a hero that balances character classes against its teammates' picks. Human
 * players get a champion from their own profile heroes or from a rotation, checked by a uniqueness
 * rule. Factions are assigned from shared team room ids, with leftover players sent to the
 * smallest team. When the fight ends, profiles are updated, the end is broadcast, and an event
 * reports per-team bot counts, human counts, kills and average levels.
 */
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
    public partial class MultiplayerComponent : Component, IFastAccess
    {
        /// <summary>
        /// Raised once per finished match by SendEndGameEvent, carrying per-faction bot and user
        /// counts, kills, average level and the room id.
        /// </summary>
        public event EventHandler<MultiplayerComponent.EndGSEndFightEventArgs> EndGSEndFightEvent;

        /// <summary>
        /// Adds at most one bot per call, to the first faction found below its team capacity, and
        /// does nothing on a client unless SimulateOnline is set.
        /// </summary>
        public void AddBot()
        {
            if (!SceneExtentions.IsServer(World) && !SimulateOnline)
                return;

            Dictionary<FactionComponent, int> factions = Players
                .GroupBy(x => x.Faction)
                .ToDictionary(x => x.Key, x => x.Count());

            // Factions with no players yet are missing from the grouping, so they are added with a
            // count of 0; without this an empty team would never get a bot.
            foreach (var faction in Factions)
            {
                if (!factions.ContainsKey(faction))
                {
                    factions.Add(faction, 0);
                }
            }

            foreach (var faction in factions)
            {
                TeamInfos info = MultiplayerTeamsInfo.Where(x => x.TeamFaction.Name == faction.Key.Name).FirstOrDefault();

                if (faction.Value < info.NumberOfPlayers)
                {
                    // The bot number is taken from the current bot count, so names stay distinct
                    // as bots are added one per call, e.g. BotPlayerEnemy0 then BotPlayerEnemy1.
                    int nextBotNum = BotPlayers.Count();
                    // The create options clear SendToClients and Synchronizable, so the bot object
                    // is created with those flags off.
                    PlayerComponent bot = PlayersGameObjectContainer.AddGameObjectFromFile(
                        PlayerTemplate,
                        $"BotPlayer{faction.Key.Name}{nextBotNum}", null, null,
                        CreateOptions.DefaultNotWorldChild & ~CreateOptions.SendToClients & ~CreateOptions.Synchronizable).GetComponent<PlayerComponent>();

                    bot.InitBotPlayer();
                    bot.PlayerName = GetBotPlayerName($"BotPlayer{faction.Key.Name}{nextBotNum}");
                    bot.Faction = faction.Key;

                    // FinishCreate runs after the name and faction are set, and before hero
                    // selection, which reads the bot's Faction.
                    bot.GameObject.FinishCreate();

                    SelectHeroForBot(bot, true);
                    bot.UserCurrentLobbyState = UserLobbyState.ChampionSelected;

                    break;
                }
            }
        }

        /// <summary>
        /// Picks a bot hero from heroes flagged MOBA-compatible and usable by bots, preferring the
        /// character class that the bot's teammates have picked least. Already-picked heroes of
        /// that class are skipped, and a random usable hero is the fallback.
        /// </summary>
        public void SelectHeroForBot(PlayerComponent botPlayer, bool markAsReady)
        {            
            var availableHeros = gameDatabase.Heroes
                .Where(x => x.MOBACompatible && x.MOBAData.CanBeUsedByBots)
                .GroupBy(x => x.CharacterClass)
                .ToDictionary(x => x.Key, x => x.ToArray());

            var chosenHeroesByClass = CharClassExtensions.ChampionsClasses
                .ToDictionary(x => x, x => new List<string>());

            // Only teammates (same faction) with a non-empty selection count toward class balance.
            // Heroes unknown to the database are ignored.
            foreach (var player in Players)
            {
                if (botPlayer.Faction == player.Faction && !string.IsNullOrEmpty(player.SelectedHeroId))
                {
                    HeroData chosenHero = gameDatabase.GetHeroData(player.SelectedHeroId);

                    if (chosenHero != null)
                    {
                        chosenHeroesByClass[chosenHero.CharacterClass].Add(player.SelectedHeroId);

                        // With unique champions per team, a pick also blocks its counterpart:
                        // choosing "x_awk" excludes "x", and choosing "x" excludes "x_awk".
                        if ((World.Server as GameServerComponent).MOBAEnableUniqueChampionPerTeam)
                        {
                            if (player.SelectedHeroId.EndsWith("_awk"))
                            {
                                chosenHeroesByClass[chosenHero.CharacterClass].Add(player.SelectedHeroId.Substring(0, player.SelectedHeroId.LastIndexOf("_awk")));
                            }
                            else
                            {
                                chosenHeroesByClass[chosenHero.CharacterClass].Add(player.SelectedHeroId + "_awk");
                            }
                        }                        
                    }
                }
            }

            // Class balancing only runs once at least one teammate has picked. MinBy then returns
            // a class with the fewest picks, which can be a class with 0 picks.
            if (chosenHeroesByClass.Any(x => x.Value.Any()))
            {
                CharacterComponent.CharClass classWithLessHeroes = chosenHeroesByClass.MinBy(x => x.Value.Count).Key;

                if (availableHeros.ContainsKey(classWithLessHeroes))
                {
                    botPlayer.SelectedHeroId = availableHeros[classWithLessHeroes]
                        .Where(x => !chosenHeroesByClass[classWithLessHeroes].Contains(x.HeroID))
                        .RandomElement().HeroID;

                    HeroData hero = gameDatabase.Heroes
                        .Where(x => x.HeroID == botPlayer.SelectedHeroId)
                        .FirstOrDefault();

                    // The bot's star is set to one below the hero's minimum star. This is only
                    // done on the class-balanced path, not on the fallback below.
                    botPlayer.SelectedHeroStar = hero.MinStar - 1;
                }

            }

            // Fallback when no teammate has picked, or when the chosen class has no bot-usable
            // heroes. It draws from every bot-usable hero without the exclusion filter, and is
            // skipped if the bot already has a SelectedHeroId.
            if (string.IsNullOrEmpty(botPlayer.SelectedHeroId))
            {                
                botPlayer.SelectedHeroId = availableHeros.SelectMany(x => x.Value).RandomElement().HeroID;
            }            

            if (markAsReady)
                botPlayer.UserCurrentLobbyState = UserLobbyState.Ready;
        }

        /// <summary>
        /// Selects the first profile hero usable in combat, which in MOBA mode must also be
        /// MOBA-compatible. With no profile or no match, SelectedHeroId is left unchanged.
        /// </summary>
        public void SelectDefaultHeroForPlayer(PlayerComponent player)
        {
            HeroDef hero = player.Profile?.Heroes
                .Where(x => {
                    HeroData hData = gameDatabase.GetHeroData(x.HeroID);
                    return hData.CanBeUsedInCombat && (gameplayComp.GameMode == GameMode.MOBA ? hData.MOBACompatible : true);
                })
                .FirstOrDefault();

            if (hero != null)
            {
                player.SelectedHeroId = hero.HeroID;
            }
        }

        public async Task SpawnChampions()
        {
            // The spawned flag is set before the server check, so it is also true on clients,
            // where no characters are spawned.
            isChampionSpawned = true;
            if (SceneExtentions.IsServer(World) || SimulateOnline)
            {
                if (IsInBeginnerMode)
                {
                    // In beginner mode, the building stat modifier is applied before any player
                    // character spawns. The query is copied to a list first so the modifier runs
                    // over a fixed snapshot of active components.
                    foreach (var building in World.EnumerateActiveComponents<CharacterComponent>().Where(x => x.IsMobaBuilding).ToList())
                    {
                        building.ApplyMobaBeginnerModeStatModifier();
                    }
                }

                foreach (var player in Players)
                {
                    SpawnCharacterForPlayer(player);
                }
            }
        }        
        
        /// <summary>
        /// A selection is valid when its base id (with any "_awk" suffix removed) is
        /// MOBA-compatible and no other player, compared by parsed UniqueUserID, has a selected id
        /// starting with that base. So "x" and "x_awk" conflict with each other.
        /// </summary>
        public bool ValidateChampionSelection(PlayerComponent player)
        {
            string selectedHero = player.SelectedHeroId.EndsWith("_awk") ? player.SelectedHeroId.Substring(0, player.SelectedHeroId.LastIndexOf("_awk")) : player.SelectedHeroId;

            return IsChampionMobaCompatible(selectedHero) && !players.Any(otherPlayer => ((int.Parse(otherPlayer.UniqueUserID)) != (int.Parse(player.UniqueUserID))) && otherPlayer.SelectedHeroId.StartsWith(selectedHero));
        }

        public bool IsChampionMobaCompatible(string heroId)
        {
            return World.GetGameDatabase().GetHeroData(heroId)?.MOBACompatible ?? false;
        }

        /// <summary>
        /// Tries the player's own MOBA heroes first, ordered by star then level, both descending.
        /// It then tries the profile's active rotation event, or the server default rotation when
        /// no event with champions exists. The first candidate that passes
        /// ValidateChampionSelection is kept.
        /// </summary>
        public void MakeChampionSelectionForPlayer(PlayerComponent player)
        {
            GameDatabase db = World.GetGameDatabase();

            List<HeroDef> playerHeroes = player.Profile.Heroes.Where(x => db.GetHeroData(x.HeroID).MOBACompatible).OrderByDescending(x => x.Star).ThenByDescending(x => x.Level).ToList();
            bool championSelected = false;

            foreach (HeroDef hero in playerHeroes)
            {
                player.SelectedHeroId = hero.HeroID;

                if (ValidateChampionSelection(player))
                {
                    player.SelectedHeroLevel = hero.Level;
                    player.SelectedHeroStar = hero.Star;
                    // Owned heroes record their profile instance. Rotation picks below use -1
                    // because no owned instance backs them.
                    player.UniqueID = hero.Instance;
                    championSelected = true;
                    break;
                }
            }

            if (!championSelected)
            {
                // First try and choose an active rotation
                TimeLimitedMobaChampionRotationEvent rotation = player.Profile?.GetActiveMobaChampionRotationEvent();

                // When an active rotation has champions but none of them validate, the default
                // rotation is not tried.
                if (rotation != null && rotation.ChampionsInRotation.Count > 0)
                {
                    foreach (TimeLimitedMobaChampionRotationEvent.Champion champ in rotation.ChampionsInRotation)
                    {
                        player.SelectedHeroId = champ.ChampionId;

                        if (ValidateChampionSelection(player))
                        {
                            player.SelectedHeroLevel = champ.ChampionLevel;
                            player.SelectedHeroStar = champ.ChampionStars;
                            player.UniqueID = -1;
                            championSelected = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Loop through to find the first hero we can use
                    foreach (ChampionRotationInfo rotationInfo in (this.World.Server as GameServerComponent).DefaultChampionRotation)
                    {
                        player.SelectedHeroId = rotationInfo.ChampionId;

                        if (ValidateChampionSelection(player))
                        {
                            player.SelectedHeroLevel = rotationInfo.ChampionLevel;
                            player.SelectedHeroStar = rotationInfo.ChampionStars;
                            player.UniqueID = -1;
                            championSelected = true;
                            break;
                        }
                    }
                }
            }
            
            // The player is marked Ready even when nothing validated; SelectedHeroId then holds
            // the last candidate tried.
            player.UserCurrentLobbyState = UserLobbyState.Ready;
        }
        /// <summary>
        /// Fills every faction up to its team size when the room has fewer players than
        /// TotalNumberOfPlayers. It either creates bots with spawner-defined heroes or calls
        /// AddBot.
        /// </summary>
        [Scriptable]
        public void SelectBotsHero()
        {
            PlayerComponent[] currentPlayers = Players.ToArray();
            if (currentPlayers.Length < this.TotalNumberOfPlayers)
            {
                Dictionary<FactionComponent, int> factions = currentPlayers.GroupBy(x => x.Faction).ToDictionary(x => x.Key, x => x.Count());

                foreach (FactionComponent faction in this.Factions)
                {
                    if (!factions.ContainsKey(faction))
                        factions.Add(faction, 0);
                }

                foreach (var faction in factions)
                {
                    var spawner = World.EnumerateActiveComponents<PlayerPartySpawnerComponent>().FirstOrDefault(x => x.PartyFaction == faction.Key);
                    TeamInfos info = MultiplayerTeamsInfo.Where(x => x.TeamFaction.Name == faction.Key.Name).FirstOrDefault();

                    // The loop runs over the empty slot numbers. For example, a capacity of 3 with
                    // 1 player gives i = 2 and 3, which use DefaultCharacterID[1] and [2].
                    for (int i = faction.Value + 1; i <= info.NumberOfPlayers; ++i)
                    {
                        // Bots created on the spawner path get no PlayerName and skip
                        // SelectHeroForBot; their hero comes straight from the faction's spawner
                        // defaults.
                        if (UsePlayerPartySpawner)
                        {
                            PlayerComponent player = PlayersGameObjectContainer.AddGameObjectFromFile(
                                PlayerTemplate,
                                $"BotPlayer{faction.Key.Name}{i}", null, null,
                                CreateOptions.DefaultNotWorldChild & ~CreateOptions.SendToClients & ~CreateOptions.Synchronizable).GetComponent<PlayerComponent>();

                            player.InitBotPlayer();
                            player.Faction = faction.Key;
                            player.GameObject.FinishCreate();
                            player.SelectedHeroId = spawner.DefaultCharacterID[i - 1];
                        }
                        else
                        {
                            // AddBot picks its own faction, the first below capacity, so the bot
                            // may not join the faction of the current loop iteration.
                            this.AddBot();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Spawns at most one bot that has no character yet, and returns true when it spawns one.
        /// Repeated calls can bring in bots one at a time until it returns false. Only active with
        /// SimulateOnline or the debug MOBA level.
        /// </summary>
        [Scriptable]
        public bool SpawnBots()
        {
            if (SimulateOnline || UsingDebugMobaLevel)
            {
                if (SceneExtentions.IsServer(World) || SimulateOnline)
                {
                    PlayerComponent playerToSpawn = Players.FirstOrDefault(x => x.IsBot && x.CharacterObject == null);
                    if (playerToSpawn != null)
                    {
                        SpawnCharacterForPlayer(playerToSpawn);
                        return true;
                    }
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reports the match result to each human profile; a player wins when their faction equals
        /// the winning faction. Bots are skipped.
        /// </summary>
        private void RaiseOnEachProfile(object sender, FightOverEventArgs e)
        {                        
            foreach (PlayerComponent player in Players)
            {
                if (!player.IsBot)
                {
                    bool isWinner = player.Faction == e.WinningFaction;
                    player.Profile?.MOBAGameFinished(isWinner);
                }
            }
        }

        /// <summary>
        /// Records the end state first. The server then updates profiles, broadcasts the end and
        /// sends the analytics event, in that order.
        /// </summary>
        void MultiplayerGameFinished(object sender, FightOverEventArgs e)
        {            
            IsGameFinished = true;
            EndTime = DateTime.UtcNow;
            WinningFaction = e.WinningFaction;
            if (SimulateOnline)
            {
                BroadcastEndMultiplayerGame();
            }

            if (World.Synchronization.IsServer)
            {
                RaiseOnEachProfile(sender, e);
                BroadcastEndMultiplayerGame();
                SendEndGameEvent();
            }
        }

        private void SendEndGameEvent()
        {
            GameServerComponent gsc = World.Server as GameServerComponent;

            string roomId = "";
            if (gsc != null && gsc.Room != null)
            {
                roomId = gsc.Room.Id;
            }

            // Sometimes gsc.Room is null, so we use the roomId we saved when starting the match;
            if (roomId == "")
            {
                roomId = backupRoomId;
            }

            EndGSEndFightEventArgs ep = new EndGSEndFightEventArgs(GameApplication.Instance.ClientId, roomId);
            int NbBotsPlayerA = 0;
            int NbBotsPlayerB = 0;
            int NbPlayerPlayerA = 0;
            int NbPlayerPlayerB = 0;
            int lvlPlayerA = 0;
            int lvlPlayerB = 0;
            int KillsA = 0;
            int KillsB = 0;

            foreach (PlayerComponent player in Players)
            {
                // Only factions named "Player" (team A) and "Enemy" (team B) are counted; players
                // in any other faction are left out of the event.
                if (player.Faction.Name == "Player")
                {
                    if (player.IsBot)
                    {
                        ++NbBotsPlayerA;
                    }
                    else
                    {
                        ++NbPlayerPlayerA;

                        // A human's level adds to the team total only when their selected hero
                        // exists in the database. Every human still counts in the divisor below.
                        if (!string.IsNullOrEmpty(player.SelectedHeroId) && gameDatabase.GetHeroData(player.SelectedHeroId) != null)
                            lvlPlayerA += player.Level;
                    }

                    KillsA += player.Kills;
                }
                else if (player.Faction.Name == "Enemy")
                {
                    if (player.IsBot)
                    {
                        ++NbBotsPlayerB;
                    }
                    else
                    {
                        ++NbPlayerPlayerB;

                        if (!string.IsNullOrEmpty(player.SelectedHeroId) && gameDatabase.GetHeroData(player.SelectedHeroId) != null)
                            lvlPlayerB += player.Level;
                    }

                    KillsB += player.Kills;
                }
            }
            ep.NbBotsA = NbBotsPlayerA;
            ep.NbBotsB = NbBotsPlayerB;
            ep.NbUserA = NbPlayerPlayerA;
            ep.NbUserB = NbPlayerPlayerB;
            ep.KillsA = KillsA;
            ep.KillsB = KillsB;

            // Integer division: levels 10 and 13 over 2 users give an average of 11. A team with
            // no human users reports 0.
            if (NbPlayerPlayerA > 0)
                ep.NbAvgA = lvlPlayerA / NbPlayerPlayerA;
            else
                ep.NbAvgA = 0;
            if (NbPlayerPlayerB > 0)
                ep.NbAvgB = lvlPlayerB / NbPlayerPlayerB;
            else
                ep.NbAvgB = 0;

            ep.WinnigTeam = winningTeam;

            this.EndGSEndFightEvent?.Invoke(this, ep);
            // Marks that the end event has been raised for this match.
            wonSent = true;
        }

        /// <summary>
        /// A faction is full when its player count, including bots and disconnected players,
        /// reaches its configured team size. An unknown faction name has capacity 0, so it always
        /// reports full.
        /// </summary>
        private bool IsFactionFull(string factionName)
        {
            TeamInfos? info = MultiplayerTeamsInfo
                .Where(x => x.TeamFaction.Name == factionName)
                .FirstOrNull();

            return (info?.NumberOfPlayers ?? 0) <= Players.Where(x => x.Faction != null && x.Faction.Name == factionName).Count();
        }

        /// <summary>
        /// Counts bots and connected humans per team entry. OrderBy is stable, so on a tie the team
        /// listed first in MultiplayerTeamsInfo wins. At least one team entry is required for the
        /// index below.
        /// </summary>
        private string GetFactionWithLowestPlayerCount()
        {
            List<Tuple<FactionComponent, int>> teamCount = new List<Tuple<FactionComponent, int>>();

            foreach(TeamInfos info in MultiplayerTeamsInfo)
            {
                teamCount.Add(Tuple.Create(info.TeamFaction, Players.Where(x => x.Faction != null && x.Faction.Name == info.TeamFaction.Name && (x.IsBot || x.Connection?.IsConnected == true)).Count()));
            }

            teamCount = teamCount.OrderBy(x => x.Item2).ToList();

            return teamCount[0].Item1.Name;
        }

        /// <summary>
        /// Puts a player with the faction of a connected player sharing their team room id, so a
        /// party stays together. A player with no team id, or no connected teammate, goes to the
        /// smallest team.
        /// </summary>
        public string GetFactionByTeamId(string teamId)
        {
            if (string.IsNullOrEmpty(teamId))
            {
                return GetFactionWithLowestPlayerCount();
            }

            string faction = Players.Where(x => x.Faction != null && x.TeamRoomId == teamId
                && x.Connection?.IsConnected == true).FirstOrDefault()?.Faction?.Name
                ?? "";

            if (string.IsNullOrEmpty(faction))
                return GetFactionWithLowestPlayerCount();

            return faction;
        }

        public void AssignFactionToPlayer(PlayerComponent player, string factionName)
        {
            player.Faction = World.EnumerateActiveComponents<FactionComponent>()
                .Where(x => x.Name == factionName)
                .FirstOrDefault();
        }

        /// <summary>
        /// Assigns factions in passes: the first two team room groups map to the first two
        /// configured teams, then beginner mode places remaining humans, then everyone still
        /// without a faction goes to the smallest team.
        /// </summary>
        public void AssignFactionToPlayers()
        {
            // Groups keep the order in which each room id first appears in Players, so "first" and
            // "second" team follow player order. Players with empty room ids are dropped here.
            List<Tuple<string, int>> playersPerTeams = Players.GroupBy(x => x.TeamRoomId).Select(x => Tuple.Create(x.Key, x.Max(m => m.TeamPlayerCount))).Where(x => !string.IsNullOrEmpty(x.Item1)).ToList();

            if (playersPerTeams.Count > 0 && MultiplayerTeamsInfo.Count > 0)
            {
                Players.Where(x => x.TeamRoomId == playersPerTeams[0].Item1).ForEach(p =>
                {
                    p.Faction = World.EnumerateActiveComponents<FactionComponent>().Where(x => x.Name == MultiplayerTeamsInfo[0].TeamFaction.Name).FirstOrDefault();
                });
            }

            if (playersPerTeams.Count > 1 && MultiplayerTeamsInfo.Count > 1)
            {
                Players.Where(x => x.TeamRoomId == playersPerTeams[1].Item1).ForEach(p =>
                {
                    p.Faction = World.EnumerateActiveComponents<FactionComponent>().Where(x => x.Name == MultiplayerTeamsInfo[1].TeamFaction.Name).FirstOrDefault();
                });
            }

            if (IsInBeginnerMode)
            {
                // In beginner mode, remaining humans all join the first configured team, and that
                // faction is flagged as the player faction. Bots are left for the balancing pass
                // below.
                FactionComponent beginningerModeFaction = World.EnumerateActiveComponents<FactionComponent>().Where(x => x.Name == MultiplayerTeamsInfo[0].TeamFaction.Name).FirstOrDefault();
                Players.Where(x => x.Faction == null && !x.IsBot).ForEach(p =>
                {
                    p.Faction = beginningerModeFaction;
                });

                beginningerModeFaction.IsPlayerFaction = true;
            }

            // The smallest team is recomputed for each player, so leftovers spread out. For
            // example, with A at 2 and B at 1, a bot goes to B, and the next one goes to A on the
            // 2–2 tie.
            Players.Where(x => x.Faction == null).ForEach(p =>
            {
                p.Faction = World.EnumerateActiveComponents<FactionComponent>().Where(x => x.Name == GetFactionWithLowestPlayerCount()).FirstOrDefault();
            });
        }

        /// <summary>
        /// Each side's score is the larger of its average Elo and its maximum Elo minus
        /// capReduction. For example, with Elo 1000 and 1200 and capReduction 150, max becomes
        /// 1050, so the score is the average, 1100. The other side is every player outside the
        /// faction, and an empty side scores from 0.
        /// </summary>
        public void GetTeamEloScore(FactionComponent faction, out int winningScore, out int loosingScore, int capReduction)
        {
            int winningAverageElo = (int)(!Players.Where(x => x.Faction == faction).Any() ? 0.0 : Players.Where(x => x.Faction == faction).Average(x => x.EloScore));
            int winningMaxElo = !Players.Where(x => x.Faction == faction).Any() ? 0 : Players.Where(x => x.Faction == faction).Max(x => x.EloScore);

            winningMaxElo -= capReduction;

            winningScore = winningAverageElo > winningMaxElo ? winningAverageElo : winningMaxElo;

            int losingAverageElo = (int)(!Players.Where(x => x.Faction != faction).Any() ? 0.0 : Players.Where(x => x.Faction != faction).Average(x => x.EloScore));
            int losingMaxElo = !Players.Where(x => x.Faction != faction).Any() ? 0 : Players.Where(x => x.Faction != faction).Max(x => x.EloScore);

            losingMaxElo -= capReduction;

            loosingScore = losingAverageElo > losingMaxElo ? losingAverageElo : losingMaxElo;
        }
    }
}
