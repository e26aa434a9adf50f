/*
 * Runs one side of a guild-war round. It builds spawn descriptions from the player's stored
 * loadout for the round, or from the profile's opponent list, spawns them through the party
 * spawner, and respawns each killed character after RespawnDelay while a life pool lasts. Each
 * death spends one life and updates the HUD; at zero the spawner raises the world-wide
 * AnyOutOfLivesEvent, and spawners with the same RoundNumber handle it by cancelling their round
 * token. OnStart caches global components, OnPostStart builds spawn info and may start the round,
 * and OnStop undoes subscriptions and cancels the round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using static Game.PlayerProfileComponent;
using Ixtarex.OnlinePlatform;
using Ixtarex.Aspects;
using Ixtarex.Logs;

namespace Game
{
    /// <summary>
    /// Each spawned or respawned character gets this object as its wakeUpTransmitter.
    /// </summary>
    [Scriptable]
    class GuildWarSpawnerComponent : Component, IWakeUpTransmitter
    {
        #region Events

        [Scriptable]
        public event EventHandler OutOfLivesEvent;

        [Scriptable]
        public event EventHandler WakeUpEvent;

        /// <summary>
        /// Raised once per StartRound with the initially spawned objects; respawns raise
        /// CharacterRespawnedEvent instead.
        /// </summary>
        public event EventHandler<PlayerPartySpawnedEventArgs> PartySpawnedEvent;

        [Scriptable]
        public event EventHandler<CharacterSpawnedEventArgs> CharacterRespawnedEvent;

        /// <summary>
        /// DeathCount is the running total of deaths for the dead character's spawn info, not for
        /// this one instance.
        /// </summary>
        public event EventHandler<CharacterDeathEventArgs> CharacterDeathEvent;

        #endregion
        #region RoutedEvents

        /// <summary>
        /// Static, so one routed event is shared by every spawner; Defeat raises it.
        /// </summary>
        public static readonly RoutedEvent<AnyOutOfLivesEventArgs> AnyOutOfLivesEvent = new RoutedEvent<AnyOutOfLivesEventArgs>();

        #endregion

        public class AnyOutOfLivesEventArgs : RoutedEventArgs
        {
            public GuildWarSpawnerComponent GuildWarSpawner { get; set; }
        }

        public class CharacterSpawnedEventArgs : EventArgs
        {
            public GameObject Character { get; set; }
        }

        public class CharacterDeathEventArgs : EventArgs
        {
            public GameObject Character { get; set; }

            public int DeathCount { get; set; }
        }

        /// <summary>
        /// The cached global components are used later by StartRound, death handling and respawns.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            World.AddHandler<AnyOutOfLivesEventArgs>(AnyOutOfLivesEvent, this.OutOfLivesOnAnySpawner);
            fightManager = World.GetGlobalComponent<FightManagerComponent>();
            gameplay = World.GetGlobalComponent<GameplayComponent>();
            hud = World.GetGlobalComponent<HudComponent>();
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // Only the player's faction tracks focus fire; for other factions savedFocusTarget
            // stays null.
            if (Faction.IsPlayerFaction)
            {
                mainCharacterControls = World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();
                mainCharacterControls.FocusFireEvent += this.FocusFireTargetChanged;
            }

            // spawnInfos must be filled before StartRound iterates it; when InitialRound is false
            // the round must be started later through the scriptable StartRound.
            InitSpawnInfo();

            if(InitialRound)
            {
                StartRound();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            World.RemoveHandler<AnyOutOfLivesEventArgs>(AnyOutOfLivesEvent, this.OutOfLivesOnAnySpawner);
            // Removing a handler that was never added is a no-op for C# events, so this runs even
            // if no round started.
            fightManager.GiveUpOverrideEvent -= this.PlayerGiveUp;

            if (mainCharacterControls != null)
            {
                mainCharacterControls.FocusFireEvent -= this.FocusFireTargetChanged;
            }

            if(roundCancellationTokenSource != null)
            {
                // Cancelling the round token also cancels the linked tokens of any pending respawn
                // tasks.
                Ixtarex.Util.MoreAsync.CancelAndDispose(ref roundCancellationTokenSource);
            }
        }

        #region Scriptables

        [Scriptable]
        public void StartRound()
        {
            // Outside GuildWar mode nothing is spawned and roundCancellationTokenSource stays
            // null.
            if (gameplay != null && gameplay.GameMode == GameMode.GuildWar)
            {
                // Respawn tasks link to this token, so cancelling it stops every respawn started
                // during the round.
                roundCancellationTokenSource = new CancellationTokenSource();
                var spawnedEnemies = new List<GameObject>();

                foreach (var spawnInfo in spawnInfos)
                {
                    var spawned = PlayerPartySpawner.SpawnPlayerCharacter(spawnInfo, true, null);
                    spawnedEnemies.Add(spawned.GameObject);
                    spawned.wakeUpTransmitter = this;
                    spawned.Health.DeathEvent += SpawnedCharacterDeathEvent;
                }

                if (InitialFormation != null)
                {
                    // Only the initial spawn uses the formation; respawns use RespawnSpawnPoint.
                    PlayerPartySpawner.TeleportToFormation(InitialFormation, spawnedEnemies);
                }

                hud.GuildWarLivesChanged(Faction.IsAllyWithPlayer(), NumberOfLives);
                PartySpawnedEvent?.Invoke(this, new PlayerPartySpawnedEventArgs { SpawnedCharacters = spawnedEnemies });
                // Subscribed only once a round is running; removed when a same-round spawner runs
                // out of lives, or on stop.
                fightManager.GiveUpOverrideEvent += this.PlayerGiveUp;
            }
        }

        [Scriptable]
        public void WakeUp()
        {
            ShouldWakeUp = true;
        }

        #endregion
        #region Props

        /// <summary>
        /// A pool shared by all characters of this spawner, not per character. Example: three
        /// heroes with 9 lives are defeated on the ninth death in total, whichever heroes died.
        /// </summary>
        public int NumberOfLives { get; set; } = 9;

        public Time RespawnDelay { get; set; } = Time.FromSeconds(5);

        private List<CharacterSpawnInfo> spawnInfos = new List<CharacterSpawnInfo>();

        /// <summary>
        /// Keyed by the dead character's SpawnInfo, so counts add up across that slot's respawns.
        /// </summary>
        [TemplateIgnore(true)]
        public Dictionary<CharacterSpawnInfo, int> DeadCharactersCount { get; private set; } = new Dictionary<CharacterSpawnInfo, int>();

        public bool InitialRound { get; set; }

        /// <summary>
        /// Picks the "Round{n}" loadout or the opponent list entry, and decides which spawners
        /// react to AnyOutOfLivesEvent.
        /// </summary>
        public int RoundNumber { get; set; }

        public PlayerPartySpawnerComponent PlayerPartySpawner { get; set; }

        public FactionComponent Faction { get; set; }

        public FormationZoneComponent InitialFormation { get; set; }

        /// <summary>
        /// When null, a respawned character is not teleported or turned and stays where the spawner
        /// put it.
        /// </summary>
        public GameObject RespawnSpawnPoint { get; set; }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool ShouldWakeUp
        {
            get
            {
                return shouldWakeUp;
            }
            // WakeUpEvent fires only on a false-to-true change; setting true while already true
            // raises nothing.
            set
            {
                if (value == true && shouldWakeUp == false)
                {
                    WakeUpEvent?.Invoke(this, EventArgs.Empty);
                }
                shouldWakeUp = value;
            }
        }

        #endregion
        #region Methods

        private void FocusFireTargetChanged(object sender, MainCharacterControlsComponent.FocusFireEventArgs e)
        {
            // Keeps the first ITargetable on the focused object, or null when focus is cleared.
            this.savedFocusTarget = e.Focus?.Components.OfType<ITargetable>().FirstOrDefault();
        }

        private void SpawnedCharacterDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            var health = sender as HealthComponent;
            // Unhooked first so each spawned instance is counted once; a respawned instance is
            // hooked afresh in RespawnCharacter.
            health.DeathEvent -= this.SpawnedCharacterDeathEvent;

            // Once the round is cancelled, deaths no longer spend lives, raise CharacterDeathEvent
            // or trigger respawns.
            if(roundCancellationTokenSource.IsCancellationRequested)
                return;

            var character = health.GetComponent<CharacterComponent>();

            if(!DeadCharactersCount.ContainsKey(character.SpawnInfo))
            {
                DeadCharactersCount.Add(character.SpawnInfo, 0);
                
            }

            DeadCharactersCount[character.SpawnInfo] += 1;
            CharacterDeathEvent?.Invoke(this, new CharacterDeathEventArgs { Character = health.GameObject, DeathCount = DeadCharactersCount[character.SpawnInfo] });
            // Example: with 2 lives left a death leaves 1 and schedules a respawn; with 1 left it
            // leaves 0 and calls Defeat without respawning.
            NumberOfLives--;

            if (NumberOfLives > 0)
            {
                // Not awaited, so the death handler returns at once while the respawn waits out
                // its delay.
                MoreAsync.FireAndForgetTask(RespawnCharacterTask(character));
            }
            else
            {
                Defeat();
            }

            // Runs in both branches, so the HUD also shows the final count after defeat.
            hud.GuildWarLivesChanged(Faction.IsAllyWithPlayer(), NumberOfLives);
        }

        private void Defeat()
        {
            // The routed event goes out before the instance event, so OutOfLivesOnAnySpawner can
            // cancel rounds before OutOfLivesEvent subscribers run.
            World.RaiseEvent<AnyOutOfLivesEventArgs>(GuildWarSpawnerComponent.AnyOutOfLivesEvent, new AnyOutOfLivesEventArgs { GuildWarSpawner = this});
            OutOfLivesEvent?.Invoke(this, EventArgs.Empty);
        }

        private async Task RespawnCharacterTask(CharacterComponent character)
        {
            // Cancelling either the fight or the round aborts the respawn; the linked source is
            // disposed once it ends.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(fightManager.FightCancellationToken, roundCancellationTokenSource.Token))
            {
                await RespawnCharacter(cts.Token, character.SpawnInfo);
            }
        }

        private async Task RespawnCharacter(CancellationToken ct, CharacterSpawnInfo spawnInfo)
        {
            if (RespawnDelay > Time.Zero)
            {
                await Task.Delay((int)RespawnDelay.Milliseconds, ct);
                // Task.Delay throws on cancellation; this also stops a respawn whose token was
                // cancelled as the delay ended.
                ct.ThrowIfCancellationRequested();
            }

            var character = await PlayerPartySpawner.SpawnPlayerCharacterAsync(ct, spawnInfo, false, null);

            // If cancellation arrived during spawning, the new object is destroyed before throwing
            // so no character outlives the round.
            if (ct.IsCancellationRequested)
            {
                character?.Destroy();
                ct.ThrowIfCancellationRequested();
            }

            var characterComp = character.GetComponent<CharacterComponent>();
            characterComp.wakeUpTransmitter = this;
            // The new instance is hooked so its death spends a life and can respawn again.
            characterComp.Health.DeathEvent += SpawnedCharacterDeathEvent;

            // The player's focus target passes on only while its object is not disposed and it is
            // not dead.
            if (savedFocusTarget != null && !savedFocusTarget.GameObject.IsDisposed() 
                && !savedFocusTarget.IsDead)
            {
                characterComp.TargetPickedByPlayer = savedFocusTarget;
            }

            if (RespawnSpawnPoint != null)
            {
                characterComp.TeleportCharacter(RespawnSpawnPoint.WorldPosition, false);
                characterComp.FaceCharacterInADirection(RespawnSpawnPoint.Front);

                // Only a player-controlled character moves the main top-down camera after
                // teleporting.
                if (characterComp.IsPlayer)
                {
                    World.EnumerateActiveComponents<TopDownCameraComponent>().FirstOrDefault(x => x.MainTopDownCamera)?.UpdateCameraPosition(false);
                }
            }

            CharacterRespawnedEvent?.Invoke(this, new CharacterSpawnedEventArgs { Character = character});
        }

        private void OutOfLivesOnAnySpawner(IRoutedEventNode sender, AnyOutOfLivesEventArgs e)
        {
            // Matches this spawner too, so the one that ran out also cancels its own pending
            // respawns; other rounds are unaffected.
            if(e.GuildWarSpawner.RoundNumber == this.RoundNumber)
            {
                if (roundCancellationTokenSource != null && !roundCancellationTokenSource.IsCancellationRequested)
                    roundCancellationTokenSource.Cancel();

                fightManager.GiveUpOverrideEvent -= this.PlayerGiveUp;
            }
        }

        /// <summary>
        /// A give-up defeats only the player's side; an enemy spawner ignores it.
        /// </summary>
        private void PlayerGiveUp(object sender, EventArgs args)
        {
            if(Faction.IsPlayerFaction)
            {
                Defeat();
            }
        }

        private void InitSpawnInfo()
        {
            // Without GuildWar mode, a MissionComponent level descriptor and a profile, spawnInfos
            // stays empty and StartRound spawns nothing.
            if (gameplay != null && gameplay.GameMode == GameMode.GuildWar)
            { 
                LevelDescriptor currentLevelDescriptor = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;
                PlayerProfileComponent profile = World.GetProfile();

                if (currentLevelDescriptor != null && profile != null)
                {
                    if (Faction.IsPlayerFaction)
                    {
                        // The loadout name combines level type, scenario, mission and a round tag;
                        // RoundNumber 2 gives "Round2".
                        var loadoutName = profile.MakeLoadoutName(currentLevelDescriptor.LevelType, currentLevelDescriptor.Scenario, currentLevelDescriptor.Mission, $"Round{RoundNumber}");
                        var loadout = profile.GetLoadout(loadoutName);
                        var loadoutHero = profile.GetLoadoutHero(loadoutName);

                        // The leader is the hero at LeaderTraitIdx; an index out of range gives a
                        // null leader id.
                        var leaderId = loadoutHero.ElementAtOrDefault(loadout.LeaderTraitIdx)?.HeroID;

                        for (int i = 0; i < loadoutHero.Count; i++)
                        {
                            var heroDef = loadoutHero[i];

                            // Empty hero slots are skipped, so they spawn nothing.
                            if (heroDef != null)
                            {
                                // Skill-up keys are enum member names parsed into
                                // SkillHudPositionId; Enum.Parse throws ArgumentException on a
                                // name that is not defined.
                                spawnInfos.Add(CharacterSpawnInfo.CreateSpawnInfo(heroDef.HeroID,
                                    heroDef.Star, heroDef.Level,
                                    heroDef.Gear.Where(x => x != null).ToList(),
                                    heroDef.Skillups.ToDictionary(x => (SkillComponent.SkillHudPositionId)Enum.Parse(typeof(SkillComponent.SkillHudPositionId), x.Key), x => x.Value.Level)
                                    , leaderId, 0, heroDef.UniqueID, new Credential(), false, profile.CurrentClanBonus, outfit: heroDef.Outfit));
                            }
                        }
                    }
                    else
                    {
                        // The opponent list is indexed by RoundNumber, so an index past its end
                        // throws.
                        var leaderId = profile.GuildWarOpponentSpawnInfoList[RoundNumber].Champions.ElementAtOrDefault(profile.GuildWarOpponentSpawnInfoList[RoundNumber].LeaderTraitIdx)?.Hero.HeroID;

                        for (int i = 0; i < profile.GuildWarOpponentSpawnInfoList[RoundNumber].Champions.Count; i++)
                        {
                            var champ = profile.GuildWarOpponentSpawnInfoList[RoundNumber].Champions[i];

                            // Enemies use the selected arena opponent's clan bonus instead of the
                            // player's current one.
                            spawnInfos.Add(CharacterSpawnInfo.CreateSpawnInfo(champ.Hero.HeroID,
                                  champ.Hero.Star, champ.Hero.Level,
                                  champ.GearList,
                                  champ.Hero.Skillups.ToDictionary(x => (SkillComponent.SkillHudPositionId)Enum.Parse(typeof(SkillComponent.SkillHudPositionId), x.Key), x => x.Value.Level)
                                  , leaderId, 0, champ.Hero.UniqueID, new Credential(), false, profile.SelectedArenaOpponentClanBonus, outfit: champ.Outfit));
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Set only through focus-fire events on the player's faction and read on each respawn.
        /// </summary>
        private ITargetable savedFocusTarget = null;
        private bool shouldWakeUp = false;
        /// <summary>
        /// Created by StartRound, cancelled when a same-round spawner runs out of lives, and
        /// cancelled and disposed in OnStop.
        /// </summary>
        private CancellationTokenSource roundCancellationTokenSource;
        private FightManagerComponent fightManager;
        private GameplayComponent gameplay;
        private HudComponent hud;
        private MainCharacterControlsComponent mainCharacterControls;
    }
}
