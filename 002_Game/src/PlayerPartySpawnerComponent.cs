/*
 * Spawns a party of player-controlled champions and manages how they arrive in the level. OnStart
 * resolves the global components and the party faction, then creates or reuses the player camera.
 * OnPostStart can spawn the party from the mission loadout in the player profile, or from the
 * default hero or outfit IDs when there is no mission or profile. Each character passes through
 * GetNumberSpawned, PreparePlayerCharacter, a character-pool fetch and FinalizePlayerCharacter.
 * The batch is then placed in formation, given spawn animations and announced through
 * PlayerPartySpawnedEvent. The recorded spawn infos let RespawnPlayerParty rebuild the party
 * later, and scriptable helpers teleport the party or end spawn animations.
 */
using Ixtarex.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
using System.Threading.Tasks;
using Game.RigAnimations;
using System.Collections;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	/// <summary>
	/// The component is handed to every spawned character as its wake-up transmitter, so characters
	/// can observe WakeUpEvent through it.
	/// </summary>
	[Component("Util/Player Party Spawner")]
    [Scriptable]
	public class PlayerPartySpawnerComponent : Component, IWakeUpTransmitter, IFastAccess
	{
		/// <summary>
		/// Selects how DefaultCharacterID is read in default spawns and which choices
		/// HeroID_StringValues offers: outfit IDs when true, hero IDs when false.
		/// </summary>
		public bool UseOutfitIDs { get; set; }

		[VisibleIf("UseOutfitIDs")]
		public Element DefaultOutfitCharacterElement { get; set; }

		[VisibleIf("UseOutfitIDs")]
		public int DefaultOutfitLevel { get; set; }

        /// <summary>
        /// Entries are hero IDs or outfit IDs, depending on UseOutfitIDs. Empty entries, such as
        /// the "(None)" choice, are skipped. In the hero-ID path, the first entry becomes the
        /// leader hero ID for every default character.
        /// </summary>
        [Choice("HeroID_StringValues")]
        public List<string> DefaultCharacterID { get; set; } = new List<string>();
		/// <summary>
		/// Star and level are one-based here and are turned into zero-based values by subtracting 1
		/// at spawn time, so the default star 1 becomes zero-based 0.
		/// </summary>
		public int DefaultCharacterStar { get; set; } = 1;
		public int DefaultCharacterLevel { get; set; } = 1;
		/// <summary>
		/// Assigned to every skill HUD position up to Ultimate when characters spawn from the
		/// defaults rather than from a loadout.
		/// </summary>
		public int DefaultSkillUp { get; set; } = 1;
		public float AggroRange { get; set; } = -1;
		/// <summary>
		/// GetNumberSpawned compares the count of living champions against this value with
		/// equality, and only for initial spawns.
		/// </summary>
		public int MaximumNumberOfCharactersInParty { get; set; } = 4;
		/// <summary>
		/// Indexed by the number of living champions and clamped to the last entry. With three
		/// positions and a slot index of 5, index 2 is used.
		/// </summary>
		public List<GameObject> SpawnPositions { get; set; } = new List<GameObject>();

		/// <summary>
		/// When set, each spawned batch is teleported into this zone's formation right after
		/// spawning, before any spawn animation starts.
		/// </summary>
		[Scriptable]
		public FormationZoneComponent SpawnFormationZone { get; set; }

		[FileName("*.tx", "*.*")]
		public string PlayerCameraTemplate { get; set; } = "Templates/camera/playercamera.tx";

		[FileName("*.tx", "*.*")]
		public string PlayerVisualTemplate { get; set; } = "Templates/characters/common/playervisual.tx";

		/// <summary>
		/// The top-down camera snaps to this object with a zero transition time, but only when the
		/// world is not the server.
		/// </summary>
		public GameObject DefaultCameraTransform { get; set; }

		/// <summary>
		/// Spawned characters start with neutral AI. WakeUpRange and WakeUpOnAnyPlayerAction are
		/// only written to their blackboards when this is true.
		/// </summary>
		public bool StartNeutral { get; set; } = false;
		public bool SpawnOnStart { get; set; } = true;

		public string PlayerName { get; set; } = string.Empty;

		[TemplateIgnore, Browsable(false)]
		public bool ShouldWakeUp
		{
			get { return shouldWakeUp; }
			set
			{
				// WakeUpEvent fires only on a false-to-true change, so setting true twice raises
				// it once. The event is raised before the field is updated, so handlers that read
				// ShouldWakeUp still see false.
				if (value && shouldWakeUp == false)
				{
					WakeUpEvent?.Invoke(this, EventArgs.Empty);
				}

				shouldWakeUp = value;
			}
		}

		/// <summary>
		/// Each path creates one AI on every spawned character, in list order.
		/// </summary>
		[FileName("All", "*.tx")]
		public List<string> PlayerAIPaths { get; set; } = new List<string>() { "AI/basic_ai.tx", "AI/touchcontrol_ai.tx" };

		[TemplateIgnore, Browsable(false)]
		public bool PVECharacter { get; set; }

		/// <summary>
		/// Filled in OnStart with the first active player faction when left unset. It is used both
		/// to count living champions for slot indices and as the faction given to each spawned
		/// character.
		/// </summary>
		public FactionComponent PartyFaction { get; set; }

		/// <summary>
		/// Only a spawner with this flag attaches characters to the main character manager, toggles
		/// automode and adds summoner skills, and only on an offline client that is not simulating
		/// multiplayer.
		/// </summary>
		public bool MainPlayerPartySpawner { get; set; }

		/// <summary>
		/// A negative value means no wake-up range is written to the blackboard.
		/// </summary>
		[VisibleIf("StartNeutral")]
		public float WakeUpRange { get; set; } = -1;

		[VisibleIf("StartNeutral")]
		public bool WakeUpOnAnyPlayerAction { get; set; }

		/// <summary>
		/// Morpheme spawn index passed to PlaySpawnAnim. -1 means no spawn animation is played.
		/// </summary>
		public int SpawnAnimationToUse { get; set; } = -1;

		/// <summary>
		/// When greater than zero, spawned characters and their drones stay disabled until
		/// DelaySpawnAnimation re-enables them and starts the animations.
		/// </summary>
		public Time SpawnAnimationDelay { get; set; } = Time.Zero;

        public bool UseFigurineSpawn { get; set; }

        /// <summary>
        /// Manual figurine spawns are held in figurineSpawns until StartManualFigurineSpawn resumes
        /// them.
        /// </summary>
        [VisibleIf("UseFigurineSpawn")]
        public bool ManualFigurineSpawn { get; set; }

        [VisibleIf("UseFigurineSpawn"), FileName("All", "*.tx,*.bdae")]
        public string FigurineSpawnAnimationTemplate { get; set; } = "Templates/characters/common/platform_drop_ctrl.tx";

        [FileName("All", "*.tx,*.bdae"), VisibleIf("UseFigurineSpawn")]
        public string FigurineSpawnBaseTemplate { get; set; } = "Templates/environments/figurine/figurine_base_trash_01.tx";

        [Sound, VisibleIf("UseFigurineSpawn")]
        public string FigurineSpawnSound { get; set; } = "sfx_champion_spawn_rock-pedestal";

        /// <summary>
        /// Multiplied by the slot index plus one. With the default 0.2 s, the character in slot 2
        /// waits 0.6 s, which staggers the party.
        /// </summary>
        [VisibleIf("UseFigurineSpawn")]
        public Time FigurineSpawnDelay { get; set; } = Time.FromSeconds(0.2f);

        [VisibleIf("UseFigurineSpawn")]
        public Time FigurineSpawnPoseTimerBonus { get; set; } = Time.Zero;

        public bool PlaySpawnVO { get; set; } = true;

        /// <summary>
        /// Stored in World.TemporaryCache under a fixed key rather than on the component, so every
        /// spawner in the same world reads and writes one shared value. It reads "Player" when
        /// unset.
        /// </summary>
        [Scriptable, TemplateIgnore, Browsable(false)]
        public string FactionToUseInMultiplayer
        {
            get { return World.TemporaryCache.GetData("FactionToUseInMultiplayer", "Player"); }
            set { World.TemporaryCache.SetData("FactionToUseInMultiplayer", value); }
        }

        [Scriptable, TemplateIgnore, Browsable(false)]
        public string CharacterToUseInMultiplayer
        {
            get { return World.TemporaryCache.GetData("CharacterToUseInMultiplayer", "Player"); }
            set { World.TemporaryCache.SetData("CharacterToUseInMultiplayer", value); }
        }

		/// <summary>
		/// Builds the editor choices for DefaultCharacterID. "(None)" maps to an empty string,
		/// which the spawn loops skip. Outfit keys are listed in outfit mode and hero IDs
		/// otherwise; each source is checked for null because this can run before OnStart.
		/// </summary>
		private Dictionary<string, string> HeroID_StringValues
		{
			get
			{
				var values = new Dictionary<string, string>();
				values.Add("(None)", "");
				if (UseOutfitIDs)
				{
					if (outfitDataComponent != null)
					{
						outfitDataComponent.Outfits.ForEach(x => values.Add(x.Key, x.Key));
					}
				}
				else
				{
					if (gameDatabase != null)
					{
						// Several Heroes entries can share one HeroID. Grouping keeps one per ID,
						// because Dictionary.Add throws on a duplicate key.
						gameDatabase.Heroes.GroupBy(h => h.HeroID)
							.Select(g => g.First())
							.ForEach(x => values.Add(x.HeroID, x.HeroID));
					}
				}

				return values;
			}
		}
		/// <summary>
		/// Maps "1" to "MaxNumberOfStars" to boxed ints. Level_Values covers levels 1 up to the
		/// maximum level of the highest star.
		/// </summary>
		public static Dictionary<string, object> Star_Values => Enumerable.Range(1, StatsComponent.MaxNumberOfStars).ToDictionary(x => x.ToString(), x => (object)x);
		public static Dictionary<string, object> Level_Values => Enumerable.Range(1, StatsComponent.GetMaxLevelForStar(StatsComponent.MaxNumberOfStars)).ToDictionary(x => x.ToString(), x => (object)x);

		private bool shouldWakeUp = false;
		/// <summary>
		/// Set by SpawnPlayerCamera. It stays null on headless worlds, when the camera step is
		/// skipped, or when no manager exists and PlayerCameraTemplate is empty. Several methods
		/// below dereference it without a check.
		/// </summary>
		private MainCharacterManagerComponent mainCharacterManager;
		private TacticalModeComponent tacticalModeCmp;
		private NavMeshComponent navMesh;
		private CharacterPoolComponent characterPool;
		private GameDatabase gameDatabase;
		private FormationCalculationComponent formationCalculation;
		private HudComponent hud;
		private OutfitDataComponent outfitDataComponent;

        /// <summary>
        /// Holds only manual figurine spawns, which wait for StartManualFigurineSpawn.
        /// </summary>
        private List<FigurineSpawn> figurineSpawns = new List<FigurineSpawn>(5);
        /// <summary>
        /// Cleared at the start of each SpawnCharacters call and refilled with each successful
        /// spawn. RespawnPlayerParty replays it, and neither arena spawning nor respawning writes
        /// to it.
        /// </summary>
        private List<CharacterSpawnInfo> playerPartySpawnInfo = new List<CharacterSpawnInfo>();

        /// <summary>
        /// The game database and outfit data are resolved at creation rather than in OnStart,
        /// because HeroID_StringValues and the spawn paths depend on them.
        /// </summary>
        protected override void OnCreate()
		{
			base.OnCreate();

			gameDatabase = World.GetGameDatabase();
			outfitDataComponent = World.GetGlobalComponent<OutfitDataComponent>();
		}

		public override void OnStart()
		{
			base.OnStart();

			// The remaining global components are resolved here and are dereferenced later without
			// null checks, for example navMesh in PreparePlayerCharacter and characterPool in the
			// spawn paths.
			hud = World.GetGlobalComponent<HudComponent>();
			formationCalculation = World.GetGlobalComponent<FormationCalculationComponent>();
			tacticalModeCmp = World.GetGlobalComponent<TacticalModeComponent>();
			navMesh = World.GetGlobalComponent<NavMeshComponent>();
			characterPool = World.GetGlobalComponent<CharacterPoolComponent>();

			if (PartyFaction == null)
				PartyFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.IsPlayerFaction);

			//Don't spawn a player camera if I'm a client during a multiplayer game
			if (PartyFaction.Name == FactionToUseInMultiplayer || World.GetGlobalComponent<Game.MultiplayerComponent>().Enabled == false 
                || (World.Synchronization.IsServer && World.Headless == false))
			{
				// When this step is skipped, mainCharacterManager is never set, so later code that
				// touches it assumes one of these conditions held.
				SpawnPlayerCamera();
			}
		}

        /// <summary>
        /// Runs after every OnStart, so the camera created in OnStart already exists. The camera is
        /// snapped to DefaultCameraTransform here as well, which also covers a manager that was
        /// reused rather than created.
        /// </summary>
        public override void OnPostStart()
        {
            base.OnPostStart();
            if (mainCharacterManager != null)
            {
                var topDown = mainCharacterManager.GetComponent<TopDownCameraComponent>();
                if (topDown != null && DefaultCameraTransform != null && World.IsServer() == false)
                    topDown.TransitionToTarget(DefaultCameraTransform, 0.0f);
            }

            if (SpawnOnStart)
            {
                var currentMission = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;

                // A profile is fetched only when a mission is loaded. Without one, SpawnCharacters
                // takes the default-ID path.
                var playerProfile = currentMission != null ? World.GetProfile() : null;
                SpawnCharacters(playerProfile, true);
            }
        }

        /// <summary>
        /// Spawns only during the action phase; otherwise the list stays empty. A mission together
        /// with a profile selects the loadout path, and anything else selects the default IDs.
        /// FinalizePlayerPartySpawn runs in every case, so PlayerPartySpawnedEvent fires even for
        /// an empty list.
        /// </summary>
        public List<GameObject> SpawnCharacters(PlayerProfileComponent playerProfile, bool initialSpawn)
        {
            playerPartySpawnInfo.Clear();

            var gameplay = World.GetGameplay();
            var currentMission = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;

            var spawnedCharacters = new List<GameObject>();
            if (gameplay != null && gameplay.IsActionPhase)
            {
                if (currentMission != null && playerProfile != null)
                {
                    // The loadout name is built from the mission's level type, scenario and
                    // mission, with an empty suffix.
                    string loadoutName = playerProfile.MakeLoadoutName(currentMission.LevelType, currentMission.Scenario, currentMission.Mission, string.Empty);
                    var loadout = playerProfile.GetLoadout(loadoutName);

                    var loadoutHeroes = playerProfile.GetLoadoutHero(loadoutName);

                    // Replace "my" hero with the lent hero
                    if (playerProfile.SelectedHeroLending != null)
                    {
                        // A team ID of -2 marks the lent-hero slot. The lent hero replaces the
                        // profile's hero at the same index in the hero list, but only when that
                        // index exists in the list.
                        var temporaryFriendHeroIdx = loadout.TeamIds.FindIndex(id => id == -2);
                        if (temporaryFriendHeroIdx != -1 && temporaryFriendHeroIdx < loadoutHeroes.Count)
                        {
                            loadoutHeroes[temporaryFriendHeroIdx] = playerProfile.SelectedHeroLending;
                        }
                    }

					// In the listed story-like modes, the cap is the sum of BattleRatingOverride
					// over the difficulty's loadouts, with null counted as 0, divided by the
					// difficulty's Capacity. Overrides of 1200, null and 1800 with capacity 3 give
					// 3000 / 3 = 1000. Missing level or difficulty data leaves the cap null, so no
					// adjustment is applied.
					int? powerCapPerChampion = null;
					var arenaWinningStreakModifier = null as ArenaWinningStreakStatModifier;

					var gameMode = World.GetGameplay().GameMode;
					switch (gameMode)
					{
						case GameMode.Scenario:
						case GameMode.Defend:
						case GameMode.Chase:
						case GameMode.Escort:
						case GameMode.Prey:
						case GameMode.KillRace:
						case GameMode.Survival:
						case GameMode.MobaScenario:
							{
								var levelData = World.GetGlobalComponent<MissionComponent>()?.GetLevelData(currentMission.LevelType, currentMission.Scenario, currentMission.Mission);
								var difficultyData = levelData?.Difficulties.FirstOrDefault(x => x.Level == currentMission.Difficulty);
								var capPerChampion = difficultyData?.Loadouts.Sum(x => x.BattleRatingOverride ?? 0) / difficultyData?.Capacity;
								powerCapPerChampion = capPerChampion;
							}
							break;

						case GameMode.Arena:
							{
								// In arena mode, one winning-streak modifier built from the
								// profile is shared by every hero in the loadout.
								arenaWinningStreakModifier = new ArenaWinningStreakStatModifier(playerProfile);
							}
							break;

						default:
							break;
					}

					var metaComponent = World.GetGlobalComponent<MetaComponent>();

                    // Since "lent" skill locks are not shared the self hero ones must be saved
                    playerProfile.ResetSkillLockValues();

                    // Spawn Heroes
                    foreach (var heroInstance in loadoutHeroes)
                    {
                        // Null loadout slots are skipped, and later heroes keep their positions in
                        // the list.
                        if (heroInstance != null)
                        {
							// Only arena mode creates a season bonus, built per hero from that
							// hero's element; other modes pass null.
							var levelTierStatusEffect = GameplaySceneExtentions.GetGameplay(World).GameMode == GameMode.Arena
								? new ArenaSeasonBonusStatModifier(World, true, heroInstance.GetElement()) : null;

							// ElementAtOrDefault gives null when LeaderTraitIdx is out of range,
							// and then no leader ID is passed.
							var leaderTraitHero = loadoutHeroes.ElementAtOrDefault(loadout.LeaderTraitIdx);

	                        // Star and level come from the hero instance already zero-based. Null
	                        // gear entries are dropped. Skill-up keys are parsed from enum names,
	                        // so an unknown name makes Enum.Parse throw. The lent hero receives
	                        // the friend's clan bonus instead of the player's.
	                        var character = SpawnPlayerCharacter(
								heroInstance.HeroID,
								heroInstance.Star,
								heroInstance.Level,
								heroInstance.Gear.Where(x => x != null).ToList(),
								heroInstance.Skillups.ToDictionary(x => (SkillComponent.SkillHudPositionId)Enum.Parse(typeof(SkillComponent.SkillHudPositionId), x.Key), x => x.Value.Level),
								leaderTraitHero?.HeroID,
								initialSpawn,
								heroInstance.SkillLockValues,
								heroInstance.Instance,
								isOnline: false,
								clanBonus: (playerProfile.SelectedHeroLending == heroInstance) ? playerProfile.SelectedFriendClanBonus : playerProfile.CurrentClanBonus,
								arenaWinningStreak: arenaWinningStreakModifier,
								arenaSeasonBonus: levelTierStatusEffect,
								outfit: heroInstance.Outfit);

                            // SpawnPlayerCharacter returns null when the ID is empty, the party is
                            // full, the hero data is missing or the hero cannot be used in combat.
                            // Such heroes are left out of both lists.
                            if (character != null)
                            {
                                spawnedCharacters.Add(character.GameObject);
                                playerPartySpawnInfo.Add(character.SpawnInfo);

								// cap the character based on the battle rating of the entire loadout
								if (powerCapPerChampion.HasValue)
								{
									// The ratio is the hero's battle rating divided by the cap;
									// 1500 against a cap of 1000 gives 1.5. The last table entry,
									// in table order, whose BRDifference is at most 1.5 is chosen,
									// or null when none qualifies. An existing adjustment
									// component is reused instead of adding a second one.
									float baseBRRatio = 1.0f * playerProfile.GetChampionBattleRating(heroInstance) / powerCapPerChampion.Value;
									var combatAdjustments = gameDatabase.BRCombatAdjustments.LastOrDefault(x => x.BRDifference <= baseBRRatio);

									var cmp = character.GetComponent<CharacterBattleRatingCombatAdjustmentComponent>()
										?? character.GameObject.AddComponent<CharacterBattleRatingCombatAdjustmentComponent>();
									cmp.CombatAdjustment = combatAdjustments;
								}
                            }
                        }
                    }


                }
                else
                {
                    // Every HUD position whose enum value is at or below Ultimate maps to
                    // DefaultSkillUp. Distinct guards against enum names that share a value, which
                    // would make ToDictionary throw on a duplicate key.
                    var skillUps = Enum.GetValues(typeof(SkillComponent.SkillHudPositionId))
                        .Cast<SkillComponent.SkillHudPositionId>()
                        .Where(y => y <= SkillComponent.SkillHudPositionId.Ultimate)
                        .Distinct()
                        .ToDictionary(y => y, y => DefaultSkillUp);

                    // Shared by both default branches. It converts the one-based defaults to
                    // zero-based values, gives no gear and no skill locks, and records each
                    // success in both result lists.
                    Action<string, string, OutfitDef> spawnCharacter = (heroID, leaderHeroID, outfitDef) =>
                    {
                        var character = SpawnPlayerCharacter(heroID, DefaultCharacterStar - 1, DefaultCharacterLevel - 1, null, skillUps, leaderHeroID, initialSpawn, 0, outfit: outfitDef);

                        if (character != null)
                        {
                            spawnedCharacters.Add(character.GameObject);
                            playerPartySpawnInfo.Add(character.SpawnInfo);
                        }
                    };

                    if (UseOutfitIDs)
                    {
                        foreach (var outfitID in DefaultCharacterID)
                        {
                            if (string.IsNullOrEmpty(outfitID)) continue;

                            var outfitDef = new OutfitDef() { OutfitID = outfitID };
                            // The outfit level is stored only for DefaultOutfitCharacterElement,
                            // and FinalizePlayerCharacter later reads it back using the spawned
                            // character's element.
                            outfitDef.SetLevel(DefaultOutfitCharacterElement, DefaultOutfitLevel);

                            // The hero is found from the outfit ID prefix before the first '_'
                            // plus the configured element, so "knight_gold" matches a hero ID
                            // starting with "knight". An ID without '_' or with no matching hero
                            // throws here.
                            var heroID = gameDatabase.Heroes.FirstOrDefault(x => x.HeroID.StartsWith(outfitID.Substring(0, outfitID.IndexOf('_'))) && x.Element == DefaultOutfitCharacterElement).HeroID;

                            spawnCharacter(heroID, null, outfitDef);
                        }
                    }
                    else
                    {
                        foreach (var id in DefaultCharacterID)
                        {
                            if (string.IsNullOrEmpty(id)) continue;

                            // The leader is always the first configured ID. If that entry is
                            // empty, the leader ID is empty and FinalizePlayerCharacter skips the
                            // leader setup.
                            spawnCharacter(id, DefaultCharacterID[0], null);
                        }
                    }
                }
            }

            // Runs even when nothing spawned, so listeners are always notified once per call.
            FinalizePlayerPartySpawn(spawnedCharacters);

            return spawnedCharacters;
        }

        /// <summary>
        /// Applies formation first, then spawn animations, immediately or after a delay, and then
        /// raises PlayerPartySpawnedEvent. With a delay, the event fires while the characters are
        /// still disabled.
        /// </summary>
        private void FinalizePlayerPartySpawn(List<GameObject> spawnedCharacters)
        {
            if (spawnedCharacters.Count > 0)
            {
                if (SpawnFormationZone != null)
                {
                    TeleportToFormation(SpawnFormationZone, spawnedCharacters);
                }

                Action spawnAnimAction = () =>
                {
                    spawnedCharacters.ForEach(x => PlaySpawnAnim(SpawnAnimationToUse, x.GetComponent<CharacterComponent>()));
                };

                // Characters and their drones are disabled now, and DelaySpawnAnimation re-enables
                // them. The task runs unawaited with the component's CancellationToken, so a
                // cancellation during the delay leaves them disabled.
                if (SpawnAnimationDelay > Time.Zero)
                {
                    spawnedCharacters.ForEach(x =>
                    {
                        x.Enabled = false;
                        var drone = x.GetComponent<DroneSpawnerComponent>();
                        if (drone?.DroneObject != null)
                            drone.DroneObject.Enabled = false;
                    });

                    MoreAsync.FireAndForgetTask(DelaySpawnAnimation(SpawnAnimationDelay, spawnedCharacters, spawnAnimAction, CancellationToken));
                }
                else
                {
                    spawnAnimAction();
                }
            }

            EmitPlayerPartySpawned(spawnedCharacters);
        }

		/// <summary>
		/// Public so that other code can announce a party it spawned by its own means.
		/// </summary>
		public void EmitPlayerPartySpawned(List<GameObject> characters)
		{
			PlayerPartySpawnedEvent?.Invoke(this, new PlayerPartySpawnedEventArgs() { SpawnedCharacters = characters });
		}

		[Scriptable]
		public event EventHandler WakeUpEvent;

		[Scriptable]
		public event EventHandler<PlayerPartySpawnedEventArgs> PlayerPartySpawnedEvent;

        /// <summary>
        /// Used by PVP arena
        /// </summary>
		public async Task<List<GameObject>> SpawnArenaOpponent(CancellationToken ct, string playerName, LoadoutHeroCollection arenaSpawnInfoList, ClanBonus clanBonus)
        {
			// Arena opponent spawn: champions are fetched one at a time through the async pool
			// path. It neither records spawn infos, plays spawn animations nor raises
			// PlayerPartySpawnedEvent.
			this.PlayerName = playerName;

			var gameplay = World.GetGameplay();
            var currentMission = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;

            var spawnedCharacters = new List<GameObject>();
            if (gameplay != null && gameplay.IsActionPhase)
            {
                if (currentMission != null && currentMission.LevelType == LevelType.Arena)
                {
					// The leader is read from the opponent's own loadout, and an out-of-range
					// index yields no leader.
					var leaderTraitHero = arenaSpawnInfoList.Champions.ElementAtOrDefault(arenaSpawnInfoList.LeaderTraitIdx);

                    // Spawn Heroes
                    foreach (var heroHolder in arenaSpawnInfoList.Champions)
                    {
                        // initialSpawn is true, so the party cap applies. The season bonus is
                        // built with false, unlike the player's, and no winning-streak modifier is
                        // passed.
                        var gameObject = await SpawnPlayerCharacterAsync(ct, heroHolder.Hero.HeroID, heroHolder.Hero.Star, heroHolder.Hero.Level, heroHolder.GearList,
                            heroHolder.Hero.Skillups.ToDictionary(x => (SkillComponent.SkillHudPositionId)Enum.Parse(typeof(SkillComponent.SkillHudPositionId), x.Key), x => x.Value.Level), leaderTraitHero?.Hero.HeroID, true,
                            heroHolder.Hero.SkillLockValues, heroHolder.Hero.Instance, clanBonus: clanBonus, arenaSeasonBonus: new ArenaSeasonBonusStatModifier(World, false, heroHolder.Hero.GetElement()), outfit: heroHolder.Outfit);

						// Checked after each champion, so champions spawned before a cancellation
						// remain in the world.
						ct.ThrowIfCancellationRequested();

						if (gameObject != null)
						{
							// Objects stay disabled until the formation step. Without a
							// SpawnFormationZone, they are returned still disabled.
							gameObject.Enabled = false;
							spawnedCharacters.Add(gameObject);
						}
					}

                    if (SpawnFormationZone != null)
                    {
                        spawnedCharacters.ForEach(x => x.Enabled = true);
                        TeleportToFormation(SpawnFormationZone, spawnedCharacters);
                    }
                }
                else
                {
                    // Fallback for non-arena levels: the defaults are spawned synchronously, with
                    // initialSpawn left at its default of true.
                    foreach (var id in DefaultCharacterID)
                    {
                        if (string.IsNullOrEmpty(id)) continue;

                        var skillUps = Enum.GetValues(typeof(SkillComponent.SkillHudPositionId))
                            .Cast<SkillComponent.SkillHudPositionId>()
                            .Where(y => y <= SkillComponent.SkillHudPositionId.Ultimate)
                            .Distinct()
                            .ToDictionary(y => y, y => DefaultSkillUp);

                        var character = SpawnPlayerCharacter(id, DefaultCharacterStar - 1, DefaultCharacterLevel - 1, null, skillUps, DefaultCharacterID[0]);

                        if (character != null)
                        {
                            spawnedCharacters.Add(character.GameObject);
                        }
                    }

                    if (SpawnFormationZone != null)
                    {
                        TeleportToFormation(SpawnFormationZone, spawnedCharacters);
                    }
                }
            }

            return spawnedCharacters;
        }

        /// <summary>
        /// Replays the spawn infos from the last SpawnCharacters call with initialSpawn false. This
        /// bypasses the party cap and sets DisableSkillPooling, and slot indices follow however
        /// many champions are still alive.
        /// </summary>
        public List<GameObject> RespawnPlayerParty()
        {
            var spawnedCharacters = new List<GameObject>();

            foreach (var spawnInfo in playerPartySpawnInfo)
            {
                var character = SpawnPlayerCharacter(spawnInfo, false);
                if (character != null)
                {
                    spawnedCharacters.Add(character.GameObject);
                }
            }

            FinalizePlayerPartySpawn(spawnedCharacters);
            return spawnedCharacters;
        }

        internal void SetFaction(FactionComponent faction)
        {
            PartyFaction = faction;
        }

        /// <summary>
        /// Reuses the first active MainCharacterManager. Otherwise it creates one from
        /// PlayerCameraTemplate, which must contain that component. Headless worlds return early
        /// and leave the field null.
        /// </summary>
        private void SpawnPlayerCamera()
        {
            if (World.Headless) return;

            mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
            if (mainCharacterManager == null && !string.IsNullOrEmpty(PlayerCameraTemplate))
            {
                var playerCameraObject = World.Root.AddGameObjectFromFile(PlayerCameraTemplate);
                mainCharacterManager = playerCameraObject.GetComponent<MainCharacterManagerComponent>();

                var topDown = mainCharacterManager.GetComponent<TopDownCameraComponent>();
                if (topDown != null)
                {
                    // Marks this as the main top-down camera before it is optionally snapped to
                    // the default transform on non-server worlds.
                    topDown.MainTopDownCamera = true;
                    if (DefaultCameraTransform != null && World.IsServer() == false)
                        topDown.TransitionToTarget(DefaultCameraTransform, 0.0f);
                }
            }
        }

        /// <summary>
        /// Packs the loose arguments into a CharacterSpawnInfo and awaits the async core path.
        /// </summary>
        internal async Task<GameObject> SpawnPlayerCharacterAsync(CancellationToken ct, string heroId, int zeroBasedStar,
            int zeroBasedLevel, List<GearInstance> gear = null, Dictionary<SkillComponent.SkillHudPositionId, int> skillups = null, string leaderHeroId = null,
            bool initialSpawn = true, int skillLockValues = 0, int uniqueID = -1, Ixtarex.OnlinePlatform.Credential playerFedId = default(Ixtarex.OnlinePlatform.Credential),
            bool isOnline = false, string characterName = null, ClanBonus clanBonus = null, ArenaWinningStreakStatModifier arenaWinningStreak = null,
            ArenaSeasonBonusStatModifier arenaSeasonBonus = null, OutfitDef outfit = null)
        {
            var gameObject = await SpawnPlayerCharacterAsync(ct,
                new CharacterSpawnInfo(heroId, zeroBasedStar, zeroBasedLevel, gear, skillups, leaderHeroId, skillLockValues, uniqueID, playerFedId, isOnline, clanBonus, 
				arenaWinningStreak, arenaSeasonBonus, outfit), initialSpawn, characterName);

            return gameObject;
        }

        /// <summary>
        /// Synchronous counterpart of the overload above, returning the character component rather
        /// than the game object.
        /// </summary>
        internal CharacterComponent SpawnPlayerCharacter(string heroId, int zeroBasedStar,
            int zeroBasedLevel, List<GearInstance> gear = null, Dictionary<SkillComponent.SkillHudPositionId, int> skillups = null, string leaderHeroId = null,
            bool initialSpawn = true, int skillLockValues = 0, int uniqueID = -1, Ixtarex.OnlinePlatform.Credential playerFedId = default(Ixtarex.OnlinePlatform.Credential),
            bool isOnline = false, string characterName = null, ClanBonus clanBonus = null, ArenaWinningStreakStatModifier arenaWinningStreak = null, 
			ArenaSeasonBonusStatModifier arenaSeasonBonus = null, OutfitDef outfit = null)
        {
            return SpawnPlayerCharacter(new CharacterSpawnInfo(heroId, zeroBasedStar, zeroBasedLevel, gear, skillups, leaderHeroId, skillLockValues, uniqueID, playerFedId,
                isOnline, clanBonus, arenaWinningStreak, arenaSeasonBonus, outfit), initialSpawn, characterName);
        }

        /// <summary>
        /// Same steps as the synchronous core, but awaits the pool. On cancellation, the fetched
        /// hero is destroyed before the exception is thrown, so no half-configured character is
        /// left behind.
        /// </summary>
        internal async Task<GameObject> SpawnPlayerCharacterAsync(CancellationToken ct, CharacterSpawnInfo characterSpawnInfo, bool initialSpawn = true, string characterName = null)
        {
            int numberOfCharactersSpawned = GetNumberSpawned(characterSpawnInfo, initialSpawn);
            if (numberOfCharactersSpawned < 0)
            {
                return null;
            }
            HeroData heroData;
            GameObject spawnPoint;
            Vector3 spawnPosition;
            Quaternion spawnRotation;
            PreparePlayerCharacter(characterSpawnInfo, numberOfCharactersSpawned, out heroData, out spawnPoint, out spawnPosition, out spawnRotation);

            if (heroData == null)
            {
                return null;
            }

            // Cannot spawn a hero that cannot be used in combat.
            if (!heroData.CanBeUsedInCombat)
            {
                return null;
            }

            // Using character pooling
            GameObject newHero = await characterPool.GetCharacterAsync(heroData.TemplatePath, World.Root, null, spawnPosition, spawnRotation, CreateOptions.WithoutMesh, characterName);
            if (ct.IsCancellationRequested)
            {
                newHero.Destroy();
                ct.ThrowIfCancellationRequested();
            }

            FinalizePlayerCharacter(newHero, characterSpawnInfo, spawnPoint, numberOfCharactersSpawned, initialSpawn);
            return newHero;
        }

        /// <summary>
        /// Returns null when GetNumberSpawned vetoes the spawn, the hero data is missing or the
        /// hero cannot be used in combat; otherwise it returns the configured character.
        /// </summary>
        internal CharacterComponent SpawnPlayerCharacter(CharacterSpawnInfo characterSpawnInfo, bool initialSpawn = true, string characterName = null)
        {
            int numberOfCharactersSpawned = GetNumberSpawned(characterSpawnInfo, initialSpawn);
            if (numberOfCharactersSpawned < 0)
            {
                return null;
            }

            HeroData heroData;
            GameObject spawnPoint;
            Vector3 spawnPosition;
            Quaternion spawnRotation;
            PreparePlayerCharacter(characterSpawnInfo, numberOfCharactersSpawned, out heroData, out spawnPoint, out spawnPosition, out spawnRotation);

            if (heroData == null)
            {
                return null;
            }

            // Cannot spawn a hero that cannot be used in combat.
            if (!heroData.CanBeUsedInCombat)
            {
                return null;
            }

            // Using character pooling
            var newHero = characterPool.GetCharacter(heroData.TemplatePath, World.Root, characterName, spawnPosition, spawnRotation, CreateOptions.WithoutMesh, characterName);

            return FinalizePlayerCharacter(newHero, characterSpawnInfo, spawnPoint, numberOfCharactersSpawned, initialSpawn);
        }

        /// <summary>
        /// Returns -1 to veto a spawn; otherwise it returns the number of living champions in
        /// PartyFaction, which callers use as the slot index. With two alive, the new character
        /// uses slot 2. With the default cap of 4 and four alive, an initial spawn returns -1.
        /// </summary>
        private int GetNumberSpawned(CharacterSpawnInfo characterSpawnInfo, bool initialSpawn)
        {
            if (string.IsNullOrEmpty(characterSpawnInfo.HeroID))
            {
                return -1;
            }

            var numberOfCharactersSpawned = PartyFaction.CharactersInTheFaction.Count(x => x.IsChampion && x.IsDead == false);

            /// Don't spawn any heroes if you have the number of character specified in MaximumNumberOfCharactersInParty. This is to prevent going past the max # of characters
            if (initialSpawn && numberOfCharactersSpawned == MaximumNumberOfCharactersInParty)
            {
                return -1;
            }

            return numberOfCharactersSpawned;
        }

        /// <summary>
        /// The hero data may be null, and callers must check it. Without spawn positions, the
        /// character lands at the navmesh ground point nearest the origin with identity rotation.
        /// </summary>
        private void PreparePlayerCharacter(CharacterSpawnInfo characterSpawnInfo, int numberOfCharactersSpawned, out HeroData heroData, out GameObject spawnPoint, out Vector3 spawnPosition, out Quaternion spawnRotation)
        {
            heroData = gameDatabase.GetHeroData(characterSpawnInfo.HeroID);

            // Determine spawn point
            spawnPoint = SpawnPositions.Count > 0 ? SpawnPositions[GameMath.Min(numberOfCharactersSpawned, SpawnPositions.Count - 1)] : null;

            spawnPosition = navMesh.SafeGroundPositionAt(spawnPoint != null ? spawnPoint.WorldPosition : Vector3.Zero);
            spawnRotation = spawnPoint != null ? spawnPoint.WorldRotation : Quaternion.Identity;
        }

        /// <summary>
        /// The bonus modifiers are present only while FinishCreate and FinishInitialize run, and
        /// are removed right after. Faction, spawn info, stats, gear, skills and AI must be set
        /// before FinishCreate.
        /// </summary>
        private CharacterComponent FinalizePlayerCharacter(GameObject newHero, CharacterSpawnInfo characterSpawnInfo, GameObject spawnPoint, int numberOfCharactersSpawned, bool initialSpawn)
        {
            // Configure the hero
            var character = newHero.GetComponent<CharacterComponent>();
            character.SetFaction(PartyFaction);
            character.SpawnInfo = characterSpawnInfo;
            character.spawnPoint = spawnPoint;
			character.wakeUpTransmitter = this;

            var stats = character.GetComponent<StatsComponent>();
            // Star and level are zero-based here.
            stats.Init(characterSpawnInfo.ZeroBasedStar, characterSpawnInfo.ZeroBasedLevel);

            if (characterSpawnInfo.Gear != null)
            {
                newHero.GetComponent<GearComponent>().Init(characterSpawnInfo.Gear, unstack: false);
            }

            if (characterSpawnInfo.Skillups != null)
            {
                character.SkillManager.SetSkillUps(characterSpawnInfo.Skillups, false);
            }

			if (characterSpawnInfo.ClanBonus != null)
			{
				stats.AddStatModifier(CalculatedStatLevel.PreCombat, characterSpawnInfo.ClanBonus);
			}

			if (characterSpawnInfo.ArenaWinningStreak != null)
			{
				stats.AddStatModifier(CalculatedStatLevel.PreCombat, characterSpawnInfo.ArenaWinningStreak);
			}

			if (characterSpawnInfo.ArenaSeasonBonus != null)
			{
				stats.AddStatModifier(CalculatedStatLevel.PreCombat, characterSpawnInfo.ArenaSeasonBonus);
			}

			if (!string.IsNullOrEmpty(characterSpawnInfo.LeaderHeroID))
            {
                var champComponent = character.GetComponent<LeaderTraitComponent>();
                champComponent.SetLeader(gameDatabase.GetHeroData(characterSpawnInfo.LeaderHeroID));
            }

            // A pooled character gets one new AI per configured path on every spawn.
            foreach (var aiPath in PlayerAIPaths)
            {
                character.AIController.CreateNewAI(aiPath);
            }

            // The skill targeting component is needed only during the action phase.
            character.SkillManager.NeedSkillTargetingComponent = World.GetGlobalComponent<GameplayComponent>().IsActionPhase;

            var voComponent = character.GetComponent<CharacterVOComponent>();
            if (voComponent != null)
            {
                voComponent.PlaySpawnVO = PlaySpawnVO;
            }

            character.DamageKnockbackResistance = 20.0f;
            character.PVECharacter = PVECharacter;
            // Respawned characters, where initialSpawn is false, have skill pooling disabled.
            character.DisableSkillPooling = !initialSpawn;
            if (characterSpawnInfo.Outfit != null)
            {
                var charOutfitComponent = character.GetComponent<CharacterOutfitComponent>();
                if (charOutfitComponent != null)
                {
                    charOutfitComponent.OutfitID = characterSpawnInfo.Outfit.OutfitID;
                    // The outfit level is read for this character's own element, so an OutfitDef
                    // with no level set for that element yields whatever GetLevel returns for it.
                    charOutfitComponent.OutfitLevel = characterSpawnInfo.Outfit.GetLevel(character.Element);
                    charOutfitComponent.UseStatBonus = true;
                }
            }

            if (StartNeutral)
            {
                character.AIController.IsNeutral = true;
                if (WakeUpRange >= 0.0f)
                {
                    character.BlackBoard.AddKnowledge(BlackBoardComponent.Keys.WakeUpRange, WakeUpRange);
                }

                if (WakeUpOnAnyPlayerAction)
                {
                    character.BlackBoard.AddKnowledge(BlackBoardComponent.Keys.WakeUpOnAnyPlayerAction, true);
                }
            }

            // mods and morphemes need to be ready before calling FinalizeCreate
            newHero.FinishCreate(null);

            // Recyclable components finish initialization only after FinishCreate, so they can
            // rely on the created state.
            newHero.AllComponents.OfType<IRecyclableCharacterComponent>().ForEach(x => x.FinishInitialize());

			if (characterSpawnInfo.ClanBonus != null)
			{
				stats.RemoveStatModifier(CalculatedStatLevel.PreCombat, characterSpawnInfo.ClanBonus);
			}

			if (characterSpawnInfo.ArenaWinningStreak != null)
			{
				stats.RemoveStatModifier(CalculatedStatLevel.PreCombat, characterSpawnInfo.ArenaWinningStreak);
			}

			if (characterSpawnInfo.ArenaSeasonBonus != null)
			{
				stats.RemoveStatModifier(CalculatedStatLevel.PreCombat, characterSpawnInfo.ArenaSeasonBonus);
			}

			// The visual is added once per character and skipped when a pooled character already
			// carries one. It starts disabled and is excluded from saving.
			if (!World.Headless && !string.IsNullOrEmpty(PlayerVisualTemplate) && character.PlayerVisual == null)
            {
                var playerVisual = newHero.AddGameObjectFromFile(PlayerVisualTemplate);
                playerVisual.CanSave = false;
                playerVisual.Enabled = false;
                character.PlayerVisual = playerVisual;
            }

            // Configure the main character
            // don't do this for the MOBA server since only the owner should control its party
            if (World.IsClientOffline() && !World.IsSimulateMultiplayer() && MainPlayerPartySpawner)
            {
                // Check if we have already spawned a leader
                if (mainCharacterManager.CharacterFollowed == null)
                {
                    // The first character spawned while nothing is followed becomes the followed
                    // main character.
                    mainCharacterManager.Attach(character);
                }

                // Only the first slot of an initial spawn sets automode. Guild war forces it off,
                // and the cached AutoMode or AutoReplay flags turn it on, except in MOBA, arena
                // and guild war.
                if (initialSpawn && numberOfCharactersSpawned == 0)
                {
                    GameplayComponent gameplay = World.GetGameplay();
                    if (gameplay.GameMode == GameMode.GuildWar)
                    {
                        if (hud.IsAutomodeUnlocked() && hud.IsAutomodeEnabled())
                        {
                            hud.ToggleAutomode();
                        }
                    }

                    if (World.TemporaryCache.GetData("AutoMode", false) ||
                        World.TemporaryCache.GetData("AutoReplay", false))
                    {
                        if (hud.IsAutomodeUnlocked() && !hud.IsAutomodeEnabled() &&
                            gameplay.IsActionPhase &&
                            gameplay.GameMode != GameMode.MobaScenario &&
                            gameplay.GameMode != GameMode.Arena &&
                            gameplay.GameMode != GameMode.GuildWar)
                        {
                            hud.ToggleAutomode();
                        }
                    }
                }

				World.GetGlobalComponent<MultiplayerComponent>().AddSummonerSkills(character);
			}

            // Skill locks are a bitmask keyed to the hero's unique ID. It is stored back into the
            // profile, and each skill below Ultimate is locked according to its own bit.
            if (tacticalModeCmp.Enabled)
            {
                var skillLockValues = characterSpawnInfo.SkillLockValues;

                var profile = World.GetProfile();
                profile?.SetSkillLockValues(characterSpawnInfo.UniqueID, skillLockValues);

                foreach (var skill in character.SkillManager.AllSkills)
                {
                    // Check the skill to see if it's locked
                    if (skill.SkillHudPosition < SkillComponent.SkillHudPositionId.Ultimate)
                        skill.IsSkillLocked = PlayerProfileComponent.IsSkillLocked(skill.SkillHudPosition, skillLockValues);
                }
            }

            character.AggroRange = AggroRange;

            // Try to find a lane
            character.FindBestLane();

            if (UseFigurineSpawn && !string.IsNullOrEmpty(FigurineSpawnAnimationTemplate))
            {
                var animator = character.GetAnimator<CharacterAnimatorComponent>();
                // Example: with a 0.2 s delay, slot 0 waits 0.2 s and slot 3 waits 0.8 s.
                var delay = FigurineSpawnDelay * (numberOfCharactersSpawned + 1);

                var figurineSpawn = new FigurineSpawn(animator, FigurineSpawnAnimationTemplate, FigurineSpawnBaseTemplate, FigurineSpawnSound, character.Element, delay, FigurineSpawnPoseTimerBonus, ManualFigurineSpawn);
                animator.AddRigAnimation(figurineSpawn);
                // FigurineSpawnOverEvent undoes the input and control changes queued below once
                // the animation ends.
                figurineSpawn.AnimationOverEvent += FigurineSpawnOverEvent;

                if (ManualFigurineSpawn)
                    figurineSpawns.Add(figurineSpawn);

                // Queued through World.Context.Post instead of running inline, so inputs, AI and
                // player controls are reset after the current spawn work finishes.
                World.Context.Post(x =>
                {
                    character.Input.ResetInputs(true);
                    character.AIController.ResetAI();
                    if (character.IsPlayer)
                    {
                        World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault()?.UnbindControls();
                    }
                } , null);
            }

            return character;
        }

        /// <summary>
        /// Unsubscribes itself, finds the character from the animator's parent object, resets its
        /// AI and rebinds controls when it is the player.
        /// </summary>
        private void FigurineSpawnOverEvent(object sender, EventArgs e)
        {
            (sender as FigurineSpawn).AnimationOverEvent -= FigurineSpawnOverEvent;
            var character = (sender as FigurineSpawn).CharacterAnimator.GameObject.Parent.GetComponent<CharacterComponent>();
            character?.AIController?.ResetAI();
            if (character != null && character.IsPlayer)
            {
                World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault()?.BindControls();
            }
        }

		/// <summary>
		/// Positions come from the formation calculation for each object, and everyone faces the
		/// zone's front. Objects without a CharacterComponent are skipped. The camera is refreshed
		/// once after all moves.
		/// </summary>
		public void TeleportToFormation(FormationZoneComponent formationZone, IEnumerable<GameObject> characters, int spawnAnim = -1)
		{
			foreach (var gameObj in characters)
			{
				var character = gameObj.GetComponent<CharacterComponent>();
				if (character != null)
				{
					// Teleport people to their positions
					var characterPos = formationCalculation.GetFormationPosition(formationZone, gameObj);
					character.TeleportCharacter(characterPos, false);
					character.RotateCharacter(Quaternion.LookRotation(formationZone.GameObject.Front, Vector3.Up));

					PlaySpawnAnim(spawnAnim, character);
				}
			}

			mainCharacterManager?.GetComponent<TopDownCameraComponent>()?.UpdateCameraPosition(false);
		}

        [Scriptable]
		public void TeleportPartyToFormation(GameObject formationZoneGO, int spawnAnim = -1)
		{
			// Uses the alive characters of the followed character's faction rather than
			// PartyFaction, and does nothing when no character is followed.
			var formationZone = formationZoneGO.GetComponent<FormationZoneComponent>();

            if (mainCharacterManager.CharacterFollowed != null)
            {
                TeleportToFormation(formationZone, mainCharacterManager.CharacterFollowed.Faction.AliveCharactersInTheFaction
                    .Select(x => x.GameObject), spawnAnim);
            }
		}

        [Scriptable]
		public void TeleportParty(Vector3 mainCharacterNewPosition, Vector3 character2Position, Vector3 character3Position, Vector3 character4Position, Vector3 character5Position, int spawnAnim = -1)
		{
			// The followed character goes to the first position. The other living PartyFaction
			// members take the next four positions in enumeration order; any beyond four are not
			// moved. Only moved characters get the spawn animation.
			var charactersToPlaySpawnOn = new List<CharacterComponent>(4);
			if (mainCharacterManager.CharacterFollowed != null)
			{
				mainCharacterManager.CharacterFollowed.TeleportCharacter(mainCharacterNewPosition, false);
				charactersToPlaySpawnOn.Add(mainCharacterManager.CharacterFollowed);
            }

			// Except removes the followed character so it is not teleported twice.
			var charactersToTeleport = PartyFaction.AliveCharactersInTheFaction.Except(mainCharacterManager.CharacterFollowed.Yield()).ToList();

			if (charactersToTeleport.Count > 0)
			{
				charactersToTeleport[0].TeleportCharacter(character2Position, false);
				charactersToPlaySpawnOn.Add(charactersToTeleport[0]);

				if (charactersToTeleport.Count > 1)
				{
					charactersToTeleport[1].TeleportCharacter(character3Position, false);
					charactersToPlaySpawnOn.Add(charactersToTeleport[1]);

					if (charactersToTeleport.Count > 2)
					{
						charactersToTeleport[2].TeleportCharacter(character4Position, false);
						charactersToPlaySpawnOn.Add(charactersToTeleport[2]);

						if (charactersToTeleport.Count > 3)
						{
							charactersToTeleport[3].TeleportCharacter(character5Position, false);
							charactersToPlaySpawnOn.Add(charactersToTeleport[3]);
						}
					}
				}
			}

			if (spawnAnim != -1 && charactersToPlaySpawnOn.Any())
			{
				charactersToPlaySpawnOn.ForEach(x => PlaySpawnAnim(spawnAnim, x));
            }
		}

        [Scriptable]
		public void TeleportPartyToObject(GameObject mainCharacterNewPosition, GameObject character2Position, GameObject character3Position, GameObject character4Position, GameObject character5Position, int spawnAnim = -1)
		{
			// Same as TeleportParty, but each position and facing comes from an object's world
			// position and front direction.
			var charactersToPlaySpawnOn = new List<CharacterComponent>(4);
			//Main character teleport
			if (mainCharacterManager.CharacterFollowed != null)
			{
				mainCharacterManager.CharacterFollowed.TeleportCharacter(mainCharacterNewPosition.WorldPosition, false);
				mainCharacterManager.CharacterFollowed.RotateCharacter(Quaternion.LookRotation(mainCharacterNewPosition.Front, Vector3.Up));
				charactersToPlaySpawnOn.Add(mainCharacterManager.CharacterFollowed);
			}

            var charactersToTeleport = PartyFaction.AliveCharactersInTheFaction.Except(mainCharacterManager.CharacterFollowed.Yield()).ToList();

            //2nd, 3rd, 4th and 5th character teleport
            if (charactersToTeleport.Count > 0)
			{
				charactersToTeleport[0].TeleportCharacter(character2Position.WorldPosition, false);
				charactersToTeleport[0].RotateCharacter(Quaternion.LookRotation(character2Position.Front, Vector3.Up));
				charactersToPlaySpawnOn.Add(charactersToTeleport[0]);

				if (charactersToTeleport.Count > 1)
				{
					charactersToTeleport[1].TeleportCharacter(character3Position.WorldPosition, false);
					charactersToTeleport[1].RotateCharacter(Quaternion.LookRotation(character3Position.Front, Vector3.Up));
					charactersToPlaySpawnOn.Add(charactersToTeleport[1]);

					if (charactersToTeleport.Count > 2)
					{
						charactersToTeleport[2].TeleportCharacter(character4Position.WorldPosition, false);
						charactersToTeleport[2].RotateCharacter(Quaternion.LookRotation(character4Position.Front, Vector3.Up));
						charactersToPlaySpawnOn.Add(charactersToTeleport[2]);

						if (charactersToTeleport.Count > 3)
						{
							charactersToTeleport[3].TeleportCharacter(character5Position.WorldPosition, false);
							charactersToTeleport[3].RotateCharacter(Quaternion.LookRotation(character5Position.Front, Vector3.Up));
							charactersToPlaySpawnOn.Add(charactersToTeleport[3]);
						}
					}
				}
			}

			if (spawnAnim != -1 && charactersToPlaySpawnOn.Any())
			{
				charactersToPlaySpawnOn.ForEach(x => PlaySpawnAnim(spawnAnim, x));
            }
		}

        /// <summary>
        /// Acts only when an index is given and the animator uses morpheme. The character stays
        /// invisible until the IsSpawn tag appears. Its inputs and AI are reset, and player
        /// controls stay unbound until EndSpawnAnimation.
        /// </summary>
        private void PlaySpawnAnim(int spawnAnim, CharacterComponent character)
        {
            var anim = character.GetAnimator<CharacterAnimatorComponent>();
            if (spawnAnim != -1 && anim != null && anim.UseMorpheme)
            {
                anim.SetFloat(MorphemeID.SpawnIndex, spawnAnim);
                anim.CharacterStateIndex = MorphemeCharacterState.Spawn;
                anim.Morpheme.MorphemeUpdateEndEvent += TeleportedCharacterMorphemeUpdateEnd;
                anim.Morpheme.OnDiscreteEvent += TeleportedCharacterMorphemeEvent;

                character.IsInvisible = true;

                character.Input.ResetInputs(true);
                character.AIController.ResetAI();
                if (character.IsPlayer)
                {
                    World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault()?.UnbindControls();
                }
            }
        }

        private void TeleportedCharacterMorphemeUpdateEnd(object sender, EventArgs e)
        {
            var morpheme = sender as MorphemeComponent;
            // The character becomes visible on the first update in which the IsSpawn tag is
            // active, and this handler then unsubscribes.
            if (morpheme.IsTagActive("IsSpawn"))
            {
                morpheme.GameObject.Parent.GetComponent<CharacterComponent>().IsInvisible = false;
                morpheme.MorphemeUpdateEndEvent -= TeleportedCharacterMorphemeUpdateEnd;
            }
        }

        private void TeleportedCharacterMorphemeEvent(object sender, MorphemeEventArgs e)
        {
            //Signal to end "spawn" animation state by calling StartTransition in the master node through CharacterAnimator
            if (e.TrackName == "spawn_done")
            {
                EndSpawnAnimation(sender as MorphemeComponent);
            }
        }

        /// <summary>
        /// Shared by the "spawn_done" event and SkipSpawnAnimation. It detaches both handlers,
        /// returns the animator to gameplay state, resets AI and rebinds player controls.
        /// </summary>
        private void EndSpawnAnimation(MorphemeComponent morpheme)
        {
            morpheme.OnDiscreteEvent -= TeleportedCharacterMorphemeEvent;
            morpheme.MorphemeUpdateEndEvent -= TeleportedCharacterMorphemeUpdateEnd;

            var anim = morpheme.GetComponent<CharacterAnimatorComponent>();
            anim.CharacterStateIndex = MorphemeCharacterState.Gameplay;

            var character = anim.GameObject.Parent.GetComponent<CharacterComponent>();
            character?.AIController?.ResetAI();
            if (character != null && character.IsPlayer)
            {
                World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault()?.BindControls();
            }
        }
        
        [Scriptable]
        public void SkipSpawnAnimation()
        {
            // Ends the spawn animation for every living member of the main manager's player
            // faction whose animator is not in gameplay state.
            if (mainCharacterManager?.playerFaction != null)
            {
                foreach (var character in mainCharacterManager.playerFaction.AliveCharactersInTheFaction)
                {
                    if (!character.Animator.IsGameplay)
                    {
                        EndSpawnAnimation(character.Animator.Morpheme);
                    }
                }
            }
        }

		/// <summary>
		/// The delay is truncated to whole milliseconds. A cancelled token makes Task.Delay throw,
		/// so the characters are never re-enabled.
		/// </summary>
		private async Task DelaySpawnAnimation(Time spawnAnimationDelay, List<GameObject> spawnedCharacters, Action spawnAnimAction, CancellationToken ct)
		{
			await Task.Delay((int)spawnAnimationDelay.Milliseconds, ct);

			ct.ThrowIfCancellationRequested();

			spawnedCharacters.ForEach(x => 
			{
				x.Enabled = true; 
				var drone = x.GetComponent<DroneSpawnerComponent>();
				if(drone?.DroneObject != null)
					drone.DroneObject.Enabled = true;
			});
            spawnAnimAction();
		}

		[Scriptable]
		public void StartManualFigurineSpawn()
		{
            // Each held figurine spawn resumes once, and the list is emptied afterwards.
            figurineSpawns.ForEach(x => x.Resume());
            figurineSpawns.Clear();
		}

		public void StartLevelWithLoadout(string levelPath, string loadoutName)
		{
			var playerProfileComponent = World.GetProfile();

            // Only levelPath is used; the level is loaded through a profile transaction.
            playerProfileComponent.LoadLevelTransaction(LevelArguments.FromFile(levelPath));
		}

		public void StartMOBAGame()
		{
            // Auto-connect is turned off before configuring the client, and multiplayer is started
            // explicitly below.
            World.Client.AutoConnect = false;

			//Hard Coded for MOVA gameserver
			var gsetting = World.Client.Links.FirstOrDefault(x => x.Id == "gs");
			if (gsetting != null && PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.PC)
			{
				var opt = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();

				// On PC, the "gs" link's server location is set by parsing the debug preference's
				// MOBAClientMode as a ServerLocation name.
				gsetting.Settings.ServerLocation = (ClientComponent.ServerLocation)Enum.Parse(typeof(ClientComponent.ServerLocation), opt?.MOBAClientMode);
			}

            var server = World.Client as GameClientComponent;
            // Multiplayer starts only when the client is a GameClientComponent; the world is
            // unpaused either way.
            server?.StartMultiplayer();
            World.Unpause();
        }
    }
}
