/*
 * Collects per-champion battle statistics for the player side: damage dealt, healing (including
 * shield-prevented damage) and total active time of each buff applied by the character. OnStart
 * picks where characters come from by game mode: co-op players, guild war spawners of player
 * factions, or the player party spawner. Each source funnels into RegisterCharacter, which
 * subscribes to the character's combat events. The handlers add to ChampionReports until the fight
 * manager reports the fight over. OnFightOver then closes buff intervals still open and, on a
 * multiplayer server, flags the reports for synchronization, while OnStop detaches the
 * subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Color = Ixtarex.Engine.Color;

namespace Game
{
    [Component("Gameplay/Battle Report")]
    public class BattleReportComponent : Component
    {
        /// <summary>
        /// Running totals for one champion. Buffs holds accumulated active time per buff, while
        /// buffTimestamps holds, per buff, a stack of start times for applications not yet closed;
        /// it is folded into Buffs only on removal or at fight end.
        /// </summary>
        public class ChampionReport
        {
            public float Damage { get; set; }

            public float Heal { get; set; }

            public Dictionary<BuffData, Time> Buffs { get; set; } = new Dictionary<BuffData, Time>();
			internal Dictionary<BuffData, List<Time>> buffTimestamps = new Dictionary<BuffData, List<Time>>();
        }

        /// <summary>
        /// Keyed by the character's spawn info rather than its game object; an entry is created
        /// once and reused by later registrations with the same spawn info.
        /// </summary>
        [TemplateIgnore]
        [System.ComponentModel.Browsable(false)]
        [SyncReliable(SyncAttribute.DirtyAttributeMode.Normal)]
        public Dictionary<CharacterSpawnInfo, ChampionReport> ChampionReports { get; private set; } = new Dictionary<CharacterSpawnInfo, ChampionReport>();

        #region Private properties
		
        private FightManagerComponent fightManager;
        /// <summary>
        /// Current character object per co-op player, used to move event subscriptions when a
        /// player's character changes. It is only created in co-op on the server or offline, so it
        /// stays null in other modes and on clients.
        /// </summary>
        private Dictionary<PlayerComponent, GameObject> coopPlayersCharacters;


        #endregion

        #region Public methods

        public override void OnStart()
        {
            base.OnStart();

            var gameplay = World.GetGameplay();
            // Nothing is subscribed unless the component is enabled and gameplay is in its action
            // phase.
            if (!Enabled || gameplay == null || !gameplay.IsActionPhase)
                return;

            fightManager = World.GetGlobalComponent<FightManagerComponent>();
            if (fightManager != null)
                fightManager.FightOverEvent += OnFightOver;

            switch (gameplay.GameMode)
            {
                case GameMode.COOP:
                    if (SceneExtentions.IsServerOrClientOffline(World)) // MP Clients don't use the PlayerPartySpawner
                    {
                        coopPlayersCharacters = new Dictionary<PlayerComponent, GameObject>();
                        // Players already present are registered now; players created later arrive
                        // through the routed creation event.
                        World.GetGlobalComponent<MultiplayerComponent>().Players.ForEach(x => AddCoopPlayer(x));
                        World.AddHandler<PlayerEventArgs>(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
                        World.AddHandler<PlayerEventArgs>(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);
                    }
                    break;
                case GameMode.GuildWar:
                    // Only spawners of player factions feed the report, so enemy characters never
                    // get a ChampionReport.
                    foreach (var component in World.EnumerateActiveComponents<GuildWarSpawnerComponent>().Where(x => x.Faction.IsPlayerFaction))
                    {
                        component.PartySpawnedEvent += OnPlayerPartySpawned;
                        component.CharacterRespawnedEvent += OnPlayerCharacterRespawned;
                    }
                    break;
                default:
                    var componentet = World.GetGlobalComponent<PlayerPartySpawnerComponent>();
                    if (componentet != null)
                        componentet.PlayerPartySpawnedEvent += OnPlayerPartySpawned;
                    break;
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            if (fightManager != null)
                fightManager.FightOverEvent -= OnFightOver;

            // Every possible source is unsubscribed, whatever game mode OnStart handled.
            var component = World.GetGlobalComponent<PlayerPartySpawnerComponent>();
            if (component != null)
                component.PlayerPartySpawnedEvent -= OnPlayerPartySpawned;

            foreach (var otherComponent in World.EnumerateActiveComponents<GuildWarSpawnerComponent>().Where(x => x.Faction.IsPlayerFaction))
            {
                otherComponent.PartySpawnedEvent -= OnPlayerPartySpawned;
                otherComponent.CharacterRespawnedEvent -= OnPlayerCharacterRespawned;
            }

            World.RemoveHandler<PlayerEventArgs>(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
            World.RemoveHandler<PlayerEventArgs>(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);
            coopPlayersCharacters?.Keys.ForEach(x => x.CharacterChangedEvent -= COOPPlayerCharacterChanged);
            coopPlayersCharacters = null;

            // Character handlers are removed from every character in the faction named "Player";
            // the reports themselves are kept.
            var playerFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Player");
            if (playerFaction != null)
                foreach (var character in playerFaction.CharactersInTheFaction)
                    UnregisterCharacter(character);
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Closes each buff interval still open when the fight ends. Each remaining start time adds
        /// TotalTime minus that start: a buff stacked at 10s and 14s with the fight ending at 20s
        /// adds 10s + 6s = 16s. The lists are emptied, so a second call adds nothing.
        /// </summary>
        private void OnFightOver(object sender, FightOverEventArgs e)
        {
            foreach (var report in ChampionReports.Values)
            {
                foreach (var bufferDuration in report.buffTimestamps)
                {
                    if (!report.Buffs.ContainsKey(bufferDuration.Key))
                        report.Buffs.Add(bufferDuration.Key, Time.Zero);
                    while (bufferDuration.Value.Count > 0)
                    {
                        report.Buffs[bufferDuration.Key] += World.TotalTime - bufferDuration.Value[bufferDuration.Value.Count - 1];
                        bufferDuration.Value.RemoveAt(bufferDuration.Value.Count - 1);
                    }
                }
            }

            // Only the server marks the property dirty, so clients receive the totals once they
            // are final.
            if (SceneExtentions.IsMultiplayerServer(World))
			{
                World.Synchronization.SetComponentPropertyDirty(this, nameof(ChampionReports));
            }
        }

        void OnPlayerPartySpawned(object sender, PlayerPartySpawnedEventArgs args)
        {
            foreach (GameObject characterGO in args.SpawnedCharacters)
                RegisterCharacter(characterGO);
        }

        private void OnPlayerCharacterRespawned(object sender, GuildWarSpawnerComponent.CharacterSpawnedEventArgs e)
        {
            RegisterCharacter(e.Character);
        }

        /// <summary>
        /// An existing report is reused when the spawn info is already known, so a character
        /// registered again with the same spawn info keeps adding to its earlier totals.
        /// </summary>
        private void RegisterCharacter(GameObject characterGO)
        {
            var comp = characterGO.GetComponent<CharacterComponent>();
            if (!ChampionReports.ContainsKey(comp.SpawnInfo))
            {
                ChampionReports.Add(comp.SpawnInfo, new ChampionReport());
            }
            comp.Health.DeathEvent += CharacterDeath;
            comp.DamageDealtEvent += OnCharacterDamageDealt;
            comp.HealDealtEvent += OnCharacterHealDealt;
            comp.ShieldPreventDamageEvent += OnCharacterShieldPreventedDamage;
            comp.BuffAppliedByCharacterWasAddedEvent += OnBuffCreatedByCharacterWasAdded;
            comp.BuffAppliedByCharacterWasRemovedEvent += OnBuffCreatedByCharacterWasRemoved;
        }

        private void UnregisterCharacter(CharacterComponent character)
        {
            character.Health.DeathEvent -= CharacterDeath;
            character.DamageDealtEvent -= OnCharacterDamageDealt;
            character.HealDealtEvent -= OnCharacterHealDealt;
            character.ShieldPreventDamageEvent -= OnCharacterShieldPreventedDamage;
            character.BuffAppliedByCharacterWasAddedEvent -= OnBuffCreatedByCharacterWasAdded;
            character.BuffAppliedByCharacterWasRemovedEvent -= OnBuffCreatedByCharacterWasRemoved;
        }

        /// <summary>
        /// After death the character stops feeding its report, but the report entry stays in
        /// ChampionReports.
        /// </summary>
        private void CharacterDeath(object sender, DamageReceivedEventArgs e)
        {
            var ch = (sender as HealthComponent).GetComponent<CharacterComponent>();
            UnregisterCharacter(ch);
        }

        /// <summary>
        /// Ignored once the fight is over, which keeps the totals fixed after OnFightOver has run.
        /// Characters without a report are skipped silently.
        /// </summary>
        private void OnCharacterDamageDealt(object sender, DamageDealtEventArgs e)
        {
            if (fightManager.FightOver || ReferenceEquals(e.Receiver, e.Inflictor)) // Don't count falling damage
                return;
            ChampionReport report;
            if (ChampionReports.TryGetValue((sender as CharacterComponent).SpawnInfo, out report))
                report.Damage += e.Amount;
        }

        private void OnCharacterHealDealt(object sender, HealDealtEventArgs e)
        {
            if (fightManager.FightOver)
                return;
            ChampionReport report;
            if (ChampionReports.TryGetValue((sender as CharacterComponent).SpawnInfo, out report))
                report.Heal += e.Amount;
        }

        /// <summary>
        /// Damage prevented by shields, as raised by this character's event, is added to Heal
        /// rather than to a separate total.
        /// </summary>
        private void OnCharacterShieldPreventedDamage(object sender, float e)
        {
            if (fightManager.FightOver)
                return;
            ChampionReport report;
            if (ChampionReports.TryGetValue((sender as CharacterComponent).SpawnInfo, out report))
                report.Heal += e;
        }
		
        /// <summary>
        /// Pushes the current time onto this buff's stack of open start times; stacked applications
        /// of the same buff each get their own entry.
        /// </summary>
        private void OnBuffCreatedByCharacterWasAdded(CharacterComponent character, BuffData buff)
        {
            if (fightManager.FightOver)
                return;

            ChampionReport report;
            if (ChampionReports.TryGetValue(character.SpawnInfo, out report))
			{
                if (!report.buffTimestamps.ContainsKey(buff))
                    report.buffTimestamps.Add(buff, new List<Time>());
                report.buffTimestamps[buff].Add(World.TotalTime);
            }
        }

        /// <summary>
        /// Closes the most recent open application of the buff, last in first out. With starts at
        /// 10s and 14s and removal at 16s, 2s is added and the 10s start stays open. A removal with
        /// no open start, such as for a buff added before registration, adds nothing.
        /// </summary>
        private void OnBuffCreatedByCharacterWasRemoved(CharacterComponent character, BuffData buff)
        {
            if (fightManager.FightOver)
                return;

            ChampionReport report;
            List<Time> timestamps;
            if (ChampionReports.TryGetValue(character.SpawnInfo, out report))
            {
                if (report.buffTimestamps.TryGetValue(buff, out timestamps) && timestamps.Count > 0)
                {
                    if (!report.Buffs.ContainsKey(buff))
                        report.Buffs.Add(buff, Time.Zero);
                    report.Buffs[buff] += World.TotalTime - timestamps[timestamps.Count - 1];
                    timestamps.RemoveAt(timestamps.Count - 1);
                }
            }
        }

        private void OnPlayerCreated(IRoutedEventNode sender, PlayerEventArgs e)
        {
            AddCoopPlayer(e.Player);
        }

        private void OnPlayerDestroyed(IRoutedEventNode sender, PlayerEventArgs e)
        {
            RemoveCoopPlayer(e.Player);
        }

        /// <summary>
        /// Subscribes to character changes first so a player without a character yet is still
        /// followed; a present character is recorded and registered immediately.
        /// </summary>
        private void AddCoopPlayer(PlayerComponent player)
        {
            player.CharacterChangedEvent += COOPPlayerCharacterChanged;
            if (player.CharacterObject != null)
            {
                coopPlayersCharacters[player] = player.CharacterObject;
                RegisterCharacter(player.CharacterObject);
            }
        }

        private void RemoveCoopPlayer(PlayerComponent player)
        {
            player.CharacterChangedEvent -= COOPPlayerCharacterChanged;
        }

        /// <summary>
        /// Does nothing when the new object is the one already recorded. Otherwise the old
        /// character's handlers are removed, the new object (possibly null) is recorded, and a
        /// non-null one is registered.
        /// </summary>
        private void COOPPlayerCharacterChanged(object sender, GameObject e)
        {
            var player = sender as PlayerComponent;
            var lastCharacterGO = coopPlayersCharacters.GetValueOrDefault(player);
            if (!ReferenceEquals(lastCharacterGO, e))
            {
                if (lastCharacterGO != null)
                    UnregisterCharacter(lastCharacterGO.GetComponent<CharacterComponent>());

                coopPlayersCharacters[player] = e;
                if (e != null)
                    RegisterCharacter(e);
            }
        }
        #endregion
    }
}
