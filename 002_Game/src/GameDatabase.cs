/*
 * Loads the game's design workbooks through several DatabaseLoader instances and turns their
 * tables into typed caches: heroes and their stat tables, strengths and recommended gear, buffs,
 * combat equations, skills, loading hints, question marks and social hub data. Each cache is
 * filled only by its loader's TablesChanged handler, and each cache property calls EnsureLoaded on
 * that loader before returning, so readers wait for the data rather than finding it unset. The
 * handlers depend on each other: the champion handler waits for skills before attaching skill data
 * to heroes, the MOBA handler waits for champions, and the first skill load waits for combat data
 * before copying equations into skills. Hero stats are computed by reconfiguring one hidden
 * template character and reading its StatsComponent. Skill description constants are assembled
 * from template constants, skill-ups and evaluated equations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    public class GameDatabase : Component
    {
        /// <summary>
        /// Name pieces for the hero table's indexed columns: strength pairs are read from fields
        /// such as Strength[0].tag and Strength[0].quality, and recommended gear from RecGear[0],
        /// RecGear[1] and so on, as built by GetStrengthKeyIndex and GetRecommandedGearKeyIndex.
        /// </summary>
        private const string STRENGTH_KEY = "Strength";
        private const string STRENGTH_TAG_KEY = "tag";
        private const string STRENGTH_QUALITY_KEY = "quality";
        private const string RECOMMANDED_GEAR_KEY = "RecGear";

        /// <summary>
        /// Hero cache with one bucket per loaded champion workbook, keyed by database.File and then
        /// by HeroID. Lookups such as GetHeroData scan every bucket and return the first match, so
        /// the main champion file and each split file can be reloaded independently without
        /// touching the others' heroes.
        /// </summary>
        private Dictionary<string, Dictionary<string, HeroData>> _heroes = new Dictionary<string, Dictionary<string, HeroData>>();
        /// <summary>
        /// Strength definitions from each champion file's ChampionStrengths table, bucketed by file
        /// like _heroes and searched the same way by GetStrengthData.
        /// </summary>
        private Dictionary<string, Dictionary<string, StrengthData>> _strengthsData = new Dictionary<string, Dictionary<string, StrengthData>>();
        /// <summary>
        /// Stat tables from every sheet of a champion file whose name contains "Stats", keyed by
        /// file and then by sheet name; GetStatsTable searches all buckets.
        /// </summary>
        private Dictionary<string, Dictionary<string, ChampionsStatTableData[]>> _statTables = new Dictionary<string, Dictionary<string, ChampionsStatTableData[]>>();
        /// <summary>
        /// MOBA stat arrays keyed by the StatsTable name in MOBAHeroData; each array is indexed by
        /// star, and at most slots 2 to 5 are filled from the sheet rows.
        /// </summary>
        private Dictionary<string, MOBAChampionsStatTableData[]> _mobaStatTables;
        /// <summary>
        /// Buff rows plus the outfit override clones appended after them; _buffsByCategory is
        /// regrouped from this list on every combat data load.
        /// </summary>
        private List<BuffData> _buffs;
        private Dictionary<string, BuffData[]> _buffsByCategory;
        /// <summary>
        /// General combat equations by ID. PVECombatEquations take precedence for PVE characters,
        /// and MOBACombatEquations replace both in MOBA mode (see GetCombatEquation). All three are
        /// built by ParseEquations.
        /// </summary>
        private Dictionary<string, EquationAndMultipliers> CombatEquations;
        private Dictionary<string, EquationAndMultipliers> PVECombatEquations;
        private Dictionary<string, EquationAndMultipliers> MOBACombatEquations;
        private Dictionary<string, SkillData> _skills;
        /// <summary>
        /// Cache of parsed skill-up rows per skill ID, filled lazily by GetSkillUpData; only
        /// successful loads are stored.
        /// </summary>
        private Dictionary<string, List<SkillUpData>> skillUps = new Dictionary<string, List<SkillUpData>>();
        private GenericListCollection<LoadingHintCensoredData> _loadingHintsCensored;
        private GenericListCollection<LoadingHintData> _loadingHints;
        private Dictionary<string, QuestionMarkData> _questionMarks;
        /// <summary>
        /// Social chest data keyed by sheet name, then by the Level column of that sheet.
        /// </summary>
        private Dictionary<string, Dictionary<int, SocialChestData>> _socialChestsData;
        /// <summary>
        /// Maps the HeroId column of the SpawnHeroData table to its int value.
        /// </summary>
        private Dictionary<string, int> _socialHeroSpawnData;
        private List<SpawnRoomData> _spawnRoomData;
        private List<AdsGuild> _socialHubAdsGuild;
        private Dictionary<string, ImmunityPreset> _immunityPresets;
        private List<BRCombatAdjustment> _BRCombatAdjustments;
        /// <summary>
        /// Minimum and maximum caps per stat type from the StatCaps table, read by IsStatCapped.
        /// </summary>
        private Dictionary<Stats.Type, StatCap> _statCaps;

        /// <summary>
        /// Hidden template character created on demand by CreateBaseCharacter. GetPVEStats and
        /// GetMOBAStats reconfigure this one object on every call, so their calls must not overlap.
        /// </summary>
        private GameObject baseCharacter;
        /// <summary>
        /// Combat-level stat modifier attached to baseCharacter; GetMOBAStats calls Setup on it
        /// with the hero's star and level before computing the final MOBA stats.
        /// </summary>
        private MOBAPlayerStatsCalculator mobaPlayerStatsCalculator;
        /// <summary>
        /// Set in OnStart. GetCombatEquation reads its GameMode to pick the MOBA equation set, and
        /// uses the non-MOBA sets while it is still null.
        /// </summary>
        private GameplayComponent gameplay;

        /// <summary>
        /// One loader per workbook. Each loader's TablesChanged handler is subscribed in
        /// OnCreateThreaded before its load starts.
        /// </summary>
        private DatabaseLoader combatDatabaseLoader = new DatabaseLoader();
        private DatabaseLoader combatEquationsMOBADatabaseLoader = new DatabaseLoader();
        private DatabaseLoader skillsDatabaseLoader = new DatabaseLoader();
        private DatabaseLoader loadingHintsDatabaseLoader = new DatabaseLoader();
        private DatabaseLoader questionMarksDatabaseLoader = new DatabaseLoader();
        private DatabaseLoader socialHUBDatabaseLoader = new DatabaseLoader();
        /// <summary>
        /// Loaders for the entries of SplitChampionDatabases, created in OnCreateThreaded. They
        /// feed the same OnChampionDatabaseChanged handler as the main champion loader, and
        /// EnsureChampionsDatabaseLoaded waits on them.
        /// </summary>
        private List<DatabaseLoader> SplitChampionDatabaseLoader = new List<DatabaseLoader>();

        /// <summary>
        /// Bonus of the local player's clan, captured by RegisterClanBonus; GetPVEStats applies it
        /// only when isMyHero is true.
        /// </summary>
        private ClanBonus clanBonus;
        /// <summary>
        /// Clan component whose ClanBonusUpdated event this component subscribes to;
        /// UnregisterClanBonus detaches from it.
        /// </summary>
        private GameClanComponent clanCmp;

        [FileName("All", "*.level")]
        public List<string> DebugLevelList { get; set; } = new List<string>();

        /// <summary>
        /// Template spawned as baseCharacter. An empty value means no base character is created, so
        /// GetPVEStats and GetMOBAStats leave their ref arguments untouched.
        /// </summary>
        [FileName("All", "*.tx")]
        public string BaseCharacterTemplate { get; set; } = "Templates/meta/StatsCharacter.tx";

        /// <summary>
        /// Consulted only in the editor. When it is false there, the champion handler builds the
        /// character skill list live with CharacterSkillListBakerComponent instead of reading the
        /// baked JSON.
        /// </summary>
        public bool UseBakedCharacterSkillList { get; set; } = true;

        internal DatabaseLoader ChampionsDatabaseLoader { get; private set; } = new DatabaseLoader();

        internal DatabaseLoader MOBAChampionsDatabaseLoader { get; private set; } = new DatabaseLoader();

        /// <summary>
        /// Extra champion workbooks, read once in OnCreateThreaded; entries added after creation
        /// get no loader.
        /// </summary>
        public List<string> SplitChampionDatabases { get; set; } = new List<string>();

        /// <summary>
        /// Raised after combat or MOBA equations are reparsed. OnEquationsChanged posts it through
        /// World.Context rather than raising it inside the loader callback.
        /// </summary>
        public event EventHandler CombatEquationsChanged;

        /// <summary>
        /// Flattens every per-file hero bucket. Because this is an iterator, the wait in
        /// EnsureChampionsDatabaseLoaded happens when enumeration begins, not when the property is
        /// read.
        /// </summary>
        public IEnumerable<HeroData> Heroes
        {
            get
            {
                EnsureChampionsDatabaseLoaded();
                foreach (Dictionary<string, HeroData> heroDict in _heroes.Values)
                {
                    foreach (KeyValuePair<string, HeroData> kv in heroDict)
                    {
                        yield return kv.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks until the main champion workbook and every split workbook have loaded. All hero,
        /// strength and stat-table lookups call it first because those caches merge data from all
        /// of these files.
        /// </summary>
        private void EnsureChampionsDatabaseLoaded()
        {
            ChampionsDatabaseLoader.EnsureLoaded();
            foreach (DatabaseLoader loader in SplitChampionDatabaseLoader)
            {
                loader.EnsureLoaded();
            }
        }

        /// <summary>
        /// Waits for the MOBA champion workbook; the dictionary is replaced by a new instance on
        /// each load of that workbook.
        /// </summary>
        internal Dictionary<string, MOBAChampionsStatTableData[]> MOBAStatTables
        {
            get
            {
                MOBAChampionsDatabaseLoader.EnsureLoaded();
                return _mobaStatTables;
            }
        }

        /// <summary>
        /// Null if the combat workbook has no Buffs table; OnStart checks for that before
        /// pre-pooling.
        /// </summary>
        public List<BuffData> Buffs
        {
            get
            {
                combatDatabaseLoader.EnsureLoaded();
                return _buffs;
            }
        }

        public Dictionary<string, BuffData[]> BuffsByCategory
        {
            get
            {
                combatDatabaseLoader.EnsureLoaded();
                return _buffsByCategory;
            }
        }

        /// <summary>
        /// Yields an empty sequence rather than null when no CombatEquations table has been loaded.
        /// </summary>
        public IEnumerable<string> CombatEquationIDs
        {
            get
            {
                combatDatabaseLoader.EnsureLoaded();
                IEnumerable<string> ids = CombatEquations?.Keys;
                return ids ?? Enumerable.Empty<string>();
            }
        }

        public Dictionary<string, SkillData> Skills
        {
            get
            {
                skillsDatabaseLoader.EnsureLoaded();
                return _skills;
            }
        }

        /// <summary>
        /// The loading hint and question mark loaders are started only on clients, in
        /// OnCreateThreaded.
        /// </summary>
        public GenericListCollection<LoadingHintCensoredData> LoadingHintsCensored
        {
            get
            {
                loadingHintsDatabaseLoader.EnsureLoaded();
                return _loadingHintsCensored;
            }
        }

        public GenericListCollection<LoadingHintData> LoadingHints
        {
            get
            {
                loadingHintsDatabaseLoader.EnsureLoaded();
                return _loadingHints;
            }
        }

        public Dictionary<string, QuestionMarkData> QuestionMarks
        {
            get
            {
                questionMarksDatabaseLoader.EnsureLoaded();
                return _questionMarks;
            }
        }

        /// <summary>
        /// The four social hub properties share socialHUBDatabaseLoader and are all rebuilt
        /// together by OnSocialHUBDatabaseChanged.
        /// </summary>
        public Dictionary<string, Dictionary<int, SocialChestData>> SocialChestsData
        {
            get
            {
                socialHUBDatabaseLoader.EnsureLoaded();
                return _socialChestsData;
            }
        }

        public Dictionary<string, int> SocialHeroSpawnData
        {
            get
            {
                socialHUBDatabaseLoader.EnsureLoaded();
                return _socialHeroSpawnData;
            }
        }

        public List<SpawnRoomData> SpawnRoomData
        {
            get
            {
                socialHUBDatabaseLoader.EnsureLoaded();
                return _spawnRoomData;
            }
        }

        public List<AdsGuild> SocialHubAdsGuild
        {
            get
            {
                socialHUBDatabaseLoader.EnsureLoaded();
                return _socialHubAdsGuild;
            }
        }

        /// <summary>
        /// The immunity, BR adjustment and stat cap caches each stay null when the combat workbook
        /// lacks the matching table.
        /// </summary>
        internal Dictionary<string, ImmunityPreset> ImmunityPresets
        {
            get
            {
                combatDatabaseLoader.EnsureLoaded();
                return _immunityPresets;
            }
        }

        internal List<BRCombatAdjustment> BRCombatAdjustments
        {
            get
            {
                combatDatabaseLoader.EnsureLoaded();
                return _BRCombatAdjustments;
            }
        }

        internal Dictionary<Stats.Type, StatCap> StatCaps
        {
            get
            {
                combatDatabaseLoader.EnsureLoaded();
                return _statCaps;
            }
        }

        /// <summary>
        /// Starts every workbook load, then listens for ProfileLoaded so the local clan bonus can
        /// be registered once a profile exists; OnDestroy removes that handler.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            OnCreateThreaded();

            World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        /// <summary>
        /// Every load receives the DLC task from GameClientComponent, except the split champion
        /// loaders, which receive the main champion loader's LoadTask instead. Each handler is
        /// attached before LoadAsync because the handlers are the only code that fills the caches.
        /// </summary>
        private void OnCreateThreaded()
        {
            Task dlcTask = World.GetGlobalComponent<GameClientComponent>().DLCTask;

            combatDatabaseLoader.TablesChanged += OnCombatDataDatabaseChanged;
            combatDatabaseLoader.LoadAsync("Design/Combat_Data.xlsx", World, true, dlcTask);

            combatEquationsMOBADatabaseLoader.TablesChanged += OnCombatEquationsMOBADatabaseChanged;
            combatEquationsMOBADatabaseLoader.LoadAsync("Design/MOBA_CombatEquations.xlsx", World, true, dlcTask);

            skillsDatabaseLoader.TablesChanged += OnSkillsDatabaseChanged;
            skillsDatabaseLoader.LoadAsync("Design/Skills_Data.xlsx", World, true, dlcTask);

            ChampionsDatabaseLoader.TablesChanged += OnChampionDatabaseChanged;
            ChampionsDatabaseLoader.LoadAsync("Design/Champions.xlsx", World, false, dlcTask);

            // All split loaders share OnChampionDatabaseChanged; each file's data still lands in
            // its own bucket because that handler keys everything by database.File.
            if (SplitChampionDatabases.Count > 0)
            {
                foreach (string splitDatabase in SplitChampionDatabases)
                {
                    DatabaseLoader loader = new DatabaseLoader();
                    loader.TablesChanged += OnChampionDatabaseChanged;
                    loader.LoadAsync(splitDatabase, World, false, ChampionsDatabaseLoader.LoadTask);
                    SplitChampionDatabaseLoader.Add(loader);
                }
            }

            MOBAChampionsDatabaseLoader.TablesChanged += OnMOBAChampionsDatabaseChanged;
            MOBAChampionsDatabaseLoader.LoadAsync("Design/MOBA_Champions.xlsx", World, true, dlcTask);

            // Loading hints and question marks are loaded only on clients; on a server these two
            // loaders are never started.
            if (!World.IsServer())
            {
                loadingHintsDatabaseLoader.TablesChanged += OnLoadingHintDatabaseChanged;
                loadingHintsDatabaseLoader.LoadAsync("Design/LoadingHints.xlsx", World, true, dlcTask);

                questionMarksDatabaseLoader.TablesChanged += OnQuestionMarkDatabaseChanged;
                questionMarksDatabaseLoader.LoadAsync("Design/QuestionMarks.xlsx", World, true, dlcTask);
            }

            socialHUBDatabaseLoader.TablesChanged += OnSocialHUBDatabaseChanged;
            socialHUBDatabaseLoader.LoadAsync("Design/SocialHUB.xlsx", World, true, dlcTask);
        }

        /// <summary>
        /// Reading Buffs here blocks until the combat workbook has loaded. Only in the action phase
        /// are buffs with neither VFXByElement nor CharacterSpecific set handed to
        /// PoolHelper.PrePoolAsync.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            gameplay = World.GetGameplay();

            if ((World.GetGlobalComponent<GameplayComponent>()?.IsActionPhase ?? false) && Buffs != null)
            {
                foreach (BuffData buff in Buffs)
                {
                    if (!buff.VFXByElement && !buff.CharacterSpecific)
                        PoolHelper.PrePoolAsync(buff, World);
                }
            }
        }

        /// <summary>
        /// Runs RegisterClanBonus without awaiting it. e.Profile is cast with as, so a profile of
        /// any other type becomes null and RegisterClanBonus then does nothing.
        /// </summary>
        private void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            PlayerProfileComponent profile = e.Profile as PlayerProfileComponent;
            MoreAsync.FireAndForgetTask(RegisterClanBonus(profile));
        }

        /// <summary>
        /// Looks up the clan component for the profile's FedId, keeps it and its ClanBonus, calls
        /// profile.InitHeroStat, and subscribes to later bonus updates. A null profile, or a user
        /// with no clan component, leaves the stored clan state unchanged.
        /// </summary>
        public async Task RegisterClanBonus(PlayerProfileComponent profile)
        {
            if (profile != null)
            {
                GameClanComponent cmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(profile.FedId, World.CancellationToken);
                if (cmp != null)
                {
                    clanCmp = cmp;
                    clanBonus = clanCmp.ClanBonus;

                    profile.InitHeroStat();

                    clanCmp.ClanBonusUpdated += ClanCmp_ClanBonusUpdated;
                }
            }
        }

        /// <summary>
        /// Detaches only when both a main profile and a stored clan component exist.
        /// </summary>
        public void UnregisterClanBonus()
        {
            var profile = World.TS_GetMainProfile();
            if (profile != null && clanCmp != null)
            {
                clanCmp.ClanBonusUpdated -= ClanCmp_ClanBonusUpdated;
            }
        }

        /// <summary>
        /// Re-initialises hero stats for the profile whose FedId matches the sending clan
        /// component; a FedId with no profile is ignored.
        /// </summary>
        void ClanCmp_ClanBonusUpdated(object sender, EventArgs e)
        {
            GameClanComponent clanComponent = sender as GameClanComponent;
            PlayerProfileComponent profileComponent = World.GetProfileComponent(clanComponent.FedId);
            if (profileComponent != null)
                profileComponent.InitHeroStat();
        }

        /// <summary>
        /// Builds a HeroDef from an ID, star and level. Stats are computed with isMyHero false and
        /// no override, so no clan bonus is applied, and every skill slot starts at level 1.
        /// </summary>
        public HeroDef MakeHeroDef(string heroId, int star, int level)
        {
            HeroDef heroDef = new HeroDef() { aWorld = World, HeroID = heroId, Star = star, Level = level };

            SetHeroStats(heroDef, false);
            SetSkillUps(heroDef);

            return heroDef;
        }

        /// <param name="isMyHero">Should this hero get his Clan's relevant boni</param>
        /// <param name="clanBonusOverride"> Not always using his own clan's bonus, like when we look at the opponent</param>
        public void SetHeroStats(HeroDef heroDef, bool isMyHero = true, ClanBonus clanBonusOverride = null)
        {
            // HeroID must name a loaded hero, because heroData is used below without a null check.
            // The outfit level is looked up for the hero's element and is 0 without an outfit. PVE
            // stat sets are always written, as Stats.Default when GetPVEStats could not compute
            // them. The four MOBA sets are written only for MOBA-compatible heroes and otherwise
            // keep their previous values.
            HeroData heroData = GetHeroData(heroDef.HeroID);

            Stats baseStats = Stats.Default;
            Stats preCombatStats = Stats.Default;

            GetPVEStats(heroDef.HeroID, heroDef.Star, heroDef.Level, heroDef.Gear, heroDef.Outfit?.OutfitID, heroDef.Outfit?.GetLevel(heroData.Element) ?? 0, ref baseStats, ref preCombatStats, isMyHero, clanBonusOverride);

            heroDef.BaseStats.Set(baseStats);
            heroDef.PreCombatStats.Set(preCombatStats);

            if (heroData.MOBACompatible)
            {
                Stats mobaStartingBase = Stats.Default;
                Stats mobaStartingBonus = Stats.Default;
                Stats mobaFinalBase = Stats.Default;
                Stats mobaFinalBonus = Stats.Default;
                GetMOBAStats(heroDef.HeroID, heroDef.UniqueID,heroDef.Star, heroDef.Level, heroDef.Outfit?.OutfitID, heroDef.Outfit?.GetLevel(heroData.Element) ?? 0, ref mobaStartingBase, ref mobaStartingBonus, ref mobaFinalBase, ref mobaFinalBonus);

                heroDef.MOBAStartBaseStats.Set(mobaStartingBase);
                heroDef.MOBAStartBonusStats.Set(mobaStartingBonus);
                heroDef.MOBAFinalBaseStats.Set(mobaFinalBase);
                heroDef.MOBAFinalBonusStats.Set(mobaFinalBonus);
            }
        }

        /// <summary>
        /// Adds a level 1 SkillInstance for each skill slot in the hero's data, keyed by the slot
        /// name. A null HeroDef or an unknown hero ID leaves Skillups unchanged.
        /// </summary>
        public void SetSkillUps(HeroDef heroDef)
        {
            if (heroDef != null)
            {
                HeroData heroData = GetHeroData(heroDef.HeroID);
                if (heroData != null)
                {
                    foreach (SkillComponent.SkillHudPositionId skillSlot in heroData.Skills.Keys)
                    {
                        heroDef.Skillups.Add(skillSlot.ToString(), new SkillInstance() { Level = 1 });
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the workbook loaders held in fields, drops the template character and the MOBA
        /// calculator, and detaches the profile and clan handlers.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            combatDatabaseLoader.Dispose();
            combatEquationsMOBADatabaseLoader.Dispose();
            skillsDatabaseLoader.Dispose();
            ChampionsDatabaseLoader.Dispose();
            MOBAChampionsDatabaseLoader.Dispose();
            loadingHintsDatabaseLoader.Dispose();
            questionMarksDatabaseLoader.Dispose();
            socialHUBDatabaseLoader.Dispose();

            baseCharacter = null;
            mobaPlayerStatsCalculator = null;

            World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
            UnregisterClanBonus();
        }

        /// <summary>
        /// Add strengths at index with looping over field name to find all strength values
        /// </summary>
        private void AddStrength(Database.Table table, HeroData data, int heroIndex, int numberOfStrength, int[][] indexesStrength)
        {
            // heroIndex is a row index into table. indexesStrength[i] holds the tag column at [0]
            // and the quality column at [1]. The scan stops at the first strength whose tag column
            // is missing or whose cell in this row is empty. An unparsable tag is skipped. Quality
            // is capped at 6, so 9 becomes 6, a value equal to QualityType.Count is skipped, and
            // an empty quality cell converts to 0.
            for (int strengthIndex = 0; strengthIndex < numberOfStrength; strengthIndex++)
            {
                if (indexesStrength[strengthIndex][0] == -1 || table.Rows[heroIndex][indexesStrength[strengthIndex][0]] == null)
                    break;

                HeroStrength strength = new HeroStrength();

                TagType convertedTag;
                if (!Enum.TryParse<TagType>(table.Rows[heroIndex][indexesStrength[strengthIndex][0]] as string, out convertedTag))
                    convertedTag = TagType.Count;
                int trueQualityNumber = Convert.ToInt32(table.Rows[heroIndex][indexesStrength[strengthIndex][1]]);
                QualityType convertedQualityNumber = (QualityType)((trueQualityNumber < 6) ? trueQualityNumber : 6);

                if (convertedTag != TagType.Count && convertedQualityNumber != QualityType.Count)
                {
                    data.Strengths.Add(strength);
                    strength.Tag = convertedTag;
                    strength.Quality = convertedQualityNumber;
                }
            }
        }

        /// <summary>
        /// Same scan as AddStrength, applied to the RecGear columns. It stops at the first missing
        /// column or empty cell, while a value that is not a GearSetData.Type name is skipped and
        /// the scan continues.
        /// </summary>
        private void AddRecGear(Database.Table table, HeroData data, int heroIndex, int numberOfRecGear, List<int> indexesRecGear)
        {
            for (int recGearIndex = 0; recGearIndex < numberOfRecGear; recGearIndex++)
            {
                if (indexesRecGear[recGearIndex] == -1 || table.Rows[heroIndex][indexesRecGear[recGearIndex]] == null)
                    break;

                GearSetData.Type gearType;
                if (!Enum.TryParse<GearSetData.Type>(table.Rows[heroIndex][indexesRecGear[recGearIndex]] as string, out gearType))
                    gearType = GearSetData.Type.Count;

                if (gearType != GearSetData.Type.Count)
                {
                    data.RecommandedGear.Add(gearType);
                }
            }
        }

        /// <summary>
        /// Rebuilds the hero, stat table and strength buckets for the file that changed. The old
        /// hero bucket is kept so each reloaded hero can take over MOBAData and Skills. MOBAData is
        /// filled by OnMOBAChampionsDatabaseChanged, and skills are attached only on a file's first
        /// load (previous is null), so without this copy a reload would leave heroes with neither.
        /// </summary>
        private void OnChampionDatabaseChanged(Database database)
        {
            Database.Table table;

            //Preserve previous data
            Dictionary<string, HeroData> previous = null;
            if (_heroes.ContainsKey(database.File))
                previous = _heroes[database.File];

            // New buckets replace the old ones before filling, so a hero removed from the workbook
            // disappears on reload.
            _heroes[database.File] = new Dictionary<string, HeroData>();
            _statTables[database.File] = new Dictionary<string, ChampionsStatTableData[]>();

            if (database.Tables.TryGetValue("Heroes", out table))
            {
                int numberOfStrength;
                int[][] indexesStrength;
                int numberOfRecGear;
                List<int> indexesRecGear; // No known limits on rec gear

                ExtractStrengthColumnData(table, out numberOfStrength, out indexesStrength, out numberOfRecGear, out indexesRecGear);

                // Dictionary.Add throws if the same HeroID appears twice in this file. The row
                // index is taken as the bucket count minus one. That matches the table row only
                // because the bucket was emptied just above and loaded objects are added one per
                // row, in row order.
                SmartTableLoader.LoadTableAsList<HeroData>(table).ForEach(x =>
                {
                    _heroes[database.File].Add(x.HeroID, x);

                    //Restore preserved data
                    HeroData previousHero;
                    if (previous != null && previous.TryGetValue(x.HeroID, out previousHero))
                    {
                        x.MOBAData = previousHero.MOBAData;
                        x.Skills = previousHero.Skills;
                    }

                    int index = _heroes[database.File].Count - 1;
                    AddStrength(table, x, index, numberOfStrength, indexesStrength);
                    AddRecGear(table, x, index, numberOfRecGear, indexesRecGear);
                });
            }

            // Powerups are loaded as HeroData into the same bucket and share the HeroID key space
            // with the Heroes table. Here the row index is the loop index, because the bucket
            // already holds the heroes.
            if (database.Tables.TryGetValue("Powerups", out table))
            {
                int numberOfStrength;
                int[][] indexesStrength;
                int numberOfRecGear;
                List<int> indexesRecGear;

                ExtractStrengthColumnData(table, out numberOfStrength, out indexesStrength, out numberOfRecGear, out indexesRecGear);

                List<HeroData> listcombat = SmartTableLoader.LoadTableAsList<HeroData>(table);
                for (int i = 0; i < listcombat.Count; ++i)
                {
                    HeroData x = listcombat[i];

                    _heroes[database.File].Add(x.HeroID, x);

                    //Restore preserved data
                    HeroData previousHero;
                    if (previous != null && previous.TryGetValue(x.HeroID, out previousHero))
                    {
                        x.MOBAData = previousHero.MOBAData;
                        x.Skills = previousHero.Skills;
                    }

                    AddStrength(table, x, i, numberOfStrength, indexesStrength);
                    AddRecGear(table, x, i, numberOfRecGear, indexesRecGear);
                }
            }

            // Any sheet whose name contains "Stats" is taken as a stat table and stored under its
            // sheet name.
            foreach (var kv in database.Tables.Where(x => x.Key.Contains("Stats")))
            {
                _statTables[database.File].Add(kv.Key, SmartTableLoader.LoadTableAsArray<ChampionsStatTableData>(kv.Value));
            }

            _strengthsData[database.File] = database.LoadTableAsDict<string, StrengthData>("ChampionStrengths", "Strengths");

            // Skills are attached only on a file's first load. Later loads rely on the Skills
            // copied from previous above, and OnSkillsDatabaseChanged rebinds them when skill data
            // reloads.
            if (previous == null)
            {
                Dictionary<string, Dictionary<string, Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, string>>>> characterSkillList = null;
                // The skill list is nested as family, then set name ("Family" or an element key),
                // then skill slot, then unique ID mapped to skill ID.
                if (MainLoop.IsEditor && !UseBakedCharacterSkillList)
                {
                    CharacterSkillListBakerComponent cslbc = GameObject.AddComponent<CharacterSkillListBakerComponent>();
                    characterSkillList = cslbc.CreateCharacterSkillList();
                    GameObject.RemoveComponent(cslbc);
                }
                else
                {
                    characterSkillList = FileUtils.LoadJsonFromFile("Baked/Skills/CharacterSkillList.json")["CharacterSkills"].ToObject(typeof(Dictionary<string, Dictionary<string, Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, string>>>>)) as Dictionary<string, Dictionary<string, Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, string>>>>;
                }

                // Caches the set name for each element and awakened pair, so each string is built
                // once per pair across all heroes.
                Dictionary<Tuple<Element, bool>, string> elementAwakenedToFamilyDictionary = new Dictionary<Tuple<Element, bool>, string>();

                // GetOrAddLeaderSkillData and GetSkillData below read Skills, so the skills
                // workbook must be loaded first.
                skillsDatabaseLoader.EnsureLoaded();

                foreach (HeroData x in _heroes[database.File].Values)
                {
                    if (x.LeaderTraitStat.HasValue)
                    {
                        // Builds the leader skill ID from the stat and the condition. For example,
                        // AttackSpeed with condition Boss gives leader_AttackSpeed_Boss, and
                        // AttackSpeed with condition Any gives just leader_AttackSpeed. Heroes
                        // with the same stat and condition share one SkillData.
                        string skillID = string.Format("leader_{0}", x.LeaderTraitStat.Value) + ((x.LeaderTraitCondition != LeaderTraitCondition.Any) ? string.Format("_{0}", x.LeaderTraitCondition) : "");
                        // A non-zero flat boost is used in place of the percentage boost.
                        // GetOrAddLeaderSkillData reads only its sign: a positive value picks the
                        // normal description, and zero or a negative value picks the decrease
                        // description.
                        float boost = x.LeaderTraitFlatBoost != 0f ? x.LeaderTraitFlatBoost : x.LeaderTraitPercentageBoost;
                        var skillData = GetOrAddLeaderSkillData(skillID, x.LeaderTraitStat.Value, boost, x.LeaderTraitCondition);
                        if (skillData != null)
                        {
                            x.Skills.Add(SkillComponent.SkillHudPositionId.LeaderSkill, new Dictionary<string, SkillData>() { { "", skillData } });
                        }
                    }

                    Dictionary<string, Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, string>>> skillsForFamily;
                    // Heroes whose family is not in the list get no family or element skills, and
                    // their AdditionalSkillSets are not set here.
                    if (characterSkillList.TryGetValue(x.Family, out skillsForFamily))
                    {
                        // Family (Fighters, Mages, etc)
                        if (skillsForFamily.ContainsKey("Family"))
                        {
                            // The Family set applies to every hero of the family, and the element
                            // set then adds more slots. Dictionary.Add throws if both sets use the
                            // same slot, so the list must keep them apart. A skill ID not found in
                            // Skills is stored as null.
                            foreach (KeyValuePair<SkillComponent.SkillHudPositionId, Dictionary<string, string>> skill in skillsForFamily["Family"])
                            {
                                x.Skills.Add(skill.Key, new Dictionary<string, SkillData>());
                                foreach (KeyValuePair<string, string> element in skill.Value)
                                {
                                    x.Skills[skill.Key].Add(element.Key, GetSkillData(element.Value));
                                }
                            }
                        }
                        
                        // Element + Awakened
                        var elementAwakened = Tuple.Create(x.Element, x.Awakened);
                        string elementAwakenedKey = null;

                        if (elementAwakenedToFamilyDictionary.ContainsKey(elementAwakened))
                            elementAwakenedKey = elementAwakenedToFamilyDictionary[elementAwakened];
                        else
                        {
                            // The set name is the lower-cased element name, with _awk appended for
                            // awakened heroes.
                            elementAwakenedKey = string.Format("{0}{1}", x.Element.ToString().ToLower(), x.Awakened ? "_awk" : "");
                            elementAwakenedToFamilyDictionary.Add(elementAwakened, elementAwakenedKey);
                        }

                        if (skillsForFamily.ContainsKey(elementAwakenedKey))
                        {
                            foreach (KeyValuePair<SkillComponent.SkillHudPositionId, Dictionary<string, string>> skill in skillsForFamily[elementAwakenedKey])
                            {
                                x.Skills.Add(skill.Key, new Dictionary<string, SkillData>());
                                foreach (KeyValuePair<string, string> element in skill.Value)
                                {
                                    x.Skills[skill.Key].Add(element.Key, GetSkillData(element.Value));
                                }
                            }
                        }

                        // Collects every unique ID used across the hero's skill slots, without
                        // duplicates and without the empty default ID.
                        x.AdditionalSkillSets = x.Skills.SelectMany(s => s.Value.Keys).Distinct().Except("".Yield()).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves column indexes once per table so AddStrength and AddRecGear can read each row
        /// by index; an index of -1 ends their scan at that position.
        /// </summary>
        private void ExtractStrengthColumnData(Database.Table table, out int numberOfStrength, out int[][] indexesStrength, out int numberOfRecGear, out System.Collections.Generic.List<int> indexesRecGear)
        {
            // STRENGTH
            numberOfStrength = GetStrengthAmount(table);
            indexesStrength = new int[numberOfStrength][];
            for (int i = 0; i < numberOfStrength; ++i)
            {
                indexesStrength[i] = new int[2];
                indexesStrength[i][0] = table.GetFieldIndex(GetStrengthKeyIndex(i, STRENGTH_TAG_KEY));
                indexesStrength[i][1] = table.GetFieldIndex(GetStrengthKeyIndex(i, STRENGTH_QUALITY_KEY));
            }

            // RECOMMENDED GEAR
            numberOfRecGear = GetRecommandedGearAmount(table);
            indexesRecGear = new List<int>();
            for (int i = 0; i < numberOfRecGear; ++i)
            {
                indexesRecGear.Add(table.GetFieldIndex(GetRecommandedGearKeyIndex(i)));
            }
        }

        private string GetStrengthKeyIndex(int index, string type)
        {
            return STRENGTH_KEY + '[' + index + "]." + type;
        }

        private int GetStrengthAmount(Database.Table table)
        {
            // The count assumes strength columns are numbered from 0 without gaps. For example, a
            // table with Strength[0].tag and Strength[2].tag counts 2, so Strength[1] is looked up
            // and Strength[2] is never read.
            int amount = table.Fields.Count((x) => x.StartsWith(STRENGTH_KEY) && x.EndsWith(STRENGTH_TAG_KEY));
            return amount;
        }

        private string GetRecommandedGearKeyIndex(int index)
        {
            return RECOMMANDED_GEAR_KEY + '[' + index + "]";
        }

        private int GetRecommandedGearAmount(Database.Table table)
        {
            // Every field starting with RecGear is counted, with the same gap-free, zero-based
            // numbering assumed as for strengths.
            int amount = table.Fields.Count((x) => x.StartsWith(RECOMMANDED_GEAR_KEY));
            return amount;
        }

        /// <summary>
        /// Attaches MOBA data to every hero and loads each referenced MOBA stat sheet once. Heroes
        /// absent from MOBAHeroes, or marked InMaintenance, get null MOBAData. Reading Heroes waits
        /// for every champion workbook, since heroes must exist before data can be attached to
        /// them.
        /// </summary>
        private void OnMOBAChampionsDatabaseChanged(Database database)
        {
            Dictionary<string, MOBAHeroData> tableMOBA = database.LoadTableAsDict<string, MOBAHeroData>("MOBAHeroes", "HeroID");
            ChampionsDatabaseLoader.EnsureLoaded();

            _mobaStatTables = new Dictionary<string, MOBAChampionsStatTableData[]>();

            foreach (HeroData x in Heroes)
            {
                MOBAHeroData mobaData = tableMOBA.GetValueOrDefault(x.HeroID);
                mobaData = mobaData != null && !mobaData.InMaintenance ? mobaData : null;

                x.MOBAData = mobaData;

                // Heroes that share a stats sheet share one array. A sheet name with no matching
                // table adds no entry.
                if (!string.IsNullOrEmpty(mobaData?.StatsTable) && !_mobaStatTables.ContainsKey(mobaData.StatsTable))
                {
                    Database.Table table;
                    if (database.Tables.TryGetValue(mobaData.StatsTable, out table))
                    {
                        // The array is indexed by star. Up to four sheet rows are copied into
                        // slots 2 to 5, so row 0 serves star 2; with three rows, slots 2 to 4 are
                        // filled and the other slots stay null.
                        MOBAChampionsStatTableData[] tableData = new MOBAChampionsStatTableData[StatsComponent.MaxNumberOfStars + 1];
                        MOBAChampionsStatTableData[] levelData = SmartTableLoader.LoadTableAsArray<MOBAChampionsStatTableData>(table);
                        Array.Copy(levelData, 0, tableData, 2, GameMath.Min(levelData.Length, 4));

                        _mobaStatTables.Add(mobaData.StatsTable, tableData);
                    }
                }
            }
        }

        /// <summary>
        /// Each table is optional and replaces only its own cache, so a reload that lacks a table
        /// keeps that table's previous data.
        /// </summary>
        private void OnCombatDataDatabaseChanged(Database database)
        {
            Database.Table table;
            if (database.Tables.TryGetValue("Buffs", out table))
            {
                // Each OutfitBuffOverrides row clones the Buffs row whose Id equals its
                // ParentBuffId, gives the clone the override's Id and VFXOverride path, and
                // appends it. The override sheet needs all three columns, and rows whose parent is
                // not found are skipped. Clones are read from the raw parent row, so an override
                // never inherits from another override.
                _buffs = SmartTableLoader.LoadTableAsList<BuffData>(table);
                Database.Table overridesTable;
                if (database.Tables.TryGetValue("OutfitBuffOverrides", out overridesTable))
                {
                    int buffIdFieldIndex = table.GetFieldIndex("Id");
                    int outfitBuffId = overridesTable.GetFieldIndex("Id");
                    int parentBuffId = overridesTable.GetFieldIndex("ParentBuffId");
                    int vfxOverridePath = overridesTable.GetFieldIndex("VFXOverride");
                    if (outfitBuffId != -1 && parentBuffId != -1 && vfxOverridePath != -1)
                    {
                        foreach (object[] data in overridesTable.Rows)
                        {
                            string parentBuff = data[parentBuffId] as string;
                            int parentIndex = table.Rows.FindIndex(x => x[buffIdFieldIndex] as string == parentBuff);
                            if (parentIndex != -1)
                            {
                                BuffData newBuff = SmartTableLoader.LoadObject<BuffData>(table, parentIndex);
                                newBuff.Id = data[outfitBuffId] as string;
                                newBuff.VFXTemplate = data[vfxOverridePath] as string;
                                _buffs.Add(newBuff);
                            }
                        }
                    }
                }

                // Grouped after the clones are appended, so the clones appear in their category
                // too.
                _buffsByCategory = _buffs.GroupBy((BuffData x) => x.Category).ToDictionary(x => x.Key, x => x.ToArray());
            }

            // The changed event is posted once even when both equation tables are present.
            bool equationChanged = false;
            if (database.Tables.TryGetValue("CombatEquations", out table))
            {
                CombatEquations = ParseEquations(table);
                equationChanged = true;
            }

            if (database.Tables.TryGetValue("PVECombatEquations", out table))
            {
                PVECombatEquations = ParseEquations(table);
                equationChanged = true;
            }

            if(equationChanged)
            {
                OnEquationsChanged();
            }

            if (database.Tables.TryGetValue("ImmunityPresets", out table))
            {
                _immunityPresets = SmartTableLoader.LoadTableAsDict<string, ImmunityPreset>(table, "PresetName");
                // Each preset checks for special immunities once, right after loading.
                _immunityPresets.Values.ForEach(x => x.CheckForSpecialImmunities());
            }

            if (database.Tables.TryGetValue("BRCombatAdjustement", out table))
            {
                _BRCombatAdjustments = SmartTableLoader.LoadTableAsList<BRCombatAdjustment>(table);
            }

            if (database.Tables.TryGetValue("StatCaps", out table))
            {
                _statCaps = SmartTableLoader.LoadTableAsDict<Stats.Type, StatCap>(table, "StatType");
            }
        }

        /// <summary>
        /// Only the MOBA_CombatEquations table is read, and the changed event is posted whenever
        /// that table is present.
        /// </summary>
        private void OnCombatEquationsMOBADatabaseChanged(Database database)
        {
            Database.Table table;
            if (database.Tables.TryGetValue("MOBA_CombatEquations", out table))
            {
                MOBACombatEquations = ParseEquations(table);
                OnEquationsChanged();
            }
        }

        /// <summary>
        /// Posting through World.Context delivers the event on that context instead of inside the
        /// loader callback that ran the handler.
        /// </summary>
        private void OnEquationsChanged()
        {
            World.Context.Post(x =>
            {
                CombatEquationsChanged?.Invoke(this, EventArgs.Empty);
            }, null);
        }

        /// <summary>
        /// On the first load, template constants and equations are computed for each skill, unless
        /// the world is headless. On a reload, each new SkillData takes over TemplateConstants and
        /// Equations from the old entry with the same ID, leader skills that exist only in memory
        /// are carried over, and every hero's skill references are remapped to the new objects.
        /// </summary>
        private void OnSkillsDatabaseChanged(Database database)
        {
            Database.Table table;
            if (database.Tables.TryGetValue("Skills", out table))
            {
                var previousSkillDict = _skills;
                // ToDictionary throws if two rows share a SkillID.
                _skills = TableLoader.LoadTable<GenericListCollection<SkillData>>(table).ToDictionary(x => x.SkillID, x => x);

                if (previousSkillDict != null)
                {
                    // update templates ?
                    foreach (var kv in previousSkillDict)
                    {
                        SkillData newSkillData = _skills.GetValueOrDefault(kv.Key);
                        if (newSkillData != null)
                        {
                            newSkillData.TemplateConstants = kv.Value.TemplateConstants;
                            newSkillData.Equations = kv.Value.Equations;
                        }
                        else if ((kv.Value.IsLeaderSkill))
                        {
                            // Leader skills are created by GetOrAddLeaderSkillData rather than
                            // read from the table, so they are re-added here or they would vanish
                            // on reload.
                            _skills.Add(kv.Key, kv.Value);
                        }
                    }

                    // Heroes are remapped only if the champion workbooks have finished loading;
                    // otherwise the champion handler attaches the new skills itself on its first
                    // load.
                    if (ChampionsDatabaseLoader.IsLoadingFinished && _heroes != null)
                    {
                        // Walks the heroes of every champion database file bucket.
                        foreach (var heroData in _heroes.Values.SelectMany(d => d.Values))
                        {
                            var toReturn = new Dictionary<SkillComponent.SkillHudPositionId,Dictionary<string, SkillData>>();
                            foreach (SkillComponent.SkillHudPositionId positionId in heroData.Skills.Keys)
                            {
                                foreach (string uniqueID in heroData.Skills[positionId].Keys)
                                {
                                    SkillData data;
                                    // A slot entry whose skill is null, or whose ID is no longer
                                    // in the table, is dropped from the hero.
                                    if (_skills.TryGetValue(heroData.Skills[positionId][uniqueID]?.SkillID ?? "", out data))
                                    {
                                        Dictionary<string, SkillData> dict;
                                        if (!toReturn.TryGetValue(positionId, out dict))
                                        {
                                            dict = new Dictionary<string, SkillData>();
                                            toReturn.Add(positionId, dict);
                                        }
                                        dict.Add(uniqueID, data);
                                    }
                                }

                            }
                            heroData.Skills = toReturn;
                        }
                    }
                }
                else if(!World.Headless)
                {
                    // LoadTemplateConstantsAndEquations reads CombatEquations, so the combat
                    // workbook must be loaded before the tasks start. Each skill template is read
                    // in a high-priority task, and the handler returns only after all of them
                    // finish.
                    combatDatabaseLoader.EnsureLoaded();
                    List<Task> tasks = new List<Task>();
                    foreach (var skill in _skills.Values)
                    {
                        tasks.Add(World.RunTask(() => LoadTemplateConstantsAndEquations(skill), ThreadPool.Priority.High));
                    }
                    foreach (var task in tasks)
                    task.Wait();
                }
            }
        }

        /// <summary>
        /// Both tables are optional. Censored image paths are substituted only when both tables are
        /// loaded and World.IsChina(false) is true.
        /// </summary>
        private void OnLoadingHintDatabaseChanged(Database database)
        {
            Database.Table table;
            if (database.Tables.TryGetValue("LoadingHints", out table))
            {
                _loadingHints = TableLoader.LoadTable<GenericListCollection<LoadingHintData>>(table);
            }

            if (database.Tables.TryGetValue("LoadingHintsCensoredImages", out table))
            {
                _loadingHintsCensored = TableLoader.LoadTable<GenericListCollection<LoadingHintCensoredData>>(table);
            }

            if (_loadingHints != null && _loadingHintsCensored != null && World.IsChina(false))
            {
                // Each of the three image paths is replaced with its censored counterpart, or kept
                // when there is none.
                foreach (LoadingHintData data in _loadingHints)
                {
                    data.Image1 = FindCensoredLoadingHintPath(data.Image1);
                    data.Image2 = FindCensoredLoadingHintPath(data.Image2);
                    data.Image3 = FindCensoredLoadingHintPath(data.Image3);
                }
            }
        }

        /// <summary>
        /// Returns the CensoredPath of the first entry whose OriginalPath matches. No match, or an
        /// empty censored path, returns the input unchanged.
        /// </summary>
        private string FindCensoredLoadingHintPath(string originalPath)
        {
            string censoredPath = _loadingHintsCensored.FirstOrDefault(x => x.OriginalPath == originalPath)?.CensoredPath;

            if (!string.IsNullOrEmpty(censoredPath))
                return censoredPath;

            return originalPath;
        }

        private void OnQuestionMarkDatabaseChanged(Database database)
        {
            Database.Table table;
            if (database.Tables.TryGetValue("QuestionMarkStrings", out table))
            {
                _questionMarks = SmartTableLoader.LoadTableAsDict<string, QuestionMarkData>(table, "ID");
            }
        }

        /// <summary>
        /// The first column of SocialChests lists sheet names. Each listed sheet that exists is
        /// loaded as a Level-keyed dictionary, and names with no matching sheet are skipped. The
        /// chest cache is recreated empty on every load, so it stays empty if SocialChests is
        /// missing.
        /// </summary>
        private void OnSocialHUBDatabaseChanged(Database database)
        {
            _socialChestsData = new Dictionary<string, Dictionary<int, SocialChestData>>();
            Database.Table classifier;
            if (database.Tables.TryGetValue("SocialChests", out classifier))
            {
                foreach (string socialChestSheetName in classifier.Columns[0] as object[])
                {
                    Database.Table sheet;
                    if (database.Tables.TryGetValue(socialChestSheetName, out sheet))
                    {
                        // Dictionary.Add throws if the same sheet name is listed twice.
                        _socialChestsData.Add(socialChestSheetName, SmartTableLoader.LoadTableAsDict<int, SocialChestData>(sheet, "Level"));
                    }
                }
            }

            _socialHeroSpawnData = database.LoadTableAsDict<string, int>("SpawnHeroData", "HeroId");

            _spawnRoomData = database.LoadTableAsList<SpawnRoomData>("SpawnRoomData");

            _socialHubAdsGuild = database.LoadTableAsList<AdsGuild>("AdsGuild");
        }

        /// <summary>
        /// Finds the skill template from its ID: the folder is the text before the first
        /// underscore, so abc_def becomes Skills/abc/abc_def.tx. An ID without an underscore makes
        /// Substring throw, and a missing template file leaves the skill unchanged.
        /// </summary>
        private async Task LoadTemplateConstantsAndEquations(SkillData skill)
        {
            // Hack to find the path to the templates
            string skillFolder = skill.SkillID.Substring(0, skill.SkillID.IndexOf('_'));
            string skillPath = string.Format("Skills/{0}/{1}.tx", skillFolder, skill.SkillID);

            if (TalrolinStream.Exists(skillPath))
            {
                var template = await TObject.FromFileAsync(skillPath);
                // All template constants are read first; outside the editor they are then cut down
                // to the ones that descriptions use.
                skill.TemplateConstants = SkillEffectComponent.GetTemplateConstants(World, template);

                // For now, we are loading all template constants even for skills that have been computed at bake time for description.
                // It makes no sense to have them in-game or to have them sent though the network.
                // Get the shorted list possible here for skill description generation
                if (!MainLoop.IsEditor) //remove useless constants if we are in editor since we can't read description file
                {
                    // Keeps only the constants named in the localised description, bonus
                    // description and detail description, plus Skill.Cooldown, which
                    // GetSkillDescriptionConstants scales by cooldown speed.
                    var reducedConstants = new Dictionary<string, object>();

                    object cooldown;
                    // Per-element descriptions are looked up once for each Element value, with the
                    // lower-cased element name after an underscore appended to each ID, and any
                    // constant used by one of them is kept.
                    if (skill.DescriptionByElement)
                    {
                        // move this to HeroData if slow
                        foreach (Element element in Enum.GetValues(typeof(Element)))
                        {
                            string suffix = string.Format("_{0}", element.ToString().ToLower());
                            RemoveUselessConstants(skill.DescriptionLocId + suffix, skill.TemplateConstants, reducedConstants);
                            RemoveUselessConstants(skill.BonusDescriptionLocId + suffix, skill.TemplateConstants, reducedConstants);
                            RemoveUselessConstants(skill.DetailDescriptionLocId + suffix, skill.TemplateConstants, reducedConstants);
                        }
                    }
                    else
                    {
                        RemoveUselessConstants(skill.DescriptionLocId, skill.TemplateConstants, reducedConstants);
                        RemoveUselessConstants(skill.BonusDescriptionLocId, skill.TemplateConstants, reducedConstants);
                        RemoveUselessConstants(skill.DetailDescriptionLocId, skill.TemplateConstants, reducedConstants);
                    }
                    if (skill.TemplateConstants.TryGetValue("Skill.Cooldown", out cooldown))
                        reducedConstants["Skill.Cooldown"] = cooldown;
                    skill.TemplateConstants = reducedConstants;
                }

                // Only equation IDs found in CombatEquations are copied; the PVE and MOBA sets are
                // not consulted. A reload of the skills workbook carries these equations over
                // instead of recomputing them.
                var equations = SkillBaseEquationComponentUtil.ExtractEquationIDs(template);
                foreach (var equationID in equations)
                {
                    // No need to check for empty string, there's no special equation to handle need
                    if (!string.IsNullOrEmpty(equationID) && CombatEquations.ContainsKey(equationID))
                        skill.Equations[equationID] = CombatEquations[equationID].Equation;
                }
                // The template is released once its constants and equation IDs have been taken
                // from it.
                TemplateManager.Default.ReleaseTemplate(template);
            }
        }

        /// <summary>
        /// Adds to reducedTemplateConstants each constant that the localised string references. A
        /// parameter runs from an opening brace to the next closing brace; if the localisation
        /// formatter's separator appears before that closing brace, the name is the text after the
        /// separator. Leading non-letters are stripped, so {2Skill.Range} yields Skill.Range. Names
        /// missing from the complete set, or already kept, are ignored. The scan ends at a brace
        /// with no closing brace or at an empty name.
        /// </summary>
        private void RemoveUselessConstants(string descriptionString, Dictionary<string, object> completeTemplateConstants, Dictionary<string, object> reducedTemplateConstants)
        {
            // a bit hackish to do this from here ( easy access to localization );
            descriptionString = World.Localization.FormatString(descriptionString);

            const char endParamMarker = '}';
            const char beginParam = '{';

            // Searches begin two characters after the opening brace, so the name always has at
            // least one character before a separator or closing brace is matched.
            int beginIndex = descriptionString.IndexOf(beginParam);
            while (beginIndex >= 0)
            {
                // Find the next { (begin parameter marker), while there is one keep looking
                // a parameter can look like this :
                //   '{Skill1Generic.Condition2.Duration_s} | {Skill1Generic.Condition2.Duration_s|0.#}'
                //   '{Skill2Generic.Effect1.BaseHealing%,Skill2Generic.Effect1.BaseHealing_s,Skill2Generic.Effect1.DurationTicks}' : this case we don't care since it should never be able to find those constants

                // get param Name
                int endTagIndex = descriptionString.IndexOf(World.LocalizationFormatter.NumberedStringSeparator, beginIndex + 2);
                int endIndex = descriptionString.IndexOf(endParamMarker, beginIndex + 2);
                string paramName = null;
                if (endTagIndex >= 0 && endIndex > endTagIndex)
                {
                    paramName = descriptionString.Substring(endTagIndex + 1, endIndex - endTagIndex - 1);
                }
                else if (endIndex >= 0)
                {
                    paramName = descriptionString.Substring(beginIndex + 1, endIndex - beginIndex - 1);
                }

                if (string.IsNullOrEmpty(paramName))
                    break;

                int firstCharThatIsLetter = paramName.FindIndex(x => { return char.IsLetter(x); });
                if (firstCharThatIsLetter > 0)
                {
                    paramName = paramName.Substring(firstCharThatIsLetter);
                }

                if (completeTemplateConstants.TryGetValue(paramName, out object constantValue) && !reducedTemplateConstants.ContainsKey(paramName))
                {
                    reducedTemplateConstants.Add(paramName, constantValue);
                }
                // The next search starts at this parameter's closing brace, so parameters are read
                // left to right without overlapping.
                beginIndex = descriptionString.IndexOf(beginParam, endIndex);
            }
        }

        /// <summary>
        /// Column 0 holds the equation ID, the optional PlayerAllyMultiplier and EnemyMultiplier
        /// columns follow it, and all remaining columns are joined into the equation text. Rows
        /// with an empty ID, or with text that fails to parse, are dropped. A duplicate ID makes
        /// Add throw.
        /// </summary>
        static Dictionary<string, EquationAndMultipliers> ParseEquations(Database.Table table)
        {
            Dictionary<string, EquationAndMultipliers> result = new Dictionary<string, EquationAndMultipliers>();

            // Store created Equation to avoid copies
            Dictionary<string, Equation> createdEquations = new Dictionary<string, Equation>();
            int playMultiplierIndex = table.GetFieldIndex("PlayerAllyMultiplier");
            int enemyMultiplierIndex = table.GetFieldIndex("EnemyMultiplier");

            // With both multiplier columns present the text starts at column 3, with one it starts
            // at column 2, and with none at column 1. This assumes the multiplier columns sit
            // directly after the ID.
            int startCreateEquationIndex = 1;
            if (playMultiplierIndex != -1)
                startCreateEquationIndex += 1;
            if (enemyMultiplierIndex != -1)
                startCreateEquationIndex += 1;

            foreach (object[] row in table.Rows)
            {
                string equationID = row[0] as string;
                if (!string.IsNullOrEmpty(equationID))
                {
                    StringBuilder equationBuilder = new StringBuilder();
                    for (int i = startCreateEquationIndex; i < row.Length; ++i)
                    {
                        equationBuilder.Append(Convert.ToString(row[i]));
                    }

                    string equationValue = equationBuilder.ToString();
                    // Rows with identical text share one parsed Equation. Text that fails to parse
                    // is not cached, so it is parsed again for every row that repeats it.
                    Equation eq = createdEquations.GetValueOrDefault(equationValue);
                    if (eq == null)
                    {
                        try
                        {
                            eq = Equation.Parse(equationValue);
                            createdEquations.Add(equationValue, eq);
                        }
                        catch (EquationException) // do not add if we have a parsing error
                        {
                        }
                    }
                    if (eq != null)
                    {
                        // A missing multiplier column gives 1.0, while an empty multiplier cell
                        // converts to 0.
                        result.Add(equationID, new EquationAndMultipliers
                        {
                            Equation = eq,
                            PlayerAllyMultiplier = playMultiplierIndex != -1 ? Convert.ToSingle(row[playMultiplierIndex]) : 1.0f,
                            EnemyMultiplier = enemyMultiplierIndex != -1 ? Convert.ToSingle(row[enemyMultiplierIndex]) : 1.0f
                        });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A null ID returns null without waiting. Otherwise the method waits for every champion
        /// workbook and returns the first bucket's match, or null.
        /// </summary>
        public HeroData GetHeroData(string heroId)
        {
            if (heroId == null) return null;

            EnsureChampionsDatabaseLoaded();

            foreach (var heroDict in _heroes.Values)
            {
                HeroData hero = heroDict.GetValueOrDefault(heroId);
                if (hero != null)
                    return hero;
            }

            return null;
        }

        /// <summary>
        /// Same search as GetHeroData, over the strength buckets; returns null when no bucket has
        /// the key.
        /// </summary>
        public StrengthData GetStrengthData(string key)
        {
            EnsureChampionsDatabaseLoaded();

            StrengthData result = null;
            foreach (var strengthDict in _strengthsData.Values)
            {
                result = strengthDict.GetValueOrDefault(key);
                if (result != null)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// Searches every champion file's stat sheets for one named table; statTable is null when
        /// none matches.
        /// </summary>
        public bool GetStatsTable(string table, out ChampionsStatTableData[] statTable)
        {
            EnsureChampionsDatabaseLoaded();

            foreach (var statDict in _statTables.Values)
            {
                if (statDict.TryGetValue(table, out statTable))
                    return true;
            }

            statTable = null;
            return false;
        }

        /// <summary>
        /// Returns null for unknown heroes and heroes that are not MOBA-compatible. MOBAData is set
        /// by OnMOBAChampionsDatabaseChanged, which this method does not wait for, and it is null
        /// for heroes in maintenance.
        /// </summary>
        public MOBAHeroData GetMOBAHeroData(string heroId)
        {
            HeroData heroData = GetHeroData(heroId);
            if (heroData == null || !heroData.MOBACompatible)
                return null;

            return heroData.MOBAData;
        }

        /// <summary>
        /// Loads the named table from the skills workbook into a new list on every call, with no
        /// caching. Returns null for an empty name or a missing table. It reads
        /// skillsDatabaseLoader.Database directly, without calling EnsureLoaded.
        /// </summary>
        public List<SkillData> GetDungeonSkillData(string tableName)
        {
            Database.Table skillTable;
            if (!string.IsNullOrEmpty(tableName) && skillsDatabaseLoader.Database.Tables.TryGetValue(tableName, out skillTable))
            {
                return SmartTableLoader.LoadTableAsList<SkillData>(skillTable);
            }

            return null;
        }

        /// <summary>
        /// Linear search returning the first buff with the given ID; outfit override clones sit
        /// after the table rows.
        /// </summary>
        public BuffData GetBuffData(string buffId)
        {
            return Buffs.FirstOrDefault(x => x.Id == buffId);
        }

        public SkillData GetSkillData(string skillId)
        {
            return Skills.GetValueOrDefault(skillId);
        }

        public LoadingHintData GetLoadingHintData(string loadingHintId)
        {
            return LoadingHints.FirstOrDefault(x => x.Id == loadingHintId);
        }

        public QuestionMarkData GetQuestionMarkData(string questionMarkdId)
        {
            return QuestionMarks.GetValueOrDefault(questionMarkdId);
        }

        /// <summary>
        /// Returns the existing skill for the ID, or creates one and adds it to Skills so later
        /// heroes share it. For Any, Boss and Arena, the condition name goes into the localisation
        /// ID (AttackSpeed with Boss gives leaderskills.leader_boss_attackspeed_name) and
        /// LeaderSkillElement stays empty. Every other condition puts elemental in that ID and
        /// stores the lower-cased condition in LeaderSkillElement, which
        /// GetAwakeningBonusDisplayInfo formats as menu.common_element_ followed by that value.
        /// </summary>
        public SkillData GetOrAddLeaderSkillData(string skillId, Stats.Type statType, float percentageBoost, LeaderTraitCondition condition)
        {
            SkillData skillData = GetSkillData(skillId);

            if (skillData == null)
            {
                string conditionConst = "";
                string element = "elemental";

                switch(condition)
                {
                    case LeaderTraitCondition.Any :
                    case LeaderTraitCondition.Boss :
                    case LeaderTraitCondition.Arena :
                        element = condition.ToString().ToLower();
                        break;
                    default :
                        conditionConst = condition.ToString().ToLower();
                        break;
                }

                skillData = new SkillData()
                {
                    SkillID = skillId,
                    IconPath = string.Format("skills/leader/leader_condition_{0}.png", condition.ToString().ToLower()),
                    LocId = string.Format("leaderskills.leader_{0}_{1}_name", element, statType.ToString().ToLower()),
                    LeaderSkillElement = conditionConst,
                    DescriptionLocId = percentageBoost > 0f ? string.Format("leaderskills.leader_{0}_desc", condition.ToString().ToLower()) : string.Format("leaderskills.leader_{0}_decrease_desc", condition.ToString().ToLower()),
                    IsLeaderSkill = true
                };
                Skills.Add(skillId, skillData);
            }

            return skillData;
        }

        /// <summary>
        /// Parses the skill's SkillUpTable on first request and caches the list. Unknown skills,
        /// skills without a table, and missing tables return null and are not cached, so they are
        /// checked again on each call. GetSkillData runs first and so waits for the skills workbook
        /// before its database is read.
        /// </summary>
        public List<SkillUpData> GetSkillUpData(string skillID)
        {
            List<SkillUpData> skillUps = null;
            if (!this.skillUps.TryGetValue(skillID, out skillUps))
            {
                SkillData data = GetSkillData(skillID);
                Database.Table table;
                if (data != null && !string.IsNullOrEmpty(data.SkillUpTable) && skillsDatabaseLoader.Database.Tables.TryGetValue(data.SkillUpTable, out table))
                {
                    skillUps = TableLoader.LoadTable<GenericListCollection<SkillUpData>>(table).ToList();
                    this.skillUps.Add(skillID, skillUps);
                }
            }
            return skillUps;
        }

        /// <summary>
        /// Returns the highest SkillUpLevel in the skill's list, or 1 when the skill has no
        /// skill-up data.
        /// </summary>
        public int GetMaxSkillUpLevel(string skillID)
        {
            var list = GetSkillUpData(skillID);
            int? maxLevel =  list?.MaxByOrDefault(x => x.SkillUpLevel)?.SkillUpLevel;
            return maxLevel.HasValue ? maxLevel.Value : 1;
        }

        /// <summary>
        /// In MOBA mode only MOBA equations are used, whatever isPVECharacter says. Otherwise a PVE
        /// character first tries PVECombatEquations and falls back to CombatEquations. A missing ID
        /// yields the default struct, whose Equation is null.
        /// </summary>
        internal EquationAndMultipliers GetCombatEquation(string equationID, bool isPVECharacter)
        {
            if (gameplay != null && gameplay.GameMode == GameMode.MOBA)
            {
                combatEquationsMOBADatabaseLoader.EnsureLoaded();
                return MOBACombatEquations.GetValueOrDefault(equationID);
            }
            else
            {
                combatDatabaseLoader.EnsureLoaded();
                if (isPVECharacter)
                {
                    if (PVECombatEquations != null && PVECombatEquations.TryGetValue(equationID, out EquationAndMultipliers equation))
                        return equation;
                }
                return CombatEquations.GetValueOrDefault(equationID);
            }
        }

        /// <summary>
        /// Be careful when using this method in runtime, always use a copy of returned copy since it can be released at any moment if the data is refreshed
        /// </summary>
        public Dictionary<string, object> GetSkillDescriptionConstants(string heroID, string skillID, Stats characterStats, int skillUp)
        {
            // The hero must exist, because heroData is used below without a null check; an unknown
            // skill returns null.
            HeroData heroData = GetHeroData(heroID);
            SkillData skillData = GetSkillData(skillID);

            if (skillData == null)
                return null;

            // A leader skill is described only for the hero whose LeaderSkill slot holds this
            // SkillData. For percentage stats the reported boost comes from LeaderTraitFlatBoost;
            // for other stats it comes from LeaderTraitPercentageBoost.
            if (skillData.IsLeaderSkill) // Special leader skill
            {
                if ((heroData.Skills.GetValueOrDefault(SkillComponent.SkillHudPositionId.LeaderSkill, null)?.GetValueOrDefault("", null) ?? null) != skillData)
                    return null;
                Dictionary<string, object> returnValue = new Dictionary<string, object>();
                returnValue.Add("statName", "statsName." + heroData.LeaderTraitStat.Value);
                if (heroData.LeaderTraitStat.Value.IsPercentageStat())
                    returnValue.Add("statPercentageBoost", heroData.LeaderTraitFlatBoost);
                else
                    returnValue.Add("statPercentageBoost", heroData.LeaderTraitPercentageBoost);
                returnValue.Add("condition", heroData.LeaderTraitCondition);

                return returnValue;
            }

            // Works on a copy, so skill-up changes and added keys never reach the shared
            // TemplateConstants.
            var currentDict = skillData.TemplateConstants?.ToDictionary(x => x.Key, x => x.Value) as Dictionary<string, object> ?? new Dictionary<string, object>();

            // Every skill-up at or below the requested level is applied in list order. A changed
            // constant is converted to a float, modified by SkillUpComponent.ApplyValue, and
            // converted back to its original type, so an int constant stays an int.
            List<SkillUpData> skillUps = GetSkillUpData(skillID)?.Where(x => x.SkillUpLevel <= skillUp).ToList();
            if (skillUps != null)
            {
                foreach (var up in skillUps)
                {
                    if (!string.IsNullOrEmpty(up.ParameterChanged) && currentDict.ContainsKey(up.ParameterChanged))
                    {
                        object value = currentDict[up.ParameterChanged];
                        float toConvert = Convert.ToSingle(value);
                        currentDict[up.ParameterChanged] = Convert.ChangeType(SkillUpComponent.ApplyValue(toConvert, up), value.GetType());
                    }
                }
            }
            // Adds the name of each of the hero's skills, keyed as slot.name or
            // slot_uniqueID.name, making every skill name of the hero available to the
            // description.
            foreach (KeyValuePair<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>> skillSlot in heroData.Skills)
            {
                foreach (var skill in skillSlot.Value)
                {
                    string name;
                    string uniqueID = skill.Key;
                    if(!string.IsNullOrEmpty(uniqueID))
                        name = string.Format("{0}_{1}.name", skillSlot.Key, uniqueID);
                    else
                        name = string.Format("{0}.name", skillSlot.Key);

                    currentDict.Add(name, skill.Value.LocId);
                }
            }

            // Each equation's constants are added as equationID.C:name. Each sub-equation that can
            // be evaluated from the character stats and skill-ups is added as equationID.E:name.
            foreach (KeyValuePair<string, Equation> eq in skillData.Equations)
            {
                foreach (KeyValuePair<string, float> constant in eq.Value.Constants)
                {
                    currentDict.Add(string.Format("{0}.C:{1}", eq.Key, constant.Key), constant.Value);
                }

                SkillDescriptionEquationContext ctx = new SkillDescriptionEquationContext(characterStats, skillUps);
                foreach (KeyValuePair<string, Equation> subEq in eq.Value.SubEquations)
                {
                    if (subEq.Value.CanEvaluate(ctx))
                    {
                        float value = subEq.Value.Evaluate(ctx);
                        currentDict.Add(string.Format("{0}.E:{1}", eq.Key, subEq.Key), value);
                    }
                }
            }

            object originalCooldown;
            // For example, a design cooldown of 10 with a SkillCooldownSpeed of 0.8 is shown as 8.
            if (currentDict.TryGetValue("Skill.Cooldown", out originalCooldown))
            {
                float cooldown = Convert.ToSingle(originalCooldown);
                // Write in-game cooldown and not the design value
                cooldown *= characterStats.SkillCooldownSpeed;
                currentDict["Skill.Cooldown"] = cooldown;
            }

            // Keys are copied to an array because values are replaced during the loop. Floats and
            // doubles are rounded with a digit count of ceil(log10 |v|), plus 2 when |v| is below
            // 1: 123.456 gives ceil(2.09) = 3, and 0.0456 gives ceil(-1.34) + 2 = 1.
            foreach (string keys in currentDict.Keys.ToArray())
            {
                if (currentDict[keys] is float || currentDict[keys] is double)
                {
                    float value = Convert.ToSingle(currentDict[keys]);
                    int remainingValueSize = (GameMath.Abs(value) >= 1) ? 0 : 2;
                    currentDict[keys] = GameMath.RoundToSignificant(value, GameMath.CeilInt(GameMath.Log(value < 0 ? -value : value, 10)) + remainingValueSize);
                }
            }

            return currentDict;
        }

        /// <summary>
        /// Awakened heroes are recognised only by the _awk suffix on their ID.
        /// </summary>
        public bool IsAwakened(string heroId)
        {
            return heroId.EndsWith("_awk");
        }

        /// <summary>
        /// Cuts at the first _awk, so abc_awk gives abc; IDs without the suffix come back
        /// unchanged.
        /// </summary>
        public string GetUnawakenedHeroId(string awakenedHeroID)
        {
            if (!awakenedHeroID.EndsWith("_awk"))
                return awakenedHeroID;
            return awakenedHeroID.Remove(awakenedHeroID.IndexOf("_awk"));
        }

        /// <summary>
        /// Spawns the template once as a temporary, unsaved, non-networked object. Gear and outfit
        /// are registered as pre-combat modifiers, and the MOBA calculator as a combat modifier
        /// with MOBALevel set to int.MaxValue. Nothing is created while BaseCharacterTemplate is
        /// empty.
        /// </summary>
        private void CreateBaseCharacter()
        {
            if (baseCharacter == null && !string.IsNullOrEmpty(BaseCharacterTemplate))
            {
                baseCharacter = GameObject.AddGameObjectFromFile(BaseCharacterTemplate, "BaseCharacter", options: CreateOptions.FromEditor | CreateOptions.Temporary | CreateOptions.NoNetworking);
                baseCharacter.CanSave = false;

                StatsComponent statsComponent = baseCharacter.GetComponent<StatsComponent>();
                statsComponent.AddStatModifier(CalculatedStatLevel.PreCombat, baseCharacter.GetComponent<GearComponent>());
                statsComponent.AddStatModifier(CalculatedStatLevel.PreCombat, baseCharacter.GetComponent<CharacterOutfitComponent>());
                mobaPlayerStatsCalculator = new MOBAPlayerStatsCalculator(World);
                mobaPlayerStatsCalculator.MOBALevel = int.MaxValue;
                statsComponent.AddStatModifier(CalculatedStatLevel.Combat, mobaPlayerStatsCalculator);
            }
        }

        /// <summary>
        /// Each call reinitialises the shared template: stat table, star and level, the non-null
        /// gear and the outfit. The clan bonus (the own one when isMyHero is true, otherwise the
        /// override) is added only for heroes that can be used in combat, and removed after the
        /// stats are read, so it never carries into the next call. Unknown heroes and invalid stat
        /// tables leave the ref arguments unchanged, and the stat table is cleared at the end.
        /// </summary>
        public void GetPVEStats(string heroID, int star, int level, IEnumerable<GearInstance> gear, string skinID, int skinLevel, ref Stats baseStats, ref Stats preCombatStats, bool isMyHero, ClanBonus clanBonusOverride = null)
        {
            CreateBaseCharacter();

            if (baseCharacter != null)
            {
                StatsComponent statsComponent = baseCharacter.GetComponent<StatsComponent>();
                HeroData data = GetHeroData(heroID);
                if (data != null)
                {
                    statsComponent.InitDatabase(false);
                    statsComponent.StatTable = data.StatsTable;
                    statsComponent.Reset();
                    statsComponent.Init(star, level);
                    if (statsComponent.IsValidStatTable)
                    {
                        baseCharacter.GetComponent<GearComponent>().Init(gear.Where(r => (r != null)).ToList(), true);
                        baseCharacter.GetComponent<CharacterOutfitComponent>().ApplyOutfit(skinID, skinLevel, false);

                        var clanBonusToUse = isMyHero ? clanBonus : clanBonusOverride;
                        if (clanBonusToUse != null)
                        {
                            if (data.CanBeUsedInCombat) // if can't be used, don't apply to opponents bonus
                                statsComponent.AddStatModifier(CalculatedStatLevel.PreCombat, clanBonusToUse);
                        }

                        statsComponent.CalcPreCombatStats();
                        baseStats = statsComponent.GetCalculatedStats(CalculatedStatLevel.Base);
                        preCombatStats = statsComponent.GetCalculatedStats(CalculatedStatLevel.PreCombat);

                        if (clanBonusToUse != null)
                            statsComponent.RemoveStatModifier(CalculatedStatLevel.PreCombat, clanBonusToUse);
                    }
                    statsComponent.StatTable = null;
                }
            }
        }

        /// <summary>
        /// Computes four MOBA stat sets from the shared template. The first pass applies no outfit:
        /// its pre-combat stats become the start base, and after mobaPlayerStatsCalculator.Setup
        /// its combat stats become the final base. The template is then reset and the skin applied,
        /// and the same two reads give the start and final bonus sets. Heroes without MOBA data
        /// leave all four sets untouched.
        /// </summary>
        public void GetMOBAStats(string heroID, int heroUniqueID, int star, int level, string skinID, int skinLevel, ref Stats startBaseStats, ref Stats startBonusStats, ref Stats finalBaseStats, ref Stats finalBonusStats)
        {
            CreateBaseCharacter();

            if (baseCharacter != null)
            {
                StatsComponent statsComponent = baseCharacter.GetComponent<StatsComponent>();
                MOBAHeroData data = GetMOBAHeroData(heroID);
                if (data != null)
                {
                    statsComponent.InitDatabase(true);
                    statsComponent.StatTable = data.StatsTable;
                    statsComponent.Reset();
                    // Init always uses star 2 and level 0, the first slot that
                    // OnMOBAChampionsDatabaseChanged fills in each MOBA stat array; the hero's own
                    // star and level are passed only to the calculator below.
                    statsComponent.Init(2, 0);
                    if (statsComponent.IsValidStatTable)
                    {
                        GearComponent gearComponent = baseCharacter.GetComponent<GearComponent>();
                        // Gear is emptied so that gear left from an earlier GetPVEStats call on
                        // the shared template is not counted.
                        gearComponent.Init(new List<GearInstance>(), true);
                        CharacterOutfitComponent outfitComponent = baseCharacter.GetComponent<CharacterOutfitComponent>();
                        outfitComponent.ApplyOutfit(null, 0, true); // MOBA doesn't support outfit levels

                        statsComponent.CalcPreCombatStats();
                        startBaseStats = statsComponent.GetCalculatedStats(CalculatedStatLevel.PreCombat);

                        mobaPlayerStatsCalculator.Setup(heroID, star, level);
                        statsComponent.CalcCombatStats();
                        finalBaseStats = statsComponent.GetCalculatedStats(CalculatedStatLevel.Combat);

                        // The calculator keeps the Setup from the first pass, so both final sets
                        // use the hero's star and level.
                        statsComponent.Reset();
                        statsComponent.Init(2, 0);
                        outfitComponent.ApplyOutfit(skinID, skinLevel, true); // MOBA doesn't support outfit levels
                        statsComponent.CalcPreCombatStats();
                        startBonusStats = statsComponent.GetCalculatedStats(CalculatedStatLevel.PreCombat);

                        statsComponent.CalcCombatStats();
                        finalBonusStats = statsComponent.GetCalculatedStats(CalculatedStatLevel.Combat);
                    }

                    statsComponent.StatTable = null;
                }
            }
        }

        /// <summary>
        /// Stats compared for a Stat awakening bonus, in this order; only the first one that
        /// differs is reported.
        /// </summary>
        static readonly List<Stats.Type> awakeningBonusStats = new List<Stats.Type>() {
            Stats.Type.AttackSpeed,
            Stats.Type.MoveSpeed,
            Stats.Type.Range,
            Stats.Type.CritRate,
            Stats.Type.CritDamage,
            Stats.Type.Accuracy,
            Stats.Type.Resistance
        };

        /// <summary>
        /// Returns at most one entry, and none when the hero is already awakened or cannot be
        /// awakened. The awakened form is looked up as the ID plus _awk, and both forms must exist.
        /// Stat bonuses compare both forms at star 1 and level 1, with no gear, skin or clan bonus.
        /// Leader trait bonuses appear only when the awakened form gains a leader slot. Skill
        /// bonuses report the first slot that is new or whose default skill changed.
        /// </summary>
        public List<AwakeningBonusDisplayInfo> GetAwakeningBonusDisplayInfo(string unawakenedHeroID)
        {
            HeroData initial = GetHeroData(unawakenedHeroID);
            List<AwakeningBonusDisplayInfo> toReturn = new List<AwakeningBonusDisplayInfo>();
            if (!initial.Awakened && initial.CanBeAwakened)
            {
                HeroData final = GetHeroData(initial.HeroID + "_awk");
                AwakeningBonusDisplayInfo info = null;
                switch(initial.AwakeningBonus)
                {
                    case AwakeningBonusType.Stat :
                        Stats initialStats = Stats.Default;
                        Stats finalStats = Stats.Default;
                        Stats unusedStats = Stats.Default;
                        GetPVEStats(initial.HeroID, 1, 1, new List<GearInstance>(), null, 0, ref initialStats, ref unusedStats, false);
                        GetPVEStats(final.HeroID, 1, 1, new List<GearInstance>(), null, 0, ref finalStats, ref unusedStats, false);
                        foreach(var type in awakeningBonusStats)
                        {
                            if (initialStats[type] != finalStats[type])
                            {
                                info = new AwakeningBonusDisplayInfo();
                                string value;
                                // Percentage stats show the raw difference; other stats show the
                                // relative change, so a value rising from 100 to 110 passes 0.1.
                                if (type.IsPercentageStat())
                                    value = MoreLocalization.FormatPercentage(World.Localization, (finalStats[type] - initialStats[type]));
                                else
                                    value = MoreLocalization.FormatPercentage(World.Localization, (finalStats[type] - initialStats[type]) / initialStats[type]);
                                info.StatType = type;
                                info.DisplayText = World.Localization.FormatString("menu.awakeningbonus_modifiedstat", string.Format("statsName.{0}", type), value);
                                break;
                            }
                        }
                        break;
                    case AwakeningBonusType.LeaderTrait :
                        if(!initial.Skills.ContainsKey(SkillComponent.SkillHudPositionId.LeaderSkill) && final.Skills.ContainsKey(SkillComponent.SkillHudPositionId.LeaderSkill))
                        {
                            info = new AwakeningBonusDisplayInfo();
                            info.Skill = final.Skills[SkillComponent.SkillHudPositionId.LeaderSkill][""];
                            if (string.IsNullOrEmpty(info.Skill.LeaderSkillElement))
                                info.DisplayText = World.Localization.FormatString("menu.awakeningbonus_newleadertrait", info.Skill.LocId);
                            else
                                info.DisplayText = World.Localization.FormatString("menu.awakeningbonus_newleadertrait", World.Localization.FormatString(info.Skill.LocId, string.Format("menu.common_element_{0}", info.Skill.LeaderSkillElement)));
                        }
                        break;
                    case AwakeningBonusType.Skill :
                        foreach(var kv in final.Skills)
                        {
                            if (!initial.Skills.ContainsKey(kv.Key))
                            {
                                info = new AwakeningBonusDisplayInfo();
                                info.Skill = kv.Value[""];
                                info.DisplayText = World.Localization.FormatString("menu.awakeningbonus_newskill", kv.Value[""].LocId);
                                break;
                            }
                            else if(initial.Skills[kv.Key][""].SkillID != kv.Value[""].SkillID)
                            {
                                info = new AwakeningBonusDisplayInfo();
                                info.Skill = kv.Value[""];
                                info.DisplayText = World.Localization.FormatString("menu.awakeningbonus_changedskill", initial.Skills[kv.Key][""].LocId, kv.Value[""].LocId);
                                break;
                            }
                        }
                        break;
                }

                if (info != null)
                    toReturn.Add(info);
            }

            return toReturn;
        }

        /// <summary>
        /// True only when the stat exactly equals its cap's minimum or maximum; a stat with no cap
        /// entry is never capped.
        /// </summary>
        public bool IsStatCapped(Stats stats, Stats.Type statsType)
        {
            StatCap capTable;
            if(!StatCaps.TryGetValue(statsType, out capTable))
            {
                return false;
            }
            return (capTable.MinValue.HasValue && stats[statsType] == capTable.MinValue) || (capTable.MaxValue.HasValue && stats[statsType] == capTable.MaxValue);
        }

        /// <summary>
        /// Resolves equation variables outside combat for skill descriptions: character stats
        /// through Attacker.Stats.&lt;type&gt;, Attacker.Health.TotalHP as the Health stat, and
        /// three skill-up modifiers.
        /// </summary>
        private class SkillDescriptionEquationContext : IEquationContext
        {
            private const string StatsVariablePrefix = "Attacker.Stats.";

            private Stats stats;
            private Dictionary<string, float> skillUpValues;

            public SkillDescriptionEquationContext(Stats stats, List<SkillUpData> skillUpData)
            {
                this.stats = stats;
                // The modifiers start at 0, and each matching skill-up first adds its percent of
                // the current value, then its flat bonus. For example, flat 0.1 followed by
                // percent 0.5 gives 0.1 and then 0.15, while a percent-only first skill-up adds
                // nothing to 0.
                skillUpValues = new Dictionary<string, float>()
                {
                    { "SkillUpDamageModifier", 0f },
                    { "SkillUpHealModifier", 0f },
                    { "SkillUpShieldModifier", 0f }
                };

                if (skillUpData != null)
                {
                    foreach (SkillUpData up in skillUpData)
                    {
                        if (!string.IsNullOrEmpty(up.ParameterChanged) && skillUpValues.ContainsKey(up.ParameterChanged))
                        {
                            skillUpValues[up.ParameterChanged] += skillUpValues[up.ParameterChanged] * up.BonusValue_percent;
                            skillUpValues[up.ParameterChanged] += up.BonusValue_flat;
                        }
                    }
                }
            }

            /// <summary>
            /// Any other variable throws EquationException. HasVariableValue applies the same rules
            /// without throwing, and the two must accept the same names.
            /// </summary>
            public float GetVariableValue(string variableName)
            {
                if (variableName == "Attacker.Health.TotalHP")
                    variableName = "Attacker.Stats.Health";

                if (skillUpValues.ContainsKey(variableName))
                    return skillUpValues[variableName];

                if (!variableName.StartsWith(StatsVariablePrefix))
                    throw new EquationException(string.Format("Trying to use a variable({0}) that cannot be resolved outside of combat", variableName));

                Stats.Type statType;
                if (!Enum.TryParse<Stats.Type>(variableName.Substring(StatsVariablePrefix.Length), out statType))
                    throw new EquationException(string.Format("Invalid stat name for variable {0}", variableName));

                return stats[statType];
            }

            public bool HasVariableValue(string variableName)
            {
                if (variableName == "Attacker.Health.TotalHP")
                    variableName = "Attacker.Stats.Health";

                if (skillUpValues.ContainsKey(variableName))
                    return true;

                if (!variableName.StartsWith(StatsVariablePrefix))
                    return false;

                Stats.Type statType;
                return Enum.TryParse<Stats.Type>(variableName.Substring(StatsVariablePrefix.Length), out statType);
            }
        }

        /// <summary>
        /// Parsed equation with its player-ally and enemy multipliers; ParseEquations sets each
        /// multiplier to 1.0 when its column is missing.
        /// </summary>
        internal struct EquationAndMultipliers
        {
            public Equation Equation;
            public float PlayerAllyMultiplier;
            public float EnemyMultiplier;
        }
    }
}
