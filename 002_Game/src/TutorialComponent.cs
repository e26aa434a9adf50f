using System;
using System.Collections.Generic;
using System.Linq;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public class TutorialComponent : Component
	{
		readonly DatabaseLoader loader = new DatabaseLoader();

		Dictionary<string, DisplayModeRow> displayModes = new Dictionary<string, DisplayModeRow>();

		TutorialData current;

		TutorialData sideStep;

		public bool IsTutorialEnabled { get; set; }

		/// <summary>
		/// The level a player goes back to outside a match.
		/// </summary>
		public string DefaultLevel { get; set; }

		/// <summary>
		/// The sequence files that the tutorial replaces by its own variant, by original path.
		/// </summary>
		public Dictionary<string, string> AltFilenames { get; } = new Dictionary<string, string>();

		/// <summary>
		/// Whether the server has the player's tutorial state (the profile says so once).
		/// </summary>
		public bool IsServerReady { get; private set; }

		[FileName("All", "*.xlsx")]
		public string TutorialDatabase { get; set; } = "Design/Tutorial.xlsx";

		public List<TutorialData> Tutos { get; private set; } = new List<TutorialData>();

		/// <summary>
		/// The tutorial's steps in order, by id.
		/// </summary>
		public List<string> StepIds { get; } = new List<string>();

		/// <summary>
		/// The steps that a request of the player ends (action points): once the request went
		/// through, the tutorial goes on from the step after them.
		/// </summary>
		public HashSet<string> ActionPointIds { get; } = new HashSet<string>();

		// The conditions that the screens set and the side steps' triggers read, by name.
		public Dictionary<string, bool> TriggerMenuConditionDict { get; } = new Dictionary<string, bool>();

		public bool IsTutorialRunning => IsTutorialEnabled && current != null;

		// What the tutorial tells the UI and the tracking.
		public event EventHandler<TutorialEventArgs> TutorialBeginEvent;

		public event EventHandler<TutorialEventArgs> TutorialRepeatEvent;

		public event EventHandler<TutorialEventArgs> TutorialFailureEvent;

		public event EventHandler<TutorialEventArgs> TutorialEndedEvent;

		public event EventHandler<TutorialEventArgs> TutorialRunSideStepEvent;

		public event EventHandler<TutorialEventArgs> TutoDirectlyLoadEvent;

		public event EventHandler<TutorialEventArgs> TutorialStartedEvent;

		public event EventHandler<TutorialEventArgs> TutorialReconnectionEvent;

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnTutorialDatabaseChanged;
			loader.LoadAsync(TutorialDatabase, World, true);
		}

		protected override void OnDestroy()
		{
			loader.Dispose();
			base.OnDestroy();
		}

		public string GetDefaultLevel()
		{
			return DefaultLevel;
		}

		/// <summary>
		/// The level the profile goes to: the one it names, else the default level.
		/// </summary>
		public LevelArguments LevelToLoad(PlayerProfileComponent profile)
		{
			return LevelArguments.FromFile(string.IsNullOrEmpty(profile?.LevelToLoad) ? GetDefaultLevel() : profile.LevelToLoad);
		}

		/// <summary>
		/// Swaps a sequence file for the tutorial's variant while the tutorial is on.
		/// </summary>
		public void GetAltFilename(ref string filename)
		{
			if (IsTutorialEnabled && filename != null && AltFilenames.TryGetValue(filename, out string alt))
				filename = alt;
		}

		public void OnServerReady()
		{
			IsServerReady = true;
		}

		/// <summary>
		/// Whether the profile's tutorial step is one the player is in: the tutorial runs and the
		/// profile names a step.
		/// </summary>
		public bool IsValideStep(string step)
		{
			return IsTutorialEnabled && !string.IsNullOrEmpty(step);
		}

		static List<T> Rows<T>(Database database, string name)
		{
			Database.Table table;
			if (!database.Tables.TryGetValue(name, out table))
				return new List<T>();
			return table.Rows.Select(r => (T)Database.LoadRow(table, r, typeof(T))).ToList();
		}

		static string[] Split(string list)
		{
			return string.IsNullOrEmpty(list) ? new string[0] : list.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
		}

		static TutorialDefData ToStep(StepRow row)
		{
			switch (row.Kind)
			{
				case "Game":
					return new GameCmd { Cmd = row.Cmd, Args = Split(row.Args) };
				case "Sequence":
					return new SequenceBlock();
			}
			UICmd step = row.Kind == "HUD" ? new HUDCmd { HintImage = row.HintImage, HintPosition = row.HintPosition, HUDDisplayMode = row.HUDDisplayMode } : new UICmd();
			step.TargetId = row.TargetId;
			step.ListTargetIndex = row.ListTargetIndex;
			step.AllowInteractions = row.AllowInteractions;
			step.Duration = row.Duration;
			step.HighlightTarget = row.HighlightTarget;
			step.StringId = row.StringId;
			step.TextPosition = row.TextPosition;
			step.ExitType = row.ExitType;
			step.ExitParam = row.ExitParam;
			foreach (string reward in Split(row.Rewards))
			{
				string[] pair = reward.Split(':');
				int amount;
				step.RewardsTableList.Add(new LevelRewardData { Id = pair[0], Amount = pair.Length > 1 && int.TryParse(pair[1], out amount) ? amount : 1 });
			}
			return step;
		}

		void OnTutorialDatabaseChanged(Database database)
		{
			var defs = Rows<StepRow>(database, "Steps").Where(x => x.TutorialDefName != null).GroupBy(x => x.TutorialDefName)
				.ToDictionary(g => g.Key, g => new TutorialDef { Name = g.Key, TutorialDataList = g.Select(ToStep).ToList() });
			var tutos = Rows<TutorialData>(database, "Tutorials").Where(x => x.Id != null).ToList();
			foreach (TutorialData tuto in tutos)
				tuto.TutorialDef = tuto.TutorialDefName != null && defs.ContainsKey(tuto.TutorialDefName) ? defs[tuto.TutorialDefName] : null;
			Tutos = tutos;
			displayModes = Rows<DisplayModeRow>(database, "HUDDisplayModes").Where(x => x.Mode != null).GroupBy(x => x.Mode).ToDictionary(g => g.Key, g => g.First());
		}

		TutorialData Find(string id)
		{
			return id == null ? null : Tutos.FirstOrDefault(x => x.Id == id);
		}

		void Raise(EventHandler<TutorialEventArgs> handler, TutorialData data)
		{
			handler?.Invoke(this, new TutorialEventArgs { Tdata = data });
		}

		public string[] GetDisplayDataList(string mode)
		{
			DisplayModeRow row;
			return mode != null && displayModes.TryGetValue(mode, out row) ? Split(row.Hidden) : new string[0];
		}

		public string[] GetDisplayLockDataList(string mode)
		{
			DisplayModeRow row;
			return mode != null && displayModes.TryGetValue(mode, out row) ? Split(row.Locked) : new string[0];
		}

		// The tutorials' run: the main tutorial goes on from the profile's step, one tutorial after
		// another (NextId, or FailureId after a failure); side steps start when their screen opens or
		// their level is lost, once each.

		/// <summary>
		/// Starts the tutorial at the profile's step; the one already running starts again
		/// (TutorialRepeatEvent).
		/// </summary>
		public void StartTutorial()
		{
			if (!IsTutorialEnabled)
				return;
			TutorialData tuto = Find(World.GetProfileComponent()?.TutorialSection?.StartingStep);
			Raise(TutorialStartedEvent, tuto);
			if (tuto == null)
				return;
			bool repeat = current == tuto;
			current = tuto;
			Raise(repeat ? TutorialRepeatEvent : TutorialBeginEvent, tuto);
		}

		/// <summary>
		/// The running tutorial ended: the profile's step becomes the next tutorial (or the one
		/// that follows a failure), which begins at once; with none left the tutorial is finished.
		/// </summary>
		public void CompletedTuto(string id, bool success)
		{
			if (current == null || current.Id != id)
				return;
			TutorialData done = current;
			current = null;
			Raise(success ? TutorialEndedEvent : TutorialFailureEvent, done);
			PlayerProfileComponent profile = World.GetProfileComponent();
			TutorialData next = Find(success ? done.NextId : done.FailureId);
			if (profile?.TutorialSection != null)
				profile.TutorialSection.StartingStep = next?.Id;
			if (next == null)
			{
				if (profile != null)
					profile.FinishedTutorial = true;
				return;
			}
			current = next;
			Raise(TutorialBeginEvent, next);
		}

		/// <summary>
		/// A side step whose screen opened: true when one starts (one not done yet, whose
		/// condition, if it names one, holds).
		/// </summary>
		public bool OnMenuOpen(string viewId)
		{
			if (!IsTutorialEnabled || sideStep != null)
				return false;
			PlayerProfileComponent profile = World.GetProfileComponent();
			bool condition;
			TutorialData tuto = Tutos.FirstOrDefault(x => x.TriggerMenu == viewId && !IsSideStepDone(profile, x.Id)
				&& (!TriggerMenuConditionDict.TryGetValue(x.Id, out condition) || condition));
			return RunSideStep(tuto);
		}

		/// <summary>
		/// The level was lost: the side step of that level starts, if it is not done yet.
		/// </summary>
		public void OnDeadScreen(LevelType levelType, string missionId, string scenarioId)
		{
			if (!IsTutorialEnabled || sideStep != null)
				return;
			string level = levelType + "/" + scenarioId + "/" + missionId;
			PlayerProfileComponent profile = World.GetProfileComponent();
			RunSideStep(Tutos.FirstOrDefault(x => x.TriggerLevel == level && !IsSideStepDone(profile, x.Id)));
		}

		static bool IsSideStepDone(PlayerProfileComponent profile, string id)
		{
			return profile?.SideStepStatus != null && profile.SideStepStatus.ContainsKey(id);
		}

		bool RunSideStep(TutorialData tuto)
		{
			if (tuto == null)
				return false;
			sideStep = tuto;
			Raise(TutorialRunSideStepEvent, tuto);
			return true;
		}

		/// <summary>
		/// The side step is done and does not start again.
		/// </summary>
		public void CompleteTutorialSideBlock(string id)
		{
			World.GetProfileComponent()?.SetSideStepDone(id);
			if (sideStep?.Id == id)
			{
				sideStep = null;
				Raise(TutorialEndedEvent, Find(id));
			}
		}

		/// <summary>
		/// Ends the side step that runs, without marking it done.
		/// </summary>
		public static void JustEndIt()
		{
			TutorialComponent tutorial = GameApplication.Instance?.World?.GetGlobalComponent<TutorialComponent>();
			if (tutorial?.sideStep == null)
				return;
			TutorialData ended = tutorial.sideStep;
			tutorial.sideStep = null;
			tutorial.Raise(tutorial.TutorialEndedEvent, ended);
		}

		/// <summary>
		/// Skips the rest of the main tutorial: it ends and the profile's tutorial is finished.
		/// </summary>
		public static void CompleteRemainingTutorial()
		{
			TutorialComponent tutorial = GameApplication.Instance?.World?.GetGlobalComponent<TutorialComponent>();
			if (tutorial == null)
				return;
			TutorialData ended = tutorial.current;
			tutorial.current = null;
			PlayerProfileComponent profile = tutorial.World.GetProfileComponent();
			if (profile != null)
			{
				if (profile.TutorialSection != null)
					profile.TutorialSection.StartingStep = null;
				profile.FinishedTutorial = true;
			}
			if (ended != null)
				tutorial.Raise(tutorial.TutorialEndedEvent, ended);
		}

		// The step after the profile's tutorial step when that step is an action point; null
		// otherwise, or when the tutorial does not run.
		string GetNextIdIfAP(PlayerProfileComponent profile)
		{
			string step = profile?.TutorialSection?.StartingStep;
			if (!IsTutorialEnabled || step == null || !ActionPointIds.Contains(step))
				return null;
			int index = StepIds.IndexOf(step);
			return index >= 0 && index + 1 < StepIds.Count ? StepIds[index + 1] : null;
		}

		public string GetNextIdIfAP()
		{
			return GetNextIdIfAP(World.GetProfileComponent());
		}

		/// <summary>
		/// After a request of the profile went through: at an action point the profile's tutorial
		/// goes on from the next step, so a restart does not ask for the action again.
		/// </summary>
		public void CheckTransactionSafe(PlayerProfileComponent profile)
		{
			string next = GetNextIdIfAP(profile);
			if (next != null)
				profile.TutorialSection.StartingStep = next;
		}

		/// <summary>
		/// The mission start that the server accepted names the step the tutorial goes on from:
		/// the local profile takes it even before its own copy is synchronized.
		/// </summary>
		public void EnsureMissionStepIsSetHack(string step)
		{
			var section = World.GetProfileComponent()?.TutorialSection;
			if (!string.IsNullOrEmpty(step) && section != null)
				section.StartingStep = step;
		}

		// A row of the "Steps" table: one step of a definition, of a kind (UI, HUD, Game or
		// Sequence); Rewards: "id:amount" pairs separated by commas.
		class StepRow
		{
			public string TutorialDefName { get; set; }
			public string Kind { get; set; }
			public string TargetId { get; set; }
			public int ListTargetIndex { get; set; }
			public bool AllowInteractions { get; set; }
			public float Duration { get; set; }
			public bool HighlightTarget { get; set; }
			public string StringId { get; set; }
			public string TextPosition { get; set; }
			public string ExitType { get; set; }
			public string ExitParam { get; set; }
			public string Rewards { get; set; }
			public string HintImage { get; set; }
			public string HintPosition { get; set; }
			public string HUDDisplayMode { get; set; }
			public string Cmd { get; set; }
			public string Args { get; set; }
		}

		// A row of the "HUDDisplayModes" table: the HUD targets a mode hides and locks (comma
		// separated).
		class DisplayModeRow
		{
			public string Mode { get; set; }
			public string Hidden { get; set; }
			public string Locked { get; set; }
		}
	}
}
