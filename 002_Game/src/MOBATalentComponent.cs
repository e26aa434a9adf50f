/*
 * Grants MOBA talents to a player as the player levels up, and feeds the chosen talents' stat
 * bonuses into the current character's combat stats. When the character changes, the hero's talent
 * table is loaded into AllTalents. After that, level changes, fight start and the first
 * synchronization frame call CheckForNewTalents. It grants levels with a single option outright
 * and turns levels with several options into pending choices, resolved by the HUD, a random bot
 * pick, or a delayed bot pick for a disconnected player. Only the server or an offline client
 * writes ChosenTalentNames; a multiplayer client sends its pick to the server and learns the
 * result through synchronization. Every addition to that set runs ChosenTalentNamesChanged, which
 * rebuilds chosenTalents, adds passive skills and removes settled pending choices.
 */
using Game.Util;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    /// <summary>
    /// One talent row from a hero's talent table. Level decides which player level offers it, and
    /// several talents sharing a level become a choice.
    /// </summary>
    public class MOBATalent
    {
        public string TalentName { get; set; }
        public int Level { get; set; }
        public string TalentSkillTemplate { get; set; }
        public string IconPath { get; set; }
        public string DescriptionLocId { get; set; }

        public Element Element { get; set; }
        /// <summary>
        /// Filled by PlayerCharacterChanged from the ModifiedStats[i].Type/Flat/Percent columns
        /// after the table is loaded, and summed by GetModifiedStats.
        /// </summary>
        public List<StatValue> ModifiedStats = new List<StatValue>();
    }

    class MOBATalentComponent : TableComponent, IStatModifier
    {
        GameDatabase gameDatabase;
        FightManagerComponent fightManager;
        HudComponent hud;
        MultiplayerComponent multiplayer;
        PlayerComponent player;

        string currentTalentTable;
        /// <summary>
        /// Talent objects matching the names in ChosenTalentNames, in the order they were added.
        /// Its last entry's Level is where CheckForNewTalents resumes when nothing is pending.
        /// </summary>
        List<MOBATalent> chosenTalents = new List<MOBATalent>();

        /// <summary>
        /// Manual dirty mode, so ChosenTalentNamesChanged marks the property on the multiplayer
        /// server for each change to reach clients.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        public SynchronizationFriendlyHashSet<string> ChosenTalentNames
        {
            get { return _chosenTalentNames; }
            private set
            {
                if (_chosenTalentNames != value)
                {
                    if (_chosenTalentNames != null)
                    {
                        // Swapping in a new set drops the talents of the old one; the replay below
                        // rebuilds them from the new contents.
                        chosenTalents.Clear();
                        _chosenTalentNames.CollectionChanged -= ChosenTalentNamesChanged;
                    }
                    _chosenTalentNames = value;
                    if (_chosenTalentNames != null)
                    {
                        _chosenTalentNames.CollectionChanged += ChosenTalentNamesChanged;

                        // On a multiplayer client a synchronized set replaces the whole
                        // collection, so its contents are replayed as one Add to rebuild
                        // chosenTalents and clear matching pending choices. Reads applicationRole,
                        // which must be set before this setter first runs.
                        if (applicationRole.IsClientMultiplayer)
                        {
                            ChosenTalentNamesChanged(_chosenTalentNames, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _chosenTalentNames.ToList()));
                        }
                    }
                }
            }
        }
        SynchronizationFriendlyHashSet<string> _chosenTalentNames = new SynchronizationFriendlyHashSet<string>();

        /// <summary>
        /// The HUD prompt currently shown, if any; HumanTalentChoice waits on it so prompts appear
        /// one after another.
        /// </summary>
        Task previousTalentChoiceTask;
        /// <summary>
        /// Open choices for levels with several talents. An entry is removed only when a talent
        /// from its options lands in ChosenTalentNames.
        /// </summary>
        List<PendingTalentChoice> pendingTalentChoices = new List<PendingTalentChoice>();
        class PendingTalentChoice
        {
            public int Level;
            public MOBATalent[] TalentsToChooseFrom;
            public TaskCompletionSource<MOBATalent> TaskCompletionSource;
        }

        public MOBATalent[] AllTalents { get; private set; }

        CharacterComponent currentCharacter;

        /// <summary>
        /// Gate for multiplayer clients: until the first synchronization frame, chosenTalents may
        /// not yet hold the server's picks, so earlier levels would look unsettled.
        /// </summary>
        bool firstSynchronizationFrameProcessed;

        /// <summary>
        /// Set on the server once a disconnected player's delay has elapsed; later multi-option
        /// levels are then resolved by a random pick.
        /// </summary>
        bool botShouldMakeDecisionForDisconnectedPlayer;
        CancellationTokenSource disconnectedPlayerCancellationTokenSource;

        Game.Util.ApplicationRole applicationRole;

        /// <summary>
        /// Two minutes by default; LetBotChooseTalentsAfterDelay converts it to whole milliseconds
        /// for Task.Delay.
        /// </summary>
        public Time DelayBeforeTalentsAreSelectedForDisconnectedPlayer { get; set; } = Time.FromMinutes(2);

        public event EventHandler StatModifierChanged;

        public MOBATalentComponent()
        {
            DatabasePath = "Design/MOBA_Talents.xlsx";
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Must come before the ChosenTalentNames assignment, whose setter reads
            // applicationRole.
            applicationRole = new Game.Util.ApplicationRole(World);

            ChosenTalentNames = new SynchronizationFriendlyHashSet<string>();

            var gameplayComponent = World.GetGlobalComponent<GameplayComponent>();
            // Outside MOBA mode no handlers are attached and AllTalents stays null, so
            // CheckForNewTalents returns at once.
            if (gameplayComponent != null && gameplayComponent.GameMode == GameMode.MOBA)
            {
                gameDatabase = World.GetGlobalComponent<GameDatabase>();
                hud = World.GetGlobalComponent<HudComponent>();

                fightManager = World.GetGlobalComponent<FightManagerComponent>();
                fightManager.FightStartEvent += FightStartedEvent;

                multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
                multiplayer.OnMultiplayerFirstFrameProcessed += FirstSynchronizationFrameProcessed;

                player = GetComponent<PlayerComponent>();
                player.CharacterChangedEvent += PlayerCharacterChanged;
                player.PropertyChanged += PlayerPropertyChanged;
                player.HumanPlayerConnectionStatusChangedEvent += HumanPlayerConnectionStatusChanged;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The null checks match OnCreate, which fills these fields only in MOBA mode.
            if (fightManager != null)
            {
                fightManager.FightStartEvent -= FightStartedEvent;
            }
            if (multiplayer != null)
            {
                multiplayer.OnMultiplayerFirstFrameProcessed -= FirstSynchronizationFrameProcessed;
            }
            if (player != null)
            {
                player.CharacterChangedEvent -= PlayerCharacterChanged;
                player.PropertyChanged -= PlayerPropertyChanged;
                player.HumanPlayerConnectionStatusChangedEvent -= HumanPlayerConnectionStatusChanged;
            }
        }

        void CheckForNewTalents()
        {
            if (AllTalents == null)
                return;

            // Servers and offline clients decide at once; a multiplayer client waits for the first
            // synchronization frame so its chosenTalents reflects the server.
            if ((applicationRole.IsServerOrClientOffline || firstSynchronizationFrameProcessed))
            {
                // Resume after the highest level already handled: the last pending choice if any,
                // else the last chosen talent. Example: a chosen talent at level 3, nothing
                // pending and player level 5 gives checks for levels 4 and 5; with a pending
                // choice at level 4, only level 5 is checked.
                int nextTalentLevel = chosenTalents.LastOrDefault()?.Level ?? 0;
                if (pendingTalentChoices.Count > 0)
                {
                    nextTalentLevel = pendingTalentChoices.LastOrDefault().Level;
                }

                for (int level = nextTalentLevel + 1; level <= player.Level; level++)
                {
                    var talentsToChooseFrom = AllTalents.Where(x => x.Level == level).ToArray();

                    // Levels with no talent leave no record and are simply passed again on later
                    // calls. Single-option levels are granted directly and never become pending.
                    switch (talentsToChooseFrom.Length)
                    {
                        case 0:
                            break;
                        case 1:
                            // A multiplayer client never adds names itself; it receives
                            // single-option grants through synchronization.
                            if (applicationRole.IsServerOrClientOffline)
                            {
                                ChosenTalentNames.Add(talentsToChooseFrom[0].TalentName);
                            }
                            break;
                        default:
                            {
                                // The pending choice is registered on every role so later calls
                                // start after this level. WaitForTalentChoice then applies
                                // whatever resolves it.
                                var pendingTalentChoice = AddPendingTalent(level, talentsToChooseFrom);

                                MoreAsync.FireAndForgetTask(WaitForTalentChoice(CancellationToken, pendingTalentChoice));

                                // Bots, and players whose disconnection delay ran out, get a
                                // random pick, but only where this process may write the result.
                                if (player.IsBot || (applicationRole.IsMultiplayerServer && botShouldMakeDecisionForDisconnectedPlayer))
                                {
                                    if (applicationRole.IsServerOrClientOffline)
                                    {
                                        BotTalentChoice(pendingTalentChoice);
                                    }
                                }
                                else if (applicationRole.IsClientOffline || (player.IsLocalPlayer && applicationRole.IsClientMultiplayer))
                                {
                                    // The linked token ends the HUD prompt when the component or
                                    // the current fight is cancelled, and DisposeWhenDone frees it
                                    // afterwards. Only the local player's own instance prompts;
                                    // copies for remote players wait for synchronization.
                                    var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, fightManager.FightCancellationToken);
                                    MoreAsync.FireAndForgetTask(DisposeWhenDone(HumanTalentChoice(level, talentsToChooseFrom, cts.Token), cts));
                                }

                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the token source only after the task finishes, whether it completed, failed or
        /// was cancelled.
        /// </summary>
        async Task DisposeWhenDone(Task task, CancellationTokenSource cts)
        {
            try
            {
                await task;
            }
            finally
            {
                cts.Dispose();
            }
        }

        void BotTalentChoice(PendingTalentChoice pendingTalentChoice)
        {
            // Picks a random index in [0, Length). TrySetResult leaves an already resolved choice
            // unchanged, so a bot pick arriving after a human pick is ignored.
            pendingTalentChoice?.TaskCompletionSource.TrySetResult(pendingTalentChoice.TalentsToChooseFrom[GameRandom.NonDeterministic.Next(0, pendingTalentChoice.TalentsToChooseFrom.Length)]);
        }

        /// <summary>
        /// CheckForNewTalents appends these in ascending level order and relies on the last entry
        /// being the highest pending level.
        /// </summary>
        PendingTalentChoice AddPendingTalent(int level, MOBATalent[] talentsToChooseFrom)
        {
            var pendingTalentChoice = new PendingTalentChoice
            {
                Level = level,
                TalentsToChooseFrom = talentsToChooseFrom,
                TaskCompletionSource = new TaskCompletionSource<MOBATalent>()
            };
            pendingTalentChoices.Add(pendingTalentChoice);
            return pendingTalentChoice;
        }

        async Task WaitForTalentChoice(CancellationToken ct, PendingTalentChoice pendingTalentChoice)
        {
            // Completes when a HUD pick, a bot pick or the server-side remote call resolves the
            // choice. The entry stays in pendingTalentChoices until the name appears in
            // ChosenTalentNames.
            await pendingTalentChoice.TaskCompletionSource.Task;

            // Once the component's token is cancelled, the resolved talent is not applied.
            ct.ThrowIfCancellationRequested();

            if (applicationRole.IsServerOrClientOffline)
            {
                ChosenTalentNames.Add(pendingTalentChoice.TaskCompletionSource.Task.Result.TalentName);
            }
            else
            {
                // A multiplayer client passes its pick by level and name, and the server resolves
                // its own matching pending choice.
                SendChosenTalentToServer(pendingTalentChoice.Level, pendingTalentChoice.TaskCompletionSource.Task.Result.TalentName);
            }
        }

        async Task HumanTalentChoice(int level, MOBATalent[] talentsToChooseFrom, CancellationToken ct)
        {
            // Waits for any prompt already shown so only one is open at a time. Example: if levels
            // 4 and 5 both offer several talents, the level 5 prompt waits until the level 4
            // prompt ends. The check after each wait stops queued prompts once the fight or
            // component ends.
            while (previousTalentChoiceTask != null)
            {
                await previousTalentChoiceTask;

                ct.ThrowIfCancellationRequested();
            }

            previousTalentChoiceTask = AskPlayerForTalentChoice(level, talentsToChooseFrom, ct);
            try
            {
                await previousTalentChoiceTask;
            }
            finally
            {
                // Cleared even when the prompt fails or is cancelled, so queued prompts are not
                // left waiting.
                previousTalentChoiceTask = null;
            }
        }

        async Task AskPlayerForTalentChoice(int level, MOBATalent[] talentsToChooseFrom, CancellationToken ct)
        {
            MOBATalent chosenTalent = null;
            // Without a HUD nothing is chosen, and the pending choice stays open for another
            // resolver.
            if (hud != null)
            {
                chosenTalent = await hud.ChooseMOBATalent(talentsToChooseFrom, ct);

                ct.ThrowIfCancellationRequested();
            }

            // Looked up again by level because synchronization may have removed the entry while
            // the prompt was open. A null result means the level was settled elsewhere.
            var pendingTalentChoice = pendingTalentChoices.FirstOrDefault(x => x.Level == level);

            if (chosenTalent != null && pendingTalentChoice != null)
            {
                pendingTalentChoice.TaskCompletionSource.TrySetResult(chosenTalent);
            }
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        void SendChosenTalentToServer(int level, string chosenTalentName)
        {
            // Where the context says to invoke, the call and its arguments are forwarded.
            // Otherwise the body runs here and the pick resolves the matching pending choice.
            var remoteCallContext = this.RemoteCall(true, nameof(SendChosenTalentToServer));
            if (remoteCallContext.ShouldInvoke)
            {
                remoteCallContext.Invoke(new object[] { level, chosenTalentName });
            }
            else
            {
                var pendingTalentChoice = pendingTalentChoices.FirstOrDefault(x => x.Level == level);
                if (pendingTalentChoice != null)
                {
                    // The talent is looked up by name only among that level's own options.
                    var chosenTalent = pendingTalentChoice.TalentsToChooseFrom.FirstOrDefault(x => x.TalentName == chosenTalentName);

                    pendingTalentChoice.TaskCompletionSource.TrySetResult(chosenTalent);
                }
            }
        }

        async Task LetBotChooseTalentsAfterDelay(CancellationToken ct)
        {
            // Stops early if the player reconnects, the fight ends or the component is destroyed.
            // Example: the default of two minutes gives a 120000 ms delay.
            await Task.Delay((int)DelayBeforeTalentsAreSelectedForDisconnectedPlayer.Milliseconds, ct);

            ct.ThrowIfCancellationRequested();

            // Set before resolving so that choices opened later by CheckForNewTalents are also
            // settled by a bot pick.
            botShouldMakeDecisionForDisconnectedPlayer = true;

            // Copied first because resolving a choice can lead to ChosenTalentNamesChanged
            // removing entries from the list.
            foreach (var pendingTalentChoice in pendingTalentChoices.ToArray())
            {
                BotTalentChoice(pendingTalentChoice);
            }
        }

        void FightStartedEvent(object sender, FightStartEventArgs e)
        {
            CheckForNewTalents();
        }

        void FirstSynchronizationFrameProcessed(object sender, EventArgs e)
        {
            firstSynchronizationFrameProcessed = true;
            CheckForNewTalents();
        }

        /// <summary>
        /// Moves this component's stat modifier from the old character to the new one, loads the
        /// hero's talent table when it differs, and grants talent skills to the new character.
        /// </summary>
        void PlayerCharacterChanged(object sender, GameObject e)
        {
            // We check that the character has changed because from time to time the current character is set to null without changing
            if (currentCharacter != player.Character)
            {
                if (currentCharacter != null)
                {
                    currentCharacter.Stats.RemoveStatModifier(CalculatedStatLevel.Combat, this);
                }

                currentCharacter = player.Character;

                if (currentCharacter != null)
                {
                    currentCharacter.Stats.AddStatModifier(CalculatedStatLevel.Combat, this);

                    if (!string.IsNullOrEmpty(currentCharacter.HeroID))
                    {
                        MOBAHeroData mobaChampionData = gameDatabase.GetMOBAHeroData(currentCharacter.HeroID);

                        // The table is reloaded only when its name differs, so the same hero keeps
                        // its loaded talents and their parsed stats.
                        if (mobaChampionData?.TalentTable != currentTalentTable)
                        {
                            // A missing or unknown table leaves AllTalents and currentTalentTable
                            // as they were.
                            if (!string.IsNullOrEmpty(mobaChampionData?.TalentTable) && Database.Tables.TryGetValue(mobaChampionData.TalentTable, out Table table))
                            {
                                AllTalents = SmartTableLoader.LoadTableAsList<MOBATalent>(table).ToArray();
                                currentTalentTable = mobaChampionData.TalentTable;

                                // The number of stat slots comes from headers such as
                                // ModifiedStats[0].Type and ModifiedStats[1].Type. With those two
                                // the count is 2, and slots 0 and 1 are read for each row.
                                var indexesCount = table.Fields.Count(x => x.StartsWith("ModifiedStats[") && x.EndsWith("].Type"));

                                int[][] modifiedStatsIndexes = new int[indexesCount][];

                                for (int i = 0; i < indexesCount; i++)
                                {
                                    modifiedStatsIndexes[i] = new int[3];
                                    // Each slot records the column positions of its Type, Flat and
                                    // Percent fields; the checks below treat -1 as an absent
                                    // column.
                                    modifiedStatsIndexes[i][0] = table.GetFieldIndex($"ModifiedStats[{i}].Type");
                                    modifiedStatsIndexes[i][1] = table.GetFieldIndex($"ModifiedStats[{i}].Flat");
                                    modifiedStatsIndexes[i][2] = table.GetFieldIndex($"ModifiedStats[{i}].Percent");
                                }

                                // Row i of the table is read as the stats of AllTalents[i], so the
                                // loaded list must keep the table's row order.
                                for (int i = 0; i < AllTalents.Length; i++)
                                {
                                    for (int j = 0; j < indexesCount; j++)
                                    {
                                        // The first slot with no Type column or an empty Type cell
                                        // ends that row's stats, and later slots are not read.
                                        if (modifiedStatsIndexes[j][0] == -1)
                                        {
                                            break;
                                        }
                                        var value = table.Rows[i][modifiedStatsIndexes[j][0]];
                                        if (value == null)
                                        {
                                            break;
                                        }

                                        StatValue statValue = new StatValue();
                                        // A Type text that is not a Stats.Type name skips only
                                        // that slot; the loop continues with the next one.
                                        if (Enum.TryParse(value as string, out Stats.Type type))
                                        {
                                            AllTalents[i].ModifiedStats.Add(statValue);

                                            statValue.Type = type;

                                            if (modifiedStatsIndexes[j][1] != -1)
                                            {
                                                statValue.Flat = Convert.ToSingle(table.Rows[i][modifiedStatsIndexes[j][1]]);
                                            }
                                            if (modifiedStatsIndexes[j][2] != -1)
                                            {
                                                statValue.Percent = Convert.ToSingle(table.Rows[i][modifiedStatsIndexes[j][2]]);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A multiplayer client checks here only while a fight is running;
                        // otherwise it relies on the fight start or first frame events.
                        if (applicationRole.IsServerOrClientOffline || fightManager.FightStarted)
                        {
                            CheckForNewTalents();
                        }
                    }

                    // Talent skills belong to the character, so each new character receives the
                    // skills of every talent already chosen on the roles that grant skills.
                    if (applicationRole.IsServerOrClientOffline)
                    {
                        foreach (var chosenTalent in chosenTalents)
                        {
                            if (!string.IsNullOrEmpty(chosenTalent.TalentSkillTemplate))
                            {
                                currentCharacter.SkillManager.AddDynamicSkill(chosenTalent.TalentSkillTemplate, SkillComponent.SkillHudPositionId.PassiveSkill);
                            }
                        }
                    }
                }
            }
        }

        void PlayerPropertyChanged(Component sender, string propertyName)
        {
            switch (propertyName)
            {
                // A level-up can open one or more new talent levels.
                case nameof(PlayerComponent.Level):
                    CheckForNewTalents();
                    break;
                default:
                    break;
            }
        }

        void HumanPlayerConnectionStatusChanged(object sender, EventArgs e)
        {
            // Only the server tracks connection state. A disconnect starts the delayed bot pick,
            // and a reconnect cancels it.
            if (applicationRole.IsMultiplayerServer && player.Connection != null)
            {
                if (player.Connection.IsConnected)
                {
                    if (disconnectedPlayerCancellationTokenSource != null)
                    {
                        MoreAsync.CancelAndDispose(ref disconnectedPlayerCancellationTokenSource);
                    }
                    // Clearing the flag hands future choices back to the reconnected player.
                    botShouldMakeDecisionForDisconnectedPlayer = false;
                }
                else
                {
                    disconnectedPlayerCancellationTokenSource = new CancellationTokenSource();

                    // Linked with the component and fight tokens, so the delay stops if any of the
                    // three is cancelled.
                    var cts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, fightManager.FightCancellationToken, disconnectedPlayerCancellationTokenSource.Token);
                    MoreAsync.FireAndForgetTask(DisposeWhenDone(LetBotChooseTalentsAfterDelay(cts.Token), cts));
                }
            }
        }

        /// <summary>
        /// Runs for every change to ChosenTalentNames, whether local or replayed from
        /// synchronization. Only additions update talents, but the server marks the set dirty for
        /// any change.
        /// </summary>
        void ChosenTalentNamesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                bool talentsChosenHaveModifiedStats = false;

                foreach (string newTalentName in e.NewItems)
                {
                    // Names not found in AllTalents are ignored.
                    var newTalent = AllTalents.FirstOrDefault(x => x.TalentName == newTalentName);
                    if (newTalent != null)
                    {
                        chosenTalents.Add(newTalent);
                        talentsChosenHaveModifiedStats |= newTalent.ModifiedStats.Count > 0;

                        // Skills are granted only on the server or an offline client.
                        if (applicationRole.IsServerOrClientOffline && !string.IsNullOrEmpty(newTalent.TalentSkillTemplate))
                        {
                            player.Character.SkillManager.AddDynamicSkill(newTalent.TalentSkillTemplate, SkillComponent.SkillHudPositionId.PassiveSkill);
                        }

                        pendingTalentChoices.RemoveAll(x => x.TalentsToChooseFrom.Contains(newTalent)); // Clean up obsolete pending choices when client listen to synchronization. For example, if a player try to reconnect his new choice for an already given talent will be ignored.
                    }
                }

                // Stats are re-evaluated only when a new talent changes stats and the character is
                // alive.
                if (talentsChosenHaveModifiedStats && !player.Character.IsDead)
                    StatModifierChanged?.Invoke(this, EventArgs.Empty);
            }

            if (applicationRole.IsMultiplayerServer)
            {
                World.Synchronization.SetComponentPropertyDirty(this, nameof(ChosenTalentNames));
            }
        }

        /// <summary>
        /// Sums every chosen talent's modifiers per stat type. Example: two talents each giving
        /// Flat 5 and Percent 10 to the same type produce one entry with Flat 10 and Percent 20.
        /// </summary>
        Dictionary<Stats.Type, StatValue> IStatModifier.GetModifiedStats(CalculatedStatLevel statLevel)
        {
            Dictionary<Stats.Type, StatValue> modifiedStatsMap = new Dictionary<Stats.Type, StatValue>();
            foreach (MOBATalent chosenTalent in chosenTalents)
            {
                foreach (var modifiedStat in chosenTalent.ModifiedStats)
                {
                    if (!modifiedStatsMap.TryGetValue(modifiedStat.Type, out StatValue combinedModifiers))
                    {
                        combinedModifiers = new StatValue() { Type = modifiedStat.Type };
                        modifiedStatsMap.Add(modifiedStat.Type, combinedModifiers);
                    }
                    combinedModifiers.Flat += modifiedStat.Flat;
                    combinedModifiers.Percent += modifiedStat.Percent;
                }
            }
            return modifiedStatsMap;
        }
    }
}
