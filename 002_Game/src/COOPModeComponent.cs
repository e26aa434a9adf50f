/*
 * Selects a co-op boss preset from the BossDragonCoopPresetList table and, on the server in COOP
 * mode, records each player's match result when a fight ends. PresetID comes from a -COOPPreset
 * command-line argument or the debug setter, otherwise from the server room. Setting it after
 * creation reloads the preset, and a preset with an EncounterSuffix rewrites "Base" in the monster
 * list table and in each wave spawner table name. OnStart hooks the fight manager's start and over
 * events and OnStop unhooks them, under the same enabled, server and fight-manager checks. At
 * fight end, bots and winning players update champion usage, and each human player with a profile
 * gets the match end and mini-event result.
 */
namespace Game
{
    using Game.Components.Online;
    using Ixtarex.Collections;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Logs;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Sequences;
    using Connection = Ixtarex.Engine.Connection;
    using Ixtarex.Util;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Component = Ixtarex.Engine.Component;
    using System.Linq;

    public class COOPModeComponent : UserTableComponent
    {
        /// <summary>
        /// Filled by SmartTableLoader from one row of the preset table, matched on its PresetID
        /// column.
        /// </summary>
        public class DragonCoopPreset
        {
            public string OverrideList { get; set; }
            public string EncounterSuffix { get; set; }
            public Dictionary<string, string> SkillList { get; set; } = new Dictionary<string, string>();
        }

