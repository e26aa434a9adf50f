/*
 * Holds the settings for one wave spawn and keeps a SpawnedHeroData record in step with a table
 * row chosen by stat override ID and current difficulty. On creation it takes the database path
 * and table from a parent EncounterComponent when its own are empty, subscribes to difficulty
 * changes and builds the spawn data. Later changes to the override ID, the table or the difficulty
 * rebuild that data through OnTableRefreshed. On start it registers in the global
 * GameplayComponent list, whose index becomes its ID, and on stop it drops the difficulty
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Newtonsoft.Json;
using Ixtarex.DeltaDNA;
using Newtonsoft.Json.Linq;

namespace Game
{
	internal class PawnEventArgs : EventArgs
	{
		public bool IsTagged { get; private set; }

		public GameObject Pawn { get; private set; }

		public WaveSpawnDescriptor Descriptor { get; private set; }

		public PawnEventArgs(bool isTagged, GameObject spawnedPawn, WaveSpawnDescriptor descriptor)
		{
			IsTagged = isTagged;
			Pawn = spawnedPawn;
			Descriptor = descriptor;
		}
	}

	[Component("Gameplay/Encounter/Wave Spawn Descriptor", false), Scriptable]
	class WaveSpawnDescriptor : PropertyTableComponent, IFastAccess
	{
		public enum State
		{
			Wait,
			Spawning,
			SpawnedSuccess,
			SpawnedFailure,
		}

		// Settings
		public LaneComponent Lane { get; set; }

		public FactionComponent Faction { get; set; }
		public string SpawnTeam { get; set; }

		public int SpawnAnimation { get; set; } = -1;

		public float SpawnDelay { get; set; }

		public float WakeUpRange { get; set; } = -1f;

		public bool WakeUpOnAnyPlayerAction { get; set; } = false;

		public bool SlowPreSpawnMoveSpeed { get; set; } = false;

		public List<NeutralPathNodeComponent> NodeList { get; set; } = new List<NeutralPathNodeComponent>();

		[FileName("All", "*.tx")]
		public string BasicAIPath { get; set; } = "AI/basic_ai.tx";

		[FileName("All", "*.tx")]
		public string PreSpawnAIPath { get; set; }

		public bool ShouldBeTargetable { get; set; } = true;

		public FactionComponent WakeUpFaction { get; set; }

		[Scriptable]
		public WaveComponent.SpawnModeType SpawnMode { get; set; }

		public WaveComponent.SpawnProximityType SpawnProximity { get; set; }

		public bool IsTagged { get; set; } = false;

		public string SpawnName { get; set; } = null;

		string statOverrideID = "";

		[Choice("SpawnOverrideID_Values")]
		public string StatOverrideID
		{
			get
			{
				return statOverrideID;
			}

			set
			{
				// The rebuild follows the assignment so SpawnData reflects the new ID at once;
				// before creation OnTableRefreshed skips it and OnCreate builds the data instead.
				statOverrideID = value;
				OnTableRefreshed();
			}
		}

		/// <summary>
		/// Feeds the StatOverrideID choice list: "(None)" maps to an empty ID, and each value in
		/// the SpawnData.Id column maps to itself, so repeated IDs collapse to one entry.
		/// </summary>
		Dictionary<string, string> SpawnOverrideID_Values
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["(None)"] = "";
				if (table != null)
				{
					object[] IDs = (object[])table.GetColumnForField("SpawnData.Id");
					foreach (string ID in IDs) result[ID] = ID;
				}

				return result;
			}
		}

		[TemplateIgnore(true), Browsable(false)]
		public SpawnedHeroData SpawnData { get; set; } = new SpawnedHeroData();

		bool _spawnAnimationCancelled;
		[TemplateIgnore(true), Browsable(false)]
		public bool SpawnAnimationCancelled
		{
			get { return _spawnAnimationCancelled; }
			set { NotifySet(ref _spawnAnimationCancelled, value); }
		}

		[TemplateIgnore(true), Browsable(false)]
		public bool SpawnDelayCancelled { get; set; } = false;

		// Runtime data
		[TemplateIgnore(true), Browsable(false)]
		public State SpawnState = State.Wait;

		[TemplateIgnore(true), Browsable(false)]
		public WaveSpawnPointComponent SpawnPoint;

		[TemplateIgnore(true), Browsable(false)]
		public GameObject Pawn;

		[TemplateIgnore(true), Browsable(false)]
		public IWakeUpTransmitter wakeUpTransmitter;

		[TemplateIgnore(true), Browsable(false)]
		public int SpawnDescriptorID { get; private set; }

		DifficultyComponent difficultyComp;
		MonsterListComponent monsterList;

		protected override void OnCreate()
		{
			difficultyComp = World.GetGlobalComponent<DifficultyComponent>();
			// Paired with the unsubscribe in OnStop; without it a difficulty change would leave
			// SpawnData built from the old difficulty's row.
			difficultyComp.DifficultyChanged += OnDifficultyChanged;

			monsterList = World.GetGlobalComponent<MonsterListComponent>();

			EncounterComponent parent = GameObject.Parent?.GetComponent<EncounterComponent>();
			if (parent != null)
			{
				if (string.IsNullOrEmpty(DatabasePath))
					DatabasePath = parent.DatabasePath;

				if (string.IsNullOrEmpty(Table))
					Table = parent.Table;
			}

			CreateSpawnData();

			base.OnCreate();
		}

		public override void OnStart()
		{
			base.OnStart();
			GameplayComponent gameplayComp = World.GetGlobalComponent<GameplayComponent>();
			// Reuses the index if this descriptor is already listed, otherwise appends it; e.g.
			// with three descriptors registered, a new one gets ID 3.
			SpawnDescriptorID = gameplayComp.WaveSpawnDescriptors.IndexOf(this);
			if (SpawnDescriptorID == -1)
			{
				SpawnDescriptorID = gameplayComp.WaveSpawnDescriptors.Count;
				gameplayComp.WaveSpawnDescriptors.Add(this);
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			difficultyComp.DifficultyChanged -= OnDifficultyChanged;
		}

		void OnDifficultyChanged(object sender, DifficultyComponent.DifficultyChangedEventArgs e)
		{
			OnTableRefreshed();
		}

		protected override void OnTableRefreshed()
		{
			// CreateSpawnData relies on the difficulty and monster list components fetched in
			// OnCreate, so refreshes are ignored until the component is created.
			if (Created)
			{
				CreateSpawnData();
			}
		}

		void CreateSpawnData()
		{
			// Clearing first means a rebuild that finds no row leaves no entries from the previous
			// row.
			SpawnData.OverriddenStats.Clear();
			SpawnData.SkillWeights.Clear();
			SpawnData.SkillInUseDelays.Clear();
			SpawnData.SkillInitialCooldowns.Clear();
			SpawnData.SkillTemplateOverride.Clear();

			if (table != null)
			{
				int difficultyIndex = table.GetFieldIndex("Difficulty");
				int spawnDataIDIndex = table.GetFieldIndex("SpawnData.Id");
				// Takes the first row whose Id equals the override ID and, only when a Difficulty
				// column exists, whose difficulty text parses to the current difficulty; a row
				// marked Hard is passed over while another difficulty is active, as is a row whose
				// text does not parse.
				object[] foundRow = table.Rows.FirstOrDefault(x =>
				{
					if (x[spawnDataIDIndex] as string != statOverrideID)
						return false;

					if (difficultyIndex != -1)
					{
						Difficulty difficulty;
						string difficultyString = x[difficultyIndex] as string;
						if (!Enum.TryParse<Difficulty>(difficultyString, out difficulty) || difficulty != difficultyComp.Difficulty)
							return false;
					}

					return true;
				});

				if (foundRow != null)
				{
					// With a valid monster list the row only supplies a MonsterTemplate name and
					// the list fills SpawnData; the return skips the row's own properties even
					// when that column is absent.
					if (monsterList.ValidMonsterList)
					{
						int monsterTemplateIndex = table.GetFieldIndex("MonsterTemplate");
						if (monsterTemplateIndex != -1)
						{
							string monsterTemplate = foundRow[monsterTemplateIndex] as string;
							monsterList.SetSpawnData(monsterTemplate, SpawnData);
						}
						return;
					}

					ApplyPropertiesFromRow(foundRow);
					SpawnData.FormatNonStandardData(table, foundRow);
				}
			}
		}
	}

}
