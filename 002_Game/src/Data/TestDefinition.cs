/*
 * Describes one scripted test run and the champions that take part in it. A TestDefinition row
 * holds the parsed test settings and also keeps state while the test runs: the team, the results
 * and the spawned members. When ChampionsListID is set, reading Variations expands the test into
 * one clone per champion choice, and each clone gets a single-champion team. A ChampionDefinition
 * describes one champion's setup. Its Gear is either loaded from a named gear-set table or built
 * from the flat bonus fields, and its skill levels come from a comma-separated string. Team,
 * Variations and Gear are built lazily and cached in private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json;

using Ixtarex.Util;
using Game.Output;

namespace Game.Data
{
    /// <summary>
    /// One test row, keyed by TestID through Id, together with its lazily built team and variations
    /// and the results gathered while it runs.
    /// </summary>
    public class TestDefinition : GameData<int>
    {
        // ------------------------------------------------------------------------
        #region Parsing data
        // ------------------------------------------------------------------------

        public int TestID { get; set; }

        /// <summary>
        /// Parsed rows leave this null, so LongTestID falls back to TestID. MakeTestVariations sets
        /// it to "&lt;parent id&gt;_&lt;hero output id&gt;".
        /// </summary>
        public string stringID;

        public string LongTestID
        {
            get
            {
                // For example, TestID 12 with no stringID gives "12".
                return stringID ?? TestID.ToString();
            }
        }
        
        public string TestDesc { get; set; } = string.Empty;

        public string ChampionsListID { get; set; } = string.Empty;

        public int Floor { get; set; }

        public string TeamID { get; set; } = string.Empty;
    
        public string Difficulty { get; set; } = string.Empty;

        public string LevelPath { get; set; } = string.Empty;

        public int NumberOfAttempts { get; set; }

        public string ExpectedResult { get; set; } = string.Empty;

        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds( 0 );

        public string Objective { get; set; } = string.Empty;

        public float TimeScale { get; set; }

        public int Timeout { get; set; }

        public int Attempts { get; set; }

        public override int Id { get { return TestID; } }

        #endregion


        /// <summary>
        /// Database from which MakeTestVariations loads the champion-choice table named by
        /// ChampionsListID.
        /// </summary>
        public Database Data { get; set; }

        public DataTable< int, ChampionChoiceDefinition > ChampionsDB { get; set; }

        /// <summary>
        /// Holds either the table passed to SetTeam or the one Team builds from TeamID. Whichever
        /// is set first is the one kept.
        /// </summary>
        private DataTable< string, ChampionDefinition > team;

        /// <summary>
        /// Cache for Variations. Once built, later changes to ChampionsListID do not rebuild it.
        /// </summary>
        private DataTable<int, TestDefinition> tests;

        public DataTable< string, BonusSetDefinition > BonusDB { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// Copies Table and the parsed settings only. stringID, Data, team, Details and the result
        /// lists start fresh on the copy, and variations overwrite the fields they need afterwards.
        /// </summary>
        public TestDefinition Clone()
        {
            return new TestDefinition
            {
                // Members part of the base GameData:
                Table = Table,
                TestID = TestID,
                
                TestDesc = TestDesc,
                
                ChampionsListID = ChampionsListID,
                TeamID = TeamID,
                Difficulty = Difficulty,
                Floor = Floor,
                LevelPath = LevelPath,
                NumberOfAttempts = NumberOfAttempts,
                ExpectedResult = ExpectedResult,
                Duration = Duration,
                Objective = Objective,
                TimeScale = TimeScale,
                Timeout = Timeout,
                Attempts = Attempts,
                
                // A full clone would need ChampionsDB & BonusDB... but we control its usage in MakeTestVariations.
            };
        }

        public void SetTeam( DataTable<string, ChampionDefinition> userTeam )
        {
            team = userTeam;
        }

        public DataTable< string, ChampionDefinition > Team
        {
            // Builds the table from TeamID only when SetTeam has not supplied one, then caches it.
            get { return team ?? (team = new DataTable<string, ChampionDefinition>( Db, TeamID )); }
        }

        public bool HasVariations
        {
            // Only a test that names a champion list expands into variations.
            get { return !string.IsNullOrEmpty( ChampionsListID ); }
        }

        private List< TestDefinition > TestVariations
        {
            // Builds a fresh list on every read and gives null when there are no variations.
            // Variations is the cached entry point.
            get { return HasVariations ? MakeTestVariations( this ) : null; }
        }

        private static string OutputTableId( string table, string championsList )
        {
            // For example, table "Tests" and list "Heroes" give "Tests_x_Heroes".
            return string.Format( "{0}_x_{1}", table, championsList );
        }

        private static List<TestDefinition> MakeTestVariations( TestDefinition test )
        {            
            var customTeam = new DataTable<int, ChampionChoiceDefinition>( test.Data, test.ChampionsListID );
            
            // Entries flagged SkipTest produce no variation.
            var list = (customTeam != null ? customTeam.List : test.ChampionsDB.List)
                        .Where( entry => !entry.SkipTest );

            var outputList = new List<TestDefinition>();
            
            list.ForEach( hero =>
            {
                // Each variation starts as a copy of the parent and is then specialised for one
                // hero.
                var testVariation = test.Clone();
                testVariation.Table = OutputTableId( test.Table, test.ChampionsListID );
                // For example, parent id 12 and a hero whose output id is "Knight" give
                // "12_Knight".
                testVariation.stringID = string.Format( "{0}_{1}", test.Id, ChampionChoiceDefinition.OutputTestId( hero ) );
                testVariation.TestDesc = hero.ChampionID;
                // Clearing the list makes HasVariations false on the variation, so a variation
                // never expands again.
                testVariation.ChampionsListID = null;

                testVariation.Details = GetGearName(hero);
                // The variation's team holds only this hero, converted with the parent's BonusDB.
                // SetTeam then stops Team from loading TeamID.
                var championList = new List< ChampionDefinition > { hero.ToChampionDefinition(test.BonusDB) };
                testVariation.SetTeam( new DataTable< string, ChampionDefinition >( championList ) );

                outputList.Add( testVariation );
            });

            return outputList;
        }
        
        /// <summary>
        /// Picks a label in priority order: GearSet, then BonusSet, then SkillUps. It returns null
        /// when all three are empty; for example, an empty GearSet with BonusSet "B1" gives "B1".
        /// </summary>
        private static string GetGearName( ChampionChoiceDefinition hero )
        {
            if (!string.IsNullOrEmpty(hero.GearSet))
            {
                return hero.GearSet;
            }

            if (!string.IsNullOrEmpty(hero.BonusSet))
            {
                return hero.BonusSet;
            }

            if (!string.IsNullOrEmpty(hero.SkillUps))
            {
                return hero.SkillUps;
            }
                        
            return null;
        }

        public DataTable<int, TestDefinition> Variations
        {
            get { return tests ?? (tests = new DataTable<int, TestDefinition>( TestVariations )); }
        }

        public Difficulty GameDifficulty
        {
            get
            {
                return Helpers.ParseEnum( Difficulty, Game.Difficulty.Count );
            }
        }

        /// <summary>
        /// Outcome of one attempt. Every shorter constructor chains to the five-argument one, with
        /// reason null, factor 1 and enemies null unless given. The TimeSpan-only form also sets
        /// result to Undefined.
        /// </summary>
        public struct ResultEntry
        {
            public ResultType       result;
            public string          reason;
            public TimeSpan         duration;
            /// <summary>
            /// Holds the time scale the attempt ran at.
            /// </summary>
            public float            factor;
            /// <summary>
            /// Enemies still alive when the attempt ended, where the caller supplies them.
            /// </summary>
            public IEnumerable<EnemyDescription> enemies;

            public ResultEntry( TimeSpan d )
                : this( ResultType.Undefined, d, 1, null ) { }

            public ResultEntry( ResultType r, TimeSpan d )
                : this( r, null, d, 1, null ) { }

            public ResultEntry( ResultType r, TimeSpan d, float timeScale )
                : this( r, null, d, timeScale, null ){ }

            public ResultEntry( ResultType r, TimeSpan d, float timeScale, IEnumerable<EnemyDescription> aliveEnemies )
                : this( r, null, d, timeScale, aliveEnemies ){}
            
            public ResultEntry( ResultType r, string why, TimeSpan d, float timeScale, IEnumerable<EnemyDescription> aliveEnemies )
            {
                result = r;
                reason = why;
                duration = d;
                factor = timeScale;
                enemies = aliveEnemies;
            }
        }

        /// <summary>
        /// Pairs a champion's definition with its spawned object. The constructor leaves Champion
        /// null until the caller assigns it.
        /// </summary>
        public class DataAndInstance
        {
            public ChampionDefinition Data;
            public HeroData Champion;
            public GameObject Instance;

            public DataAndInstance( ChampionDefinition data, GameObject instance )
            {
                Data = data;
                Instance = instance;
            }
        }

        public ResultType Expected
        {
            // Parses ExpectedResult, with ResultType.Undefined passed as the second argument to
            // ParseEnum.
            get { return Helpers.ParseEnum( ExpectedResult, ResultType.Undefined ); }
        }

        public ResultType Result { get; set; }

        /// <summary>
        /// Sized to ResultType.Count, giving one counter slot per result type.
        /// </summary>
        public int[] ResultStats { get; set; } = new int[ ResultType.Count.ToInt() ];

        public List< ResultEntry > Results { get; set; } = new List<ResultEntry>();

        public List< DataAndInstance > Members { get; set; } = new List<DataAndInstance>();
    }

    /// <summary>
    /// Setup for one champion: level, tier, gear and flat bonuses, and skill levels. Team tables
    /// key it by ChampionID.
    /// </summary>
    public class ChampionDefinition : GameData< string >
    {
        public string ChampionID { get; set; } = string.Empty;

        public int ChampionTier { get; set; }
        
        public int ChampionLevel { get; set; }

        public string GearSet { get; set; } = string.Empty;
        
        public float BonusAttack { get; set; }
        
        public float BonusAttackPercent { get; set; }
        
        public float BonusAttackSpeed { get; set; }
        
        public float BonusDefense { get; set; }
        
        public float BonusDefensePercent { get; set; }
        
        public float BonusHealth { get; set; }
        
        public float BonusHealthPercent { get; set; }

        public float BonusCritRate { get; set; }
        
        public float BonusCritDamage { get; set; }
        
        public float BonusCooldownSpeed { get; set; }
        
        public float BonusAccuracy { get; set; }
        
        public float BonusResistance { get; set; }
        
        public float BonusMoveSpeed { get; set; }

        public bool BonusLeech { get; set; }
        
        public bool BonusStun { get; set; }

        public string SkillUps { get; set; } = string.Empty;

        public override string Id { get { return ChampionID; } }
        
        //================================================================================================================================
        #region Bonus Info

        public int UniqueId
        {
            // One-based position of this row, so the first entry gets 1. GearInstances passes it
            // to each gear's GetInstance.
            get { return Index + 1; }
        }

        private bool HasGearSet
        {
            get { return !string.IsNullOrWhiteSpace(GearSetID); }
        }

        public string GearSetID
        {
            get { return GearSet; }
        }

        /// <summary>
        /// Cached gear table, taken from SetGear or built by MakeGearTable.
        /// </summary>
        private DataTable<int, GearSetDefinition> gear;
        public void SetGear(DataTable<int, GearSetDefinition> userGear)
        {
            gear = userGear;
        }

        public DataTable<int, GearSetDefinition> Gear
        {
            // When MakeGearTable yields null (no gear set and no bonuses), gear stays null and the
            // build runs again on every read.
            get { return gear ?? MakeGearTable(); }
        }

        private DataTable<int, GearSetDefinition> MakeGearTable()
        {
            if (HasGearSet)
            {
                // A named gear set takes precedence, and the bonus fields are then ignored.
                gear = new DataTable<int, GearSetDefinition>(Db, GearSetID);
            }
            else
            {
                gear = MakeGearTableFromBonus();
            }

            return gear;            
        }
        

        private DataTable<int, GearSetDefinition> MakeGearTableFromBonus()
        {
            // Each generated piece is level 1 and Legendary. Its set name is the slot number cast
            // to GearSetData.Type.
            Func<int, GearStatsType, float, GearSetDefinition> MakeGearEntry = (id, type, value) => new GearSetDefinition
            {
                Slot = id,
                Level = 1,
                GearSet = ((GearSetData.Type)id).ToString(),                
                Quality = Rarity.Type.Legendary.ToString(),
                MainStat = type.ToString(),
                MainStatValue = value
            };

            // bonusValues and bonusTypes are parallel lists, so index i of one must describe index
            // i of the other. Reordering only one of them mislabels every stat.
            var bonusValues = new List<float>
            {
                BonusAttack,
                BonusAttackPercent,
                BonusAttackSpeed,
                BonusDefense,
                BonusDefensePercent,
                BonusHealth,
                BonusHealthPercent,
                BonusCritRate,
                BonusCritDamage,
                BonusCooldownSpeed,
                BonusAccuracy,
                BonusResistance,
                BonusMoveSpeed
            };

            var bonusTypes = new List<GearStatsType>
            {
                GearStatsType.Attack_Flat,
                GearStatsType.Attack_Percent,
                GearStatsType.AttackDelay_Percent,
                GearStatsType.Defense_Flat,
                GearStatsType.Defense_Percent,
                GearStatsType.Health_Flat,
                GearStatsType.Health_Percent,
                GearStatsType.CritRate_Flat,
                GearStatsType.CritDamage_Flat,
                GearStatsType.SkillCooldownSpeed_Flat,
                GearStatsType.Accuracy_Flat,
                GearStatsType.Resistance_Flat,
                GearStatsType.MoveSpeed_Percent
            };

            var hasSpecialEffect = BonusLeech || BonusStun;
            var hasStatBonus = bonusValues.Any(bonus => bonus != 0);
            List<GearSetDefinition> gearList = null;

            if (hasStatBonus)
            {
                gearList = new List<GearSetDefinition>();

                // j counts only the non-zero bonuses, so slots stay consecutive. For example,
                // BonusAttack 50 and BonusHealth 200 give slot 0 Attack_Flat 50 and slot 1
                // Health_Flat 200.
                var j = 0;
                for (var i = 0; i < bonusValues.Count; i++)
                {
                    if (bonusValues[i] != 0)
                    {
                        // Add normal gear set with type and value!
                        var gearDef = MakeGearEntry( j, bonusTypes[i], bonusValues[i] );

                        gearList.Add(gearDef);

                        ++j;
                    }
                }
            }

            if (hasSpecialEffect)
            {
                var allSet = 4;
                // Leech wins over Stun when both are set. Energy is only the starting value, and
                // this branch runs only when one of them is true.
                var setType = GearSetData.Type.Energy;

                if (BonusLeech) setType = GearSetData.Type.Vampire;
                else if (BonusStun) setType = GearSetData.Type.Despair;

                if (gearList == null)
                {
                    gearList = new List<GearSetDefinition>();
                }

                // Fills slots 0 to 3 with the special set. Existing stat pieces are retagged, and
                // missing slots get a zero-value piece whose stat type is the slot number cast to
                // GearStatsType. For example, one attack bonus plus BonusLeech gives slot 0
                // retagged Vampire and three new Vampire pieces. Pieces beyond slot 3 keep their
                // slot-derived set name.
                for (var i = 0; i < allSet; ++i)
                {
                    if (gearList.Count > i)
                    {
                        gearList[i].GearSet = setType.ToString();
                    } 
                    else
                    {
                        var gearDef = MakeGearEntry( i, (GearStatsType)i, 0 );
                        gearDef.GearSet = setType.ToString();

                        gearList.Add( gearDef );
                    }
                }
            }

            // Null when there are neither stat bonuses nor special effects.
            return gearList != null ? new DataTable<int, GearSetDefinition>( gearList ) : null;
        }

        public bool HasSkillUps
        {
            get { return !string.IsNullOrWhiteSpace( SkillUps ); }
        }

        public int[] SkillLevels
        {
            // Splits on commas and turns blank parts into 0, so "3,,5" gives [3,0,5]. A
            // non-numeric part makes Convert.ToInt32 throw. The array is rebuilt on every access.
            get { return HasSkillUps ? SkillUps.Split(',').Select(x => !string.IsNullOrWhiteSpace(x) ? Convert.ToInt32(x) : 0).ToArray() : Enumerable.Empty<int>().ToArray(); }
        }

        public int Skill1
        {
            // Missing positions default to level 1. With "3,,5", Skill1 to Skill4 are 3, 0, 5 and
            // 1.
            get { return SkillLevels?.Length >= 1 ? SkillLevels[0] : 1; }
        }

        public int Skill2
        {
            get { return SkillLevels?.Length >= 2 ? SkillLevels[1] : 1; }
        }

        public int Skill3
        {
            get { return SkillLevels?.Length >= 3 ? SkillLevels[2] : 1; }
        }

        public int Skill4
        {
            get { return SkillLevels?.Length >= 4 ? SkillLevels[3] : 1; }
        }

        public Dictionary< SkillComponent.SkillHudPositionId, int > SkillUpsDict
        {
            get { return MakeSkillUpsDict(); }
        }

        private Dictionary<SkillComponent.SkillHudPositionId, int> MakeSkillUpsDict()
        {
            // Starts every HUD position at level 1, so positions not overridden below keep 1.
            var dict = Enum.GetValues( typeof(SkillComponent.SkillHudPositionId) ).Cast<SkillComponent.SkillHudPositionId>().ToDictionary( id => id, id => 1 );

            dict[ SkillComponent.SkillHudPositionId.AutoAttackSkill ] = Skill1;
            dict[ SkillComponent.SkillHudPositionId.FirstSkill ] = Skill2;
            dict[ SkillComponent.SkillHudPositionId.SecondSkill ] = Skill3;
            dict[ SkillComponent.SkillHudPositionId.ThirdSkill ] = Skill4;

            return dict;
        }

        internal List<GearInstance> GearInstances()
        {
            // Null rather than an empty list when there is no gear. Otherwise each piece is
            // instanced with UniqueId, and null instances are dropped.
            if( Gear == null || Gear.List == null || !Gear.List.Any() )
            {
                return null;
            }
            return Gear.List.Select( gear => gear.GetInstance( UniqueId ) ).Where( gear => gear != null ).ToList();
        }

        #endregion

        //================================================================================================================================
    }
}
