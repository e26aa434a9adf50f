using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
	/// <summary>
	/// What the in-game HUD and the social hub read from the HUD component: the events the game
	/// raises for them, and the UI's hooks.
	/// </summary>
	public partial class HudComponent
	{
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

		public delegate bool UpdateDebugTextDelegate(string id, string text, Vector2 screenPosition, Color textColor, int fontSize, bool glow);

		public delegate bool UpdateSocialHUBLeaderboardNameDelegate(object id, string playerName, Vector2 screenPosition);

		public delegate void GetSocialHUBIconUIBitmapDelegate(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha);

		/// <summary>
		/// Whether the player may lock a skill away from the automatic mode.
		/// </summary>
		public static bool CanLockSkills { get; set; }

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
		/// The string id of what the current mission asks of the player; set with the mission.
		/// </summary>
		public string CurrentMissionObjectiveString { get; set; }

		public string GetCurrentMissionObjectiveString() => CurrentMissionObjectiveString;

		/// <summary>
		/// The HUD is on screen.
		/// </summary>
		public bool IsHUDReady { get; private set; }

		public void OnHUDReady() => IsHUDReady = true;

		public GameObject GetPlayerObject() => GetPlayerCharacter()?.GameObject;

		/// <summary>
		/// Whether the HUD shows its frame-rate button and text.
		/// </summary>
		public bool FPSMeasureEnabled { get; set; }

		public bool IsEnableFPSMeasure() => FPSMeasureEnabled;

		// When the measure under way began (null: none).
		public DateTime? FPSMeasureStart { get; private set; }

		public void StartMeasureFPS() => FPSMeasureStart = DateTime.UtcNow;

		// The transitions (intros, cut-scenes) under way, by id.
		readonly HashSet<string> transitions = new HashSet<string>();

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
		/// The player focuses the team's attacks on one target (a tap on an enemy) when the
		/// tactical mode is on.
		/// </summary>
		public bool ShouldFocusFire() => IsTacticalModeEnabled();

		public bool IsTacticalModeEnabled()
		{
			TacticalModeComponent tactical = World.GetGlobalComponent<TacticalModeComponent>();
			return tactical != null && tactical.IsTacticalModeEnabled;
		}

		/// <summary>
		/// The skill buttons follow the game unless a transition holds the HUD.
		/// </summary>
		public bool ShouldUpdateSkills() => transitions.Count == 0;

		public bool IsAutoModeEnabled() => IsAutomodeEnabled();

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

		/// <summary>
		/// The mission's result, once the HUD showed it: the level's result as the game keeps it.
		/// </summary>
		public MissionResult.Status? ShownResult { get; private set; }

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
		/// The player tapped a feature of the hub (a building's id or a url).
		/// </summary>
		public event EventHandler<string> SocialHUBFeaturePressed;

		public void OnPressSocialHUBFeature(string feature) => SocialHUBFeaturePressed?.Invoke(this, feature);

		public void DispatchSocialHubPushMenu() => SocialHubPushMenuEvent?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// The device turned: the HUD lays itself out again.
		/// </summary>
		public void OnOrientationChanged(MainLoop.Orientation orientation) => OrientationChangedEvent?.Invoke(this, orientation);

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
	}
}
