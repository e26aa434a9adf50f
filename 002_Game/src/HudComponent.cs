using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// What the in-game HUD and the social hub read from the HUD component: the events the game
	/// raises for them, and the UI's hooks.
	/// </summary>
	public class HudComponent : Component
	{
		/// <summary>
		/// The name under which the UI records the frame rate of the current fight.
		/// </summary>
		public static string recordFpsName;

		string delayedLevel;
		bool delayedLevelUnloadsCurrent;

		SoundEmitter loadingMusic;

		bool automodeEnabled;

		// The transitions (intros, cut-scenes) under way, by id.
		readonly HashSet<string> transitions = new HashSet<string>();

		public delegate void ShowThrobberDelegate(bool isVisible, string key, bool alwaysVisible);

		/// <summary>
		/// Set by the UI: shows or hides the throbber registered under a key.
		/// </summary>
		public ShowThrobberDelegate OnShowThrobber;

		/// <summary>
		/// Set by the UI: drops every throbber it shows.
		/// </summary>
		public Action OnClearThrobber;

		/// <summary>
		/// The UI's throbber of the server connection, shown or hidden with the connection's state.
		/// </summary>
		public Action<bool, GameClientComponent.ClientConnectedState> OnShowServerConnectionThrobber;

		/// <summary>
		/// Set by the UI: shows an error popup (title, text, whether the text scrolls, buttons).
		/// </summary>
		/// <summary>
		/// The UI's error popup: title, message, whether the player may close it, its buttons,
		/// an icon and whether it goes away by itself.
		/// </summary>
		public delegate void ShowErrorPopupDelegate(string title, string message, bool allowClose, List<ButtonAction> actions, string icon = null, bool dismissAfter = false);

		public ShowErrorPopupDelegate OnShowErrorPopup;

		/// <summary>
		/// Set by the UI: a developer's popup, as the error popup takes it.
		/// </summary>
		public ShowErrorPopupDelegate OnShowDebugPopup;

		public ShowErrorPopupDelegate OnShowErrorScrollablePopup;

		/// <summary>
		/// Set by the UI: tells that a handover code linked the profiles.
		/// </summary>
		public Action OnShowHandoverCodeSuccess;

		public delegate Task<bool> ShowQuestionPopupDelegate(string title, string text, string noButton, string yesButton, bool allowClose, int popupType);

		/// <summary>
		/// The UI's question popup, set by the UI.
		/// </summary>
		public ShowQuestionPopupDelegate OnShowQuestionPopup;

		public delegate Task<MOBATalent> ChooseMOBATalentDelegate(MOBATalent[] talentsToChooseFrom, CancellationToken ct);

		/// <summary>
		/// The UI's talent choice, set by the UI.
		/// </summary>
		public ChooseMOBATalentDelegate OnChooseMOBATalent;

		public delegate bool UpdateDebugTextDelegate(string id, string text, Vector2 screenPosition, Color textColor, int fontSize, bool glow);

		/// <summary>
		/// Set by the UI: a text over the world (a debug label), by id.
		/// </summary>
		public UpdateDebugTextDelegate UpdateDebugText;

		public Action<string> RemoveDebugText;

		public Func<string, bool> UpdateFPSText;

		/// <summary>
		/// Set by the UI: drops the party's portraits.
		/// </summary>
		public Action OnRemoveParty;

		/// <summary>
		/// Whether the player may lock a skill away from the automatic mode.
		/// </summary>
		public static bool CanLockSkills { get; set; }

		/// <summary>Whether the gamepad question was shown since the last gamepad went away.</summary>
		public static bool IsGamepadPopUpShowed { get; set; }

		/// <summary>How many bitmaps the menus' stage keeps as textures.</summary>
		public static int MenuBitmapTextureCacheSize { get; set; } = 64;

		/// <summary>
		/// The string id of what the current mission asks of the player; set with the mission.
		/// </summary>
		public string CurrentMissionObjectiveString { get; set; }

		/// <summary>
		/// The HUD is on screen.
		/// </summary>
		public bool IsHUDReady { get; private set; }

		/// <summary>
		/// Whether the HUD shows its frame-rate button and text.
		/// </summary>
		public bool FPSMeasureEnabled { get; set; }

		// When the measure under way began (null: none).
		public DateTime? FPSMeasureStart { get; private set; }

		/// <summary>
		/// Whether the level lets the automatic mode be used now.
		/// </summary>
		public bool IsAutomodeAvailable { get; private set; } = true;

		/// <summary>
		/// Whether the player has earned the automatic mode.
		/// </summary>
		public bool AutomodeUnlocked { get; set; }

		/// <summary>
		/// The mission's result, once the HUD showed it: the level's result as the game keeps it.
		/// </summary>
		public MissionResult.Status? ShownResult { get; private set; }

		/// <summary>
		/// The guild war fight's rounds as they ended, in order: won or lost (a round ends when one
		/// side runs out of lives).
		/// </summary>
		public List<bool> GuildWarRoundResults { get; } = new List<bool>();

		public delegate bool UpdateSocialHUBLeaderboardNameDelegate(object id, string playerName, Vector2 screenPosition);

		public delegate void GetSocialHUBIconUIBitmapDelegate(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha);

		public event EventHandler<PlayerCharacterInfoUpdateEventArgs> PlayerCharacterInfoUpdateEvent;
		public event EventHandler<SkillInfoUpdateEventArgs> SkillInfoUpdateEvent;
		public event EventHandler<SkillUsedByAIEventArgs> SkillUsedByAIEvent;
		public event EventHandler<SkillMeterUpdateEventArgs> SkillMeterUpdateEvent;
		public event EventHandler<FadeInFadeOutEventArgs> FadeInFadeOutEvent;
		public event EventHandler<ResultScreenEventArgs> ShowResultScreenEvent;
		// Whether the result screen's timer goes to the tracking.
		public event EventHandler<bool> SendResultScreenEvent;
		public event EventHandler<EncounterStartEventArgs> ShowEncounterStartEvent;
		public event EventHandler<GameObject> CharacterChangedEvent;
		public event EventHandler<SkipTransitionEventArgs> TransitionBeginEvent;
		public event EventHandler<SkipTransitionEventArgs> TransitionEndEvent;
		public event EventHandler<ErrorMessageEventArgs> ErrorMessageEvent;
		public event EventHandler<UpdateCharacterComboEventArgs> UpdateCharacterComboEvent;
		public event EventHandler<CharacterIntroEventArgs> CharacterIntroEvent;
		public event EventHandler<MOBATalentRequireSelectionEventArgs> MOBATalentRequireSelectionEvent;
		public event Action<SkillComponent.SkillHudPositionId> MOBAPlayerSkillNowAuthorizedEvent;
		// The killer, then the character killed.
		public event Action<CharacterComponent, CharacterComponent> MOBAKillNotificationEvent;
		// The menu the hub asks for, as "menu" or "menu:param".
		public event EventHandler<string> SocialHUBRequestMenuEvent;
		public event EventHandler<SocialHUBChestStatusEventArgs> SocialHUBChestStatusEvent;
		public event EventHandler<MainLoop.Orientation> OrientationChangedEvent;
		// The hub pushed a menu over itself.
		public event EventHandler SocialHubPushMenuEvent;
		public event UpdateSocialHUBLeaderboardNameDelegate UpdateSocialHUBLeaderboardName;
		public event Action<object> RemoveSocialHUBLeaderboardName;
		public event GetSocialHUBIconUIBitmapDelegate GetSocialHUBIconUIBitmap;

		/// <summary>
		/// The player tapped a feature of the hub (a building's id or a url).
		/// </summary>
		public event EventHandler<string> SocialHUBFeaturePressed;

		public event EventHandler<KeyPressEventArgs> KeyPressedEvent;

		/// <summary>
		/// The UI asks whether to play with the gamepad (show) or drops that question (hide).
		/// </summary>
		public event EventHandler ShowGamepadPopUpEvent;

		public event EventHandler HideGamepadPopUpEvent;

		/// <summary>
		/// The UI's timer, set to the seconds left.
		/// </summary>
		public event Action<float> OnShowTimer;

		public event EventHandler<SkillComponent> SkillUsedByAI;

		public event EventHandler<ChangeAutomodeAvailabilityEventArgs> ChangeAutomodeAvailabilityEvent;

		public event EventHandler<bool> AutoModeActivatedEvent;

		public event EventHandler<GuildWarLivesEventArgs> GuildWarLivesEvent;

		/// <summary>
		/// The MOBA teams' scores changed: the local player's team first.
		/// </summary>
		public event Action<int, int> MOBATeamScoreChanged;

		public override void OnStart()
		{
			base.OnStart();
			World.AddHandler<GuildWarSpawnerComponent.AnyOutOfLivesEventArgs>(GuildWarSpawnerComponent.AnyOutOfLivesEvent, OnGuildWarRoundOver);
		}

		public override void OnStop()
		{
			World.RemoveHandler<GuildWarSpawnerComponent.AnyOutOfLivesEventArgs>(GuildWarSpawnerComponent.AnyOutOfLivesEvent, OnGuildWarRoundOver);
			base.OnStop();
		}

		/// <summary>
		/// Keeps the level that a popup's button asks for; StartDelayedLoadLevel loads it.
		/// </summary>
		public void RequestDelayedLoadLevel(string levelPath, bool unloadCurrent)
		{
			delayedLevel = levelPath;
			delayedLevelUnloadsCurrent = unloadCurrent;
		}

		public void StartDelayedLoadLevel(float delaySeconds)
		{
			if (delayedLevel == null)
				return;
			World.StartDelayedLoadLevel(delayedLevel, delaySeconds, delayedLevelUnloadsCurrent).FireAndForgetTask();
			delayedLevel = null;
		}

		/// <summary>
		/// Plays the loading screens' music (one at a time: a new one replaces the last).
		/// </summary>
		public void PlayLoadingMusic(string label)
		{
			StopLoadingMusic();
			loadingMusic = World.Audio?.CreateEmitter(label);
			loadingMusic?.Play();
		}

		public void StopLoadingMusic()
		{
			loadingMusic?.Stop();
			loadingMusic?.Dispose();
			loadingMusic = null;
		}

		public void PauseLoadingMusic()
		{
			loadingMusic?.Pause();
		}

		public void ResumeLoadingMusic()
		{
			loadingMusic?.Resume();
		}

		/// <summary>
		/// The player's answer to a question (yes: true); with no UI to ask, the answer is no.
		/// </summary>
		public Task<bool> ShowQuestionPopup(string title, string text, string noButton, string yesButton, bool allowClose, int popupType)
		{
			return OnShowQuestionPopup?.Invoke(title, text, noButton, yesButton, allowClose, popupType) ?? Task.FromResult(false);
		}

		public void KeyPressed(Keyboard.Key key) => KeyPressedEvent?.Invoke(this, new KeyPressEventArgs(key));

		public void ShowGamepadPopUp() => ShowGamepadPopUpEvent?.Invoke(this, EventArgs.Empty);

		public void HideGamepadPopUp() => HideGamepadPopUpEvent?.Invoke(this, EventArgs.Empty);

		public string GetCurrentMissionObjectiveString() => CurrentMissionObjectiveString;

		public void OnHUDReady() => IsHUDReady = true;

		public GameObject GetPlayerObject() => GetPlayerCharacter()?.GameObject;

		/// <summary>
		/// The character the player plays: the first living one of the player's in the world, or null.
		/// </summary>
		public CharacterComponent GetPlayerCharacter()
		{
			return World.EnumerateActiveComponents<CharacterComponent>().FirstOrDefault(c => c.IsPlayer && !c.IsDead);
		}

		public bool IsEnableFPSMeasure() => FPSMeasureEnabled;

		public void StartMeasureFPS() => FPSMeasureStart = DateTime.UtcNow;

		public void BeginTransition(string transitionID, bool canBeSkipped)
		{
			transitions.Add(transitionID);
			TransitionBeginEvent?.Invoke(this, new SkipTransitionEventArgs { TransitionID = transitionID, CanBeSkipped = canBeSkipped });
		}

		public void EndTransition(string transitionID)
		{
			if (transitions.Remove(transitionID))
				TransitionEndEvent?.Invoke(this, new SkipTransitionEventArgs { TransitionID = transitionID });
		}

		/// <summary>
		/// The player skips a transition: it ends now.
		/// </summary>
		public void OnSkipTransition(string transitionID) => EndTransition(transitionID);

		/// <summary>
		/// The skill buttons follow the game unless a transition holds the HUD.
		/// </summary>
		public bool ShouldUpdateSkills() => transitions.Count == 0;

		// The fight's side of the HUD: the level's timer, the skills the AI uses, and the automatic
		// mode (the AI plays the player's characters) with its availability.

		public void ShowTimer(float seconds)
		{
			OnShowTimer?.Invoke(seconds);
		}

		public void OnSkillUsedByAI(SkillComponent skill)
		{
			SkillUsedByAI?.Invoke(this, skill);
			SkillUsedByAIEvent?.Invoke(this, new SkillUsedByAIEventArgs { HudPosition = skill.SkillHudPosition });
		}

		/// <summary>
		/// The player focuses the team's attacks on one target (a tap on an enemy) when the
		/// tactical mode is on.
		/// </summary>
		public bool ShouldFocusFire() => IsTacticalModeEnabled();

		public bool IsTacticalModeEnabled()
		{
			TacticalModeComponent tactical = World.GetGlobalComponent<TacticalModeComponent>();
			return tactical != null && tactical.IsTacticalModeEnabled;
		}

		public bool IsAutoModeEnabled() => IsAutomodeEnabled();

		public bool IsAutomodeUnlocked() => AutomodeUnlocked;

		public bool IsAutomodeEnabled() => automodeEnabled;

		public void SetAutomodeAvailable(bool available)
		{
			if (IsAutomodeAvailable == available)
				return;
			IsAutomodeAvailable = available;
			ChangeAutomodeAvailabilityEvent?.Invoke(this, new ChangeAutomodeAvailabilityEventArgs { IsAvailable = available });
		}

		/// <summary>
		/// Turns the automatic mode on or off: the AI drives the player's characters while it is on.
		/// </summary>
		public void ToggleAutomode()
		{
			automodeEnabled = !automodeEnabled;
			foreach (CharacterComponent character in World.EnumerateActiveComponents<CharacterComponent>().Where(c => c.IsPlayer).ToList())
				character.HasAI = automodeEnabled;
			AutoModeActivatedEvent?.Invoke(this, automodeEnabled);
		}

		// The fight's end as the HUD shows it: the level's victory rule ends the fight, a mission under
		// way ends on the server (energy spent, rewards given), and its answer goes to the result screen
		// with the guild war's rounds as they ended.

		/// <summary>
		/// The player gives up the fight: the level's victory rule ends it as a defeat (without one, the
		/// HUD shows the defeat).
		/// </summary>
		public void PlayerGiveUp()
		{
			FightManagerComponent fightManager = World.GetGlobalComponent<FightManagerComponent>();
			if (fightManager != null && !fightManager.FightOver)
				fightManager.PlayerGiveUp();
			else
				ShowResultScreenEvent?.Invoke(this, new ResultScreenEventArgs { GameResult = ResultScreenEventArgs.Result.DEFEAT, PlayAnimation = false });
		}

		void OnGuildWarRoundOver(IRoutedEventNode sender, GuildWarSpawnerComponent.AnyOutOfLivesEventArgs e)
		{
			// A fight after a shown result starts its rounds afresh.
			if (ShownResult != null)
			{
				GuildWarRoundResults.Clear();
				ShownResult = null;
			}
			// The side out of lives lost the round.
			GuildWarRoundResults.Add(!e.GuildWarSpawner.Faction.IsAllyWithPlayer());
		}

		/// <summary>
		/// The level's victory rule ended the fight (given up: lost). A mission under way ends on the
		/// server first; its answer (a timeout, an event that ended meanwhile) is what the HUD shows.
		/// </summary>
		internal void OnFightOver(bool won, bool playAnimation)
		{
			MissionResult.Status status = won ? MissionResult.Status.Success : MissionResult.Status.Fail;
			PlayerProfileComponent profile = World.GetProfile();
			if (profile?.PreMissionState == null || profile.PreMissionState.Cleared)
			{
				ShowResultScreen(status, playAnimation);
				return;
			}
			var args = new EndMissionArgs { Status = status, PlayAnimation = playAnimation, TutoFailId = string.Empty, GuildWarRoundResults = new List<bool>(GuildWarRoundResults) };
			MoreAsync.FireAndForgetTask(profile.EndMission(args, CancellationToken, result =>
				ShowResultScreen(result.StatusCode == MissionResult.Status.Success ? status : result.StatusCode, playAnimation)));
		}

		public void ShowResultScreen(MissionResult.Status status, bool playAnimation)
		{
			ShownResult = status;
			ShowResultScreenEvent?.Invoke(this, new ResultScreenEventArgs
			{
				GameResult = status == MissionResult.Status.Success ? ResultScreenEventArgs.Result.VICTORY : ResultScreenEventArgs.Result.DEFEAT,
				MissionStatus = status,
				IsTimeout = status == MissionResult.Status.Timeout,
				PlayAnimation = playAnimation,
				GuildWarRoundResults = new List<bool>(GuildWarRoundResults),
			});
		}

		/// <summary>
		/// A guild war side's lives changed: tells the HUD.
		/// </summary>
		public void GuildWarLivesChanged(bool playerFaction, int numberOfLives)
		{
			GuildWarLivesEvent?.Invoke(this, new GuildWarLivesEventArgs { PlayerFaction = playerFaction, NumberOfLives = numberOfLives });
		}

		/// <summary>
		/// The talent the player picks among these (the UI's choice, else the HUD's); with no UI to ask, none.
		/// </summary>
		public Task<MOBATalent> ChooseMOBATalent(MOBATalent[] talentsToChooseFrom, CancellationToken ct)
		{
			return OnChooseMOBATalent?.Invoke(talentsToChooseFrom, ct) ?? RequireMOBATalentSelection(talentsToChooseFrom, ct);
		}

		/// <summary>
		/// Asks the HUD for a talent among these: the task ends with the talent the player picks
		/// (none when nothing listens or the choice is cancelled).
		/// </summary>
		Task<MOBATalent> RequireMOBATalentSelection(MOBATalent[] talentsToChooseFrom, CancellationToken ct)
		{
			if (MOBATalentRequireSelectionEvent == null)
				return Task.FromResult<MOBATalent>(null);
			TaskCompletionSource<MOBATalent> choice = new TaskCompletionSource<MOBATalent>();
			ct.Register(() => choice.TrySetResult(null));
			MOBATalentRequireSelectionEvent(this, new MOBATalentRequireSelectionEventArgs { TalentsToChooseFrom = talentsToChooseFrom, ChoiceMethod = talent => choice.TrySetResult(talent) });
			return choice.Task;
		}

		/// <summary>
		/// Tells the teams' scores: the kills of each team's players.
		/// </summary>
		public void RefreshMOBAScore()
		{
			MultiplayerComponent multiplayer = World.GetGlobalComponent<MultiplayerComponent>();
			FactionComponent myFaction = multiplayer.MyPlayer?.Faction;
			int playerScore = multiplayer.Players.Where(x => x.Faction == myFaction).Sum(x => x.Kills);
			int enemyScore = multiplayer.Players.Where(x => x.Faction != myFaction).Sum(x => x.Kills);
			MOBATeamScoreChanged?.Invoke(playerScore, enemyScore);
		}

		public void OnPressSocialHUBFeature(string feature) => SocialHUBFeaturePressed?.Invoke(this, feature);

		public void DispatchSocialHubPushMenu() => SocialHubPushMenuEvent?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// The device turned: the HUD lays itself out again.
		/// </summary>
		public void OnOrientationChanged(MainLoop.Orientation orientation) => OrientationChangedEvent?.Invoke(this, orientation);

		/// <summary>
		/// A button of a popup: its text and what pressing it does (it gets the button's text id).
		/// </summary>
		public class ButtonAction
		{
			public string TextId { get; set; }

			public Action<string> Callback { get; set; }
		}

		/// <summary>
		/// The end of a fight, shown by the HUD's result screen.
		/// </summary>
		public class ResultScreenEventArgs : EventArgs
		{
			public enum Result
			{
				VICTORY,
				Victory = VICTORY,
				WIN = VICTORY,
				DEFEAT,
			}

			public Result GameResult { get; set; }

			public bool IsTimeout { get; set; }

			public bool PlayAnimation { get; set; }

			/// <summary>The mission's result as the game keeps it (the HUD tells a cancelled tutorial from an ended event by it).</summary>
			public MissionResult.Status MissionStatus { get; set; }

			/// <summary>The fight's event ended before its result could count.</summary>
			public bool IsEventOver => MissionStatus == MissionResult.Status.EventOver;

			/// <summary>The rounds the player completed (the result screen shows them).</summary>
			public int CompletedRounds { get; set; }

			/// <summary>A guild war fight's rounds, won or lost, in order (the mission's result holds them).</summary>
			public List<bool> GuildWarRoundResults { get; set; } = new List<bool>();

			/// <summary>A guild war fight's deaths per hero (by unique id) of the player's teams.</summary>
			public Dictionary<int, int> GuildWarPlayerDeathCount { get; set; } = new Dictionary<int, int>();
		}

		/// <summary>
		/// A key the player pressed, as the HUD hands it to the UI.
		/// </summary>
		public class KeyPressEventArgs : EventArgs
		{
			public Keyboard.Key key;

			public KeyPressEventArgs(Keyboard.Key key)
			{
				this.key = key;
			}
		}

		public class EncounterStartEventArgs : EventArgs
		{
			public string StringToDisplay { get; set; }

			public string Sound { get; set; }
		}

		public class SkipTransitionEventArgs : EventArgs
		{
			public string TransitionID { get; set; }

			public bool CanBeSkipped { get; set; }
		}

		public class ErrorMessageEventArgs : EventArgs
		{
			// Empty for the skill error line; else the id of a message shown elsewhere.
			public string Id { get; set; }

			public string Message { get; set; }

			public bool Visible { get; set; }
		}

		public class UpdateCharacterComboEventArgs : EventArgs
		{
			public int ComboValue { get; set; }

			public float DamageBonus { get; set; }

			public float TimerRatio { get; set; }

			public bool Visible { get; set; }
		}

		public class SkillInfoUpdateEventArgs : EventArgs
		{
			public SkillComponent.SkillHudPositionId HudPosition { get; set; }

			public SkillComponent SkillToUpdate { get; set; }

			// The player switched to another character: the buttons show the new one's skills.
			public bool CharacterSwitch { get; set; }
		}

		public class SkillMeterUpdateEventArgs : EventArgs
		{
			public SkillComponent.SkillHudPositionId HudPosition { get; set; }

			public MeterComponent MeterToUpdate { get; set; }

			public int NumberOfFillsToDisplayHUDVFX { get; set; }
		}

		public class SkillUsedByAIEventArgs : EventArgs
		{
			public SkillComponent.SkillHudPositionId HudPosition { get; set; }
		}

		public class PlayerCharacterInfoUpdateEventArgs : EventArgs
		{
			public CharacterComponent Character { get; set; }

			public int? GuildWarDeathCount { get; set; }
		}

		public class FadeInFadeOutEventArgs : EventArgs
		{
			public bool FadeIn { get; set; }

			public float Duration { get; set; }

			public Color Color { get; set; }

			// Run once the fade ends.
			public Action EndCallback { get; set; }
		}

		public class MOBATalentRequireSelectionEventArgs : EventArgs
		{
			public MOBATalent[] TalentsToChooseFrom { get; set; }

			// The UI calls it with the talent the player picks.
			public Action<MOBATalent> ChoiceMethod { get; set; }
		}

		public class SocialHUBChestStatusEventArgs : EventArgs
		{
			public enum ChestStatus
			{
				WAITING,
				COLLECTABLE,
				CLAIMED,
			}

			public object ID { get; set; }

			public ChestStatus Status { get; set; }

			public Vector2 ScreenPosition { get; set; }

			// Milliseconds until the chest can be collected.
			public double RemainingTime { get; set; }

			public string CurrencyID { get; set; }

			public int Amount { get; set; }
		}

		public class ChangeAutomodeAvailabilityEventArgs : EventArgs
		{
			public bool IsAvailable { get; set; }
		}

		public class GuildWarLivesEventArgs : EventArgs
		{
			// The lives are the player's side's (else the opponent's).
			public bool PlayerFaction { get; set; }

			public int NumberOfLives { get; set; }
		}
	}
}
