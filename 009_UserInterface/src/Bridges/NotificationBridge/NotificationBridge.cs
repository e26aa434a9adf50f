/*
 * Connects the game notification component to the on-screen notification manager and to menu
 * navigation. Each received notification schedules a delayed ResolveNotificationQueue, which
 * filters the queue, sorts it by Priority, takes the first valid entry, groups its duplicates,
 * clears the component and displays that one. String keys in NotificationLocks hold back display
 * until ResumeNotifications releases each one. NotificationRedirection takes the given or
 * currently shown notification, pops the menu stack down to the root menu and pushes the menus
 * that match its name. Called from a level, it first caches the notification and loads the HUB.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Controls.NotificationManager;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Coop;
using UserInterface.Menus.GuildWar;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Setting;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.Tower;
using UserInterface.Menus.Arena;
using UserInterface.Menus.Social;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Tutorial;
using UserInterface.Utilities;

namespace UserInterface.Bridges.NotificationBridge
{
	public class NotificationBridge : Bridge
	{
		public const string KEY_ROOT = "KEY_ROOT";

		/// <summary>
		/// Keys of callers that are suspending notifications; the queue is resolved only while this
		/// list is empty. A key is never added twice, so a single ResumeNotifications per key
		/// releases it.
		/// </summary>
		public List<string> NotificationLocks { get; set; }

		/// <summary>
		/// Names whose queued duplicates collapse into one displayed notification carrying a count;
		/// the constructor registers only inbox messages.
		/// </summary>
		public List<GameNotificationComponent.Notification.NotificationName> GroupableNames { get; set; }

		/// <summary>
		/// Looked up on every access, so it can be null before the world or the control exists.
		/// </summary>
		public GameNotificationComponent NotificationComponent => Stage?.World?.GetGlobalComponent<GameNotificationComponent>();

		public UserInterface.Controls.NotificationManager.NotificationManager NotificationManager => Root?.GetControl<UserInterface.Controls.NotificationManager.NotificationManager>();

		public NotificationBridge(RootManager root) : base(root)
		{
			// The handler is attached only if the component exists at construction time; a
			// component created later is not subscribed.
			if (NotificationComponent != null)
				NotificationComponent.NotificationReceived += NotificationReceivedHandler;

			GroupableNames = new List<GameNotificationComponent.Notification.NotificationName>()
			{
				GameNotificationComponent.Notification.NotificationName.InboxMessageReceived
			};

			NotificationLocks = new List<string>();
		}

		public override void Destroy()
		{
			if (NotificationComponent != null)
				NotificationComponent.NotificationReceived -= NotificationReceivedHandler;

			base.Destroy();
		}

		void NotificationReceivedHandler()
		{
			// While the manager is busy, the component is cleared; the delayed resolve below is
			// still scheduled in every case.
			if (NotificationManager != null &&
				NotificationComponent != null &&
				NotificationComponent.NotificationQueue != null &&
				NotificationManager.IsBusy)
				NotificationComponent.Clear();

			// The call is delayed by 300 through Tween and tied to the bridge's cancellation
			// token, so it does not run directly inside the event.
			Tween.DelayedCall(300, ResolveNotificationQueue, cancellationToken: _cancellationToken);
		}

		/// <summary>
		/// Finds the first element of type T, removes it from the list and returns it, so the
		/// notification's Variables are changed. Removing inside the foreach is harmless because
		/// the method returns immediately after. With no match it returns default(T), which is 0
		/// for int.
		/// </summary>
		private T GetNotificationVariable<T>(List<object> list)
		{
			foreach (var item in list)
			{
				if (item is T tItem)
				{
					list.Remove(item);
					return tItem;
				}
			}

			return default(T);
		}

		#region Redirection

		private void DailyRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(DailyQuests));
		}

		private void AchievementRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(Achievements));
		}

		private void ChallengeRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(Menus.Challenge.Challenge));
		}

		private void RoadmapRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(Roadmap));
		}

		private void InboxMessageRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(Menus.Inbox.Inbox));
		}

		private void NewGameModeRedirection(GameNotificationComponent.Notification notification)
		{
			// Takes the first int variable as the level type and removes it, so a second call on
			// the same notification would read the next int, or 0 if none is left.
			var gameMode = (LevelType)GetNotificationVariable<int>(notification.Variables);
			switch (gameMode)
			{
				case LevelType.Mission:
					Root.MenuStack.Push(typeof(SoloModes));
					Root.MenuStack.Push(typeof(Adventure));
					break;
				case LevelType.Dungeon:
					Root.MenuStack.Push(typeof(SoloModes));
					Root.MenuStack.Push(typeof(BossDungeon));
					break;
				case LevelType.Tower:
					Root.MenuStack.Push(typeof(SoloModes));
					Root.MenuStack.Push(typeof(Menus.Tower.Tower));
					break;
				case LevelType.Moba:
					Root.MenuStack.Push(typeof(MobaModeSelection));
					// The MOBA lobby opens only if at least one champion passes this inventory
					// filter and the mode is available; otherwise the player stays on the mode
					// selection menu.
					if (Root.GetBridge<InventoryBridge>().GetChampionInventoryCount(new ChampionFilter(-1, -1, null, true, true, null, true, -1, null, null, null, null, true, true, true, null)) > 0 && Root.GetBridge<GameplayBridge>().IsModeAvailable(LevelType.Moba))
					{
						Root.GetBridge<MultiplayerBridge>().Mode = MultiplayerModes.MobaMatch;
						Root.MenuStack.Push(typeof(MobaLobby), new MultiplayerParams(GameMode.MOBA, Difficulty.Normal, LobbyType.Moba));
					}
					break;
				case LevelType.Arena:
					Root.MenuStack.Push(typeof(MobaModeSelection));
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.ChaosArena))
						Root.MenuStack.Push(typeof(Arena), new Dictionary<string, object> { { "subTabIndex", 2 } });
					break;
				case LevelType.ChaosArena:
					Root.MenuStack.Push(typeof(MobaModeSelection));
					if (Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.ChaosArena))
						Root.MenuStack.Push(typeof(Arena));
					break;
				case LevelType.GuildWar:
					Root.MenuStack.Push(typeof(MobaModeSelection));
					Root.MenuStack.Push(typeof(GuildWarHub));
					break;
				case LevelType.Coop:
					Root.MenuStack.Push(typeof(SoloModes));
					Root.MenuStack.Push(typeof(CoopMain));
					break;
				default:
					break;
			}
		}

		private void NewRivalUnlockRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(MobaModeSelection));

			Root.MenuStack.Push(typeof(Arena), new Dictionary<string, object> { { "subTabIndex", 2 } });
		}

		private void NewScenarioUnlockRedirection(GameNotificationComponent.Notification notification)
		{
			Root.MenuStack.Push(typeof(SoloModes));
			Root.MenuStack.Push(typeof(BossDungeon));
		}

		private void FriendRequestRedirection(GameNotificationComponent.Notification notification)
		{
			var s = new SocialMenuParam(SocialCategory.RequestPending);
			Root.MenuStack.Push(typeof(Menus.Social.Social), s);
		}

		private void MilestoneRedirection(GameNotificationComponent.Notification notification)
		{
			// Reads the milestone note from index 0 of Variables; a missing or non-string value
			// becomes an empty string.
			string note = (notification.Variables.ElementAtOrDefault(0) is string) ? notification.Variables.ElementAtOrDefault(0) as string : string.Empty;

			RedirectionManager.Redirect(Root, RedirectionType.NewsFeedCurrencyEvent, newsFeedMilestone: note);
		}

		private void BingoRedirection(GameNotificationComponent.Notification notification)
		{
			// The bingo note sits at index 2 of Variables rather than 0.
			string note = (notification.Variables.ElementAtOrDefault(2) is string) ? notification.Variables.ElementAtOrDefault(2) as string : string.Empty;

			RedirectionManager.Redirect(Root, RedirectionType.NewsFeedBingoEvent, newsFeedMilestone: note);
		}

		private void PatronageRedirection(GameNotificationComponent.Notification notification)
		{
			var s = new SocialMenuParam(SocialCategory.Recruitment);
			Root.MenuStack.Push(typeof(Menus.Social.Social), s);
		}

		private void SettingRedirection(GameNotificationComponent.Notification notification)
		{
			var param = new CustomerCareParam(2);
			// Setting is pushed beneath CustomerCare, so backing out of customer care lands on the
			// settings menu.
			Root.MenuStack.Push(typeof(Menus.Setting.Setting));
			Root.MenuStack.Push(typeof(CustomerCare), param);
		}

		#region Additional Verification

		/// <summary>
		/// Rejects only inbox notifications whose first variable is an InboxMessage from "Shop";
		/// every other notification, including null, counts as valid.
		/// </summary>
		private bool CheckValidNotification(GameNotificationComponent.Notification notification)
		{
			bool isValid = true;
			if (notification != null)
			{
				if (notification.NotifName == GameNotificationComponent.Notification.NotificationName.InboxMessageReceived)
				{
					if (notification.Variables?.Count > 0 && notification.Variables[0] is InboxMessage && ((InboxMessage)notification.Variables[0]).From == "Shop")
					{
						isValid = false;
					}
				}
			}
			return isValid;
		}

		#endregion

		#endregion

		public void ResolveNotificationQueue(object param = null)
		{
			// Returns silently while a loading root is active or the component or manager is
			// missing, and leaves the queue for a later call.
			if (Stage == null ||
				Root == null ||
				Root is RootLoading ||
				Root is RootPreLoading ||
				NotificationComponent == null ||
				NotificationManager == null)
				return;

			// Achievement notifications are dropped for players at level 8 or below. If the
			// profile bridge is missing, null <= 8 evaluates to false and nothing is removed.
			if (Root.GetBridge<PlayerProfileBridge>()?.GetPlayerLevel() <= 8)
				NotificationComponent.NotificationQueue.RemoveAll(x => x.NotifName == GameNotificationComponent.Notification.NotificationName.AchievementDone);

			// Challenge completions are dropped while the Challenge menu is already on top.
			if (Root.MenuStack.Top is Menus.Challenge.Challenge)
				NotificationComponent.NotificationQueue.RemoveAll(x => x.NotifName == GameNotificationComponent.Notification.NotificationName.ChallengeDone);

			// While any lock is held, the queue is left untouched until ResumeNotifications
			// schedules another pass.
			if (NotificationLocks.Count <= 0)
			{
				// If Tutorial is running don't show anything
				if (Root.GetBridge<TutorialBridge>()?.IsTutorialRunning ?? false)
				{
					NotificationComponent.Clear();
					return;
				}

				// Only one notification is shown at a time; while one is displayed, the queue
				// waits for a later call.
				if (NotificationManager.CurrentNotification == null)
				{
					GameNotificationComponent.Notification notification = null;

					// Ascending order puts the smallest Priority value at the head, so it is taken
					// first. List.Sort is not stable, so entries with equal priority can end up in
					// any order.
					NotificationComponent.NotificationQueue.Sort((x, y) => x.Priority.CompareTo(y.Priority));

					//We try to find a valid notification in the list until we cycle through all the notifications
					while (NotificationComponent.NotificationQueue?.Count > 0 && notification == null)
					{
						notification = NotificationComponent.NotificationQueue.Shift();

						// Rejected entries are discarded and the loop moves to the next entry
						// until one passes or the queue is empty.
						if (!CheckValidNotification(notification))
						{
							notification = null;
						}
					}

					// If the notification is null then we don't need to do anything
					if (notification == null)
						return;

					// Example: with three queued inbox notifications, the first is taken and
					// RemoveAll drops the other two, so count is 2, TextID gains "_grouped" and
					// "2" is added as a text parameter. The count excludes the notification being
					// shown.
					if (GroupableNames.Contains(notification.NotifName))
					{
						int count = NotificationComponent.NotificationQueue.RemoveAll(x => x.NotifName == notification.NotifName);

						if (count > 0)
						{
							notification.TextID += "_grouped";
							notification.TextParams.Add(count.ToString());
						}
					}

					if (notification.NotifName == GameNotificationComponent.Notification.NotificationName.InboxMessageReceived)
					{
						// Showing an inbox notification resets the stored inbox read history to an
						// empty list.
						LocalStorageManager.SetData<List<bool>>("HISTORY.INBOX_MESSAGE_READ", new List<bool>());
					}

					// The component is cleared before the chosen notification is displayed, so
					// each pass shows at most one notification.
					NotificationComponent.Clear();

					NotificationManager.DisplayNotification(notification);
				}
			}
		}

		/// <summary>
		/// Besides adding the key once, this hides the notification currently on screen right away.
		/// </summary>
		public void SuspendNotifications(string key)
		{
			if (!NotificationLocks.Contains(key))
				NotificationLocks.Add(key);

			NotificationManager?.ClearNotification();
		}

		/// <summary>
		/// Releasing a key that is not held is harmless. A resolve pass is scheduled regardless;
		/// while other locks remain, that pass does nothing.
		/// </summary>
		public void ResumeNotifications(string key)
		{
			if (NotificationLocks.Contains(key))
				NotificationLocks.Remove(key);

			Tween.DelayedCall(300, ResolveNotificationQueue, cancellationToken: _cancellationToken);
		}

		public void NotificationRedirection(GameNotificationComponent.Notification notification = null)
		{
			// Redirection needs the root menu to be on the stack, because everything above it is
			// popped later.
			if (Root == null || Root.RootClass == null || Root.MenuStack.GetMenuByType(Root.RootClass) == null)
				return;

			// With no argument, the notification currently on screen is redirected.
			if (notification == null)
				notification = NotificationManager.CurrentNotification;

			if (notification == null)
				return;

			// From a level (the front end) the HUB must load first. The notification is cached and the
			// redirect is left to the HUB.
			if (Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				// cache notification to resolve it once the HUB is loaded
				Root.SetCachedData("UI_NotificationRedirection", notification);

				// After caching, this returns without popping the menu stack or pushing menus
				// here.
				Root.GetBridge<GameplayBridge>().LoadHUB();
				return;
			}
			// Leaving champion selection first cancels the matchmaking request and quits the
			// multiplayer lobby, and then the stack is popped.
			if (Root.MenuStack.GetMenuByType<MobaChampionSelection>() != null)
			{
				var bridge = Root.GetBridge<MultiplayerBridge>();
				bridge.CancelQueueRequest(true);
				bridge.GameClientComponent.QuitMultiplayerLobby(false);
			}

			// Redirection
			Root.MenuStack.PopAllAbove(Root.RootClass);

			// Each handler pushes onto a stack already popped down to the root menu, so backing
			// out returns there. NewRivalUnlock and RivalAvailable share one target, and names not
			// listed get only the pop.
			switch (notification.NotifName)
			{
				case GameNotificationComponent.Notification.NotificationName.AchievementDone:
					AchievementRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.ChallengeDone:
					ChallengeRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.GoalCompleted:
					RoadmapRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.DailyDone:
					DailyRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.InboxMessageReceived:
					InboxMessageRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.NewGameModeUnlock:
					NewGameModeRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.NewRivalUnlock:
					NewRivalUnlockRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.RivalAvailable:
					NewRivalUnlockRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.NewScenarioUnlock:
					NewScenarioUnlockRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.FriendRequest:
					FriendRequestRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.EventBingoCompleted:
					BingoRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.MilestoneCompleted:
					MilestoneRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.RecruitCompleted:
					PatronageRedirection(notification);
					break;
				case GameNotificationComponent.Notification.NotificationName.CustomerCareMessagesReceived:
					SettingRedirection(notification);
					break;
				default:
					break;
			}
		}
	}
}