        private string _presetID;
        private DragonCoopPreset _preset;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.SyncUnreliable)]
        public string PresetID
        {
            get
            {
                return _presetID;
            }
            set
            {
                // NotifySet returns true only when the value changed; before creation the new ID
                // is just stored, and OnCreate's own LoadPreset picks it up.
                if (NotifySet(ref _presetID, value, nameof(PresetID)) && Created)
                {
                    LoadPreset();
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Ixtarex.Templates.TemplateIgnore(true)]
        public DragonCoopPreset Preset
        {
            get
            {
                return _preset;
            }

            private set
            {
                // Only a different reference triggers the table renaming, and a null preset leaves
                // the tables as they are. Replace works on the current names, so a table named
                // "MonstersBase" with suffix "Hard" becomes "MonstersHard", and a later preset
                // then finds no "Base" left to replace.
                if (_preset != value)
                {
                    _preset = value;
                    if (!string.IsNullOrEmpty(_preset?.EncounterSuffix))
                    {
                        var monsterList = World.GetGlobalComponent<MonsterListComponent>();
                        monsterList.Table = monsterList.Table.Replace("Base", _preset.EncounterSuffix);

                        World.Root.AllComponents.OfType<WaveSpawnDescriptor>()
                            .ForEach(x => x.Table = x.Table.Replace("Base", _preset.EncounterSuffix));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary on each read; the DebugSetCoopPreset parameter names this
        /// property by string.
        /// </summary>
        public static Dictionary<string, object> COOP_Boss_Preset_ID
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "SEMPreset",   ""  },
                    { "Preset1",     "1" },
                    { "Preset2",     "2" },
                    { "Preset3",     "3" },
                    { "Preset4",     "4" },
                    { "Preset5",     "5" },
                    { "Preset6",     "6" }
                };
            }
        }

        private FightManagerComponent fightManager;
        /// <summary>
        /// Static, so the value is shared by every instance; OnCreate prefers it over the room
        /// preset.
        /// </summary>
        public static string DebugCOOPPresetID = "";
        public COOPModeComponent()
        {
            DatabasePath = "Design/BossDragonCoopPreset.xlsx";
            // Takes the argument after -COOPPreset unless there is none or it starts with '-'; for
            // example, args "-x -COOPPreset 3" find the flag at index 1, read index 2 and store
            // "3".
            int index = Ixtarex.Engine.GameApplication.Instance.Args.Args.IndexOf("-COOPPreset");
            if (index > 0)
            {
                index++;
                if (Ixtarex.Engine.GameApplication.Instance.Args.Args.Length > index && !Ixtarex.Engine.GameApplication.Instance.Args.Args[index].StartsWith("-"))
                {
                    DebugCOOPPresetID = Ixtarex.Engine.GameApplication.Instance.Args.Args[index];
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            if (World.IsMultiplayerServer())
            {
                if (!string.IsNullOrEmpty(DebugCOOPPresetID))
                {
                    PresetID = DebugCOOPPresetID;
                }
                else
                {
                    // Falls back to the current PresetID when there is no game server, no room or
                    // no room preset.
                    PresetID = (World.Server as GameServerComponent)?.Room?.GameModeCOOPPreset() ?? PresetID;
                }
            }

            // Runs on every side, so a client also loads the preset for whatever PresetID it
            // holds.
            LoadPreset();
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Multiplayer")]
        public static void DebugSetCoopPreset([Ixtarex.Engine.UI.Diagnostics.DebugMethodParam("COOP_Boss_Preset_ID")]string value)
        {
            DebugCOOPPresetID = value;
        }

        public override void OnStart()
        {
            base.OnStart();

            fightManager = World.GetGlobalComponent<FightManagerComponent>();
            // Only an enabled server instance with a fight manager reaches the subscription;
            // non-COOP modes also return before any fight event is hooked.
            if (!Enabled || !World.IsServer() || fightManager == null)
            {
                return;
            }

            if (World.GetGlobalComponent<GameplayComponent>().GameMode != GameMode.COOP)
            {
                return;
            }

            fightManager.FightStartEvent += new EventHandler<FightStartEventArgs>(FightManager_FightStartEvent);
            fightManager.FightOverEvent += new EventHandler<FightOverEventArgs>(FightManager_FightOverEvent);
        }

        private void FightManager_FightOverEvent(object sender, FightOverEventArgs e)
        {
            var players = World.GetGlobalComponent<MultiplayerComponent>().Players;
            var server = World.Server as GameServerComponent;

            var bot = World.GetGlobalComponent<MultiplayerComponent>().GetBotOwner();
            // When the bot owner's faction wins, each bot player's champion usage is recorded on
            // the bot owner's profile.
            if (bot != null && bot.Faction == e.WinningFaction)
            {
                foreach (var player in players)
                {
                    if (player.IsBot)
                    {
                        bot.Profile?.UpdateCoopChampionUsage(player.UniqueID, server.COOPChampionMaxUseCount, server.Room.GameModeDifficulty(), server.COOPChampionLookDuration, server.COOPChampionLockPerDifficulty);
                    }
                }
            }

            // The suffix is the room ID, prefixed with the room owner's country and a colon when
            // that attribute exists; country "FR" and room "42" give "FR:42".
            string EventSuffix = server?.Room?.Id ?? "";
            if (!string.IsNullOrEmpty(EventSuffix) && server?.Room?.Owner.HasAttribute("country") == true)
            {
                EventSuffix = server?.Room?.Owner.GetAttribute<string>("country") + ":" + EventSuffix;
            }

            foreach (var player in players)
            {
                if (!player.IsBot && player.Profile != null)
                {
                    // An abandoned fight counts as Abandon for everyone. Otherwise the winning
                    // faction gets Success and every other player gets Failure.
                    var gameStatus = e.FightAbandoned ? MissionResult.Status.Abandon : player.Faction == e.WinningFaction ? MissionResult.Status.Success : MissionResult.Status.Failure;

                    player.Profile.EndCoopMatch(server.Room.GameModeDifficulty(), gameStatus);

                    if (gameStatus == MissionResult.Status.Success)
                    {
                        // Human champion usage is recorded only for a Success result, not for
                        // Failure or Abandon.
                        player.Profile.UpdateCoopChampionUsage(player.UniqueID, server.COOPChampionMaxUseCount, server.Room.GameModeDifficulty(), server.COOPChampionLookDuration, server.COOPChampionLockPerDifficulty);
                    }

                    // Update profile for COOP mini event
                    player.Profile.ApplyCoopMatchResult(server.Room.GameModeDifficulty(), server.Room.GameModeCOOPEventId(), gameStatus == MissionResult.Status.Success, EventSuffix, null, null, null, player.Profile.IsDeveloper);
                }
            }
        }

        private void FightManager_FightStartEvent(object sender, FightStartEventArgs e)
        {
            World.IsMultiplayerServer();
        }

        public override void OnStop()
        {
            base.OnStop();

            if (!Enabled || !World.IsServer() || fightManager == null)
            {
                return;
            }

            // Removing a new delegate built from the same method and target unhooks the one added
            // in OnStart.
            fightManager.FightStartEvent -= new EventHandler<FightStartEventArgs>(FightManager_FightStartEvent);
            fightManager.FightOverEvent -= new EventHandler<FightOverEventArgs>(FightManager_FightOverEvent);
        }

        /// <summary>
        /// With no ID or no preset table, Preset becomes null, which changes the reference but
        /// skips the renaming.
        /// </summary>
        private void LoadPreset()
        {
            Database.Table smT;
            if (!string.IsNullOrEmpty(PresetID) && Database.Tables.TryGetValue("BossDragonCoopPresetList", out smT))
            {
                Preset = SmartTableLoader.LoadObject<DragonCoopPreset>(smT, PresetID, "PresetID");
            }
            else
            {
                Preset = null;
            }
        }

        /// <summary>
        /// Returning true makes this component synchronize for every connection.
        /// </summary>
        public override bool SynchronizeForConnection(Connection connection)
        {
            return true;
        }
    }
}
