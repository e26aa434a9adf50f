/*
 * Connects the CRM popup and ads components to the UI. AsyncLoadDependencies fetches the ads
 * component first, and fetches the popup component only for a player whose tutorial is both ready
 * and finished; it attaches handlers to both, and Destroy detaches them. Redirection strings from
 * popups are routed by their text to a shop purchase, a survey, a CRM pointcut or a menu
 * redirection. An incentivized ad request stores a pending callback and pointcut and opens a
 * throbber transaction. RequestAdCallback closes that transaction, shows an alert for the outcome
 * and passes the response on. Ad state for each pointcut is cached in AdStates and announced
 * through AdsStateUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.Localization;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.MorphemeHandlers;
using Ixtarex.Util;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps.VO;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Tutorial;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Loading;
using UserInterface.Menus.HUD;
using UserInterface.Tools;
using UserInterface.Config;
using UserInterface.Managers;

namespace UserInterface.Bridges.LiveOps
{
	public class LiveOpsBridge : Bridge
	{
		/// <summary>
		/// LiveOpRedirection ignores a redirection that equals this exact text.
		/// </summary>
		public const string EXIT_LABEL = "exit:";

		public PopUpsComponent PopUpsComponent { get; private set; }

		/// <summary>
		/// Looked up on every read, and null when the world has no CRM.
		/// </summary>
		public GameCrmComponent CrmComponent
		{
			get { return Stage.World.CRM?.GetUserComponent<GameCrmComponent>(); }
		}

		public GameAdsComponent adsComponent { get; private set; }

		public delegate void AdStateEventDelegate(object sender, AdsStateEventArgs param);

		public event AdStateEventDelegate AdsStateUpdated;

		/// <summary>
		/// Set by RequestAd and cleared by RequestAdCallback. Only one pending request is tracked,
		/// so a second RequestAd made before the first answers replaces the stored pointcut and
		/// callback.
		/// </summary>
		public string PendingAdRequestPointcut{ get; private set; }

		public Action<GameAdsComponent.AdsRequestResponse> PendingAdRequestCallback { get; private set; }

		/// <summary>
		/// Entries are added by InitAdState and UpdateAdState, and this class never removes them.
		/// </summary>
		public Dictionary<string, GameAdsComponent.AdState> AdStates { get; private set; } = new Dictionary<string, GameAdsComponent.AdState>();

		public LiveOpsBridge(RootManager root) : base(root)
		{
			// Subscribes only when a profile exists at construction, and Destroy unsubscribes
			// under the same check.
			if(Profile != null)
			{
				Profile.AdsRewardReceived += AdsRewardReceivedHandler;
			}
		}

		/// <summary>
		/// Detaches every handler attached in the constructor and in AsyncLoadDependencies before
		/// the base teardown, so components that outlive the bridge stop calling into it.
		/// </summary>
		public override void Destroy()
		{
			if(PopUpsComponent != null)
			{
				PopUpsComponent.PopupRedirection -= WelcomeScreenRedirectionHandler;
				PopUpsComponent.PopupShown -= LiveOpsPopUpShownHandler;
				PopUpsComponent.PopupClosed -= LiveOpsPopUpClosedHandler;
			}

			if(adsComponent != null)
			{
				adsComponent.RefreshStateCallback -= AdStateCallback;
				adsComponent = null;
			}

			if( Profile != null)
			{
				Profile.AdsRewardReceived -= AdsRewardReceivedHandler;
			}

			base.Destroy();
		}

		void WelcomeScreenRedirectionHandler(object sender, string e)
		{
			LiveOpRedirection(e);
		}

		/// <summary>
		/// When the tutorial checks fail, PopUpsComponent stays null and no popup redirection or
		/// popup throbber reaches this bridge.
		/// </summary>
		public async override Task AsyncLoadDependencies(CancellationToken ct)
		{
			adsComponent = await Stage.World.CRM.GetUserComponentAsync<GameAdsComponent>(ct);
			// Checked right after the await, so a cancelled load stops before any handler is
			// attached.
			ct.ThrowIfCancellationRequested();
			if(adsComponent != null)
			{
				adsComponent.RefreshStateCallback += AdStateCallback;
			}					

			//load the crm component that handles the welcome screen and event screen
			PlayerProfileComponent playerProfileComponent = await Stage.World.Profile?.GetUserComponentAsync<PlayerProfileComponent>(ct);
			if(playerProfileComponent?.TutorialReady == true && playerProfileComponent?.FinishedTutorial == true)
			{
				PopUpsComponent = await Stage.World.CRM.GetUserComponentAsync<PopUpsComponent>(ct);
				ct.ThrowIfCancellationRequested();
				if(PopUpsComponent != null)
				{
					PopUpsComponent.PopupRedirection += WelcomeScreenRedirectionHandler;
					PopUpsComponent.PopupShown += LiveOpsPopUpShownHandler;
					PopUpsComponent.PopupClosed += LiveOpsPopUpClosedHandler;
				}

			}
		}

		/// <summary>
		/// The shown and closed handlers begin and end a throbber transaction under the same key.
		/// </summary>
		void LiveOpsPopUpShownHandler(object sender, string e)
		{
			Root.GetControl<Throbber>().TransactionBegin("LiveOpsPopUp");
		}

		void LiveOpsPopUpClosedHandler(object sender, string e)
		{
			Root.GetControl<Throbber>().TransactionEnd("LiveOpsPopUp");
		}

		/// <summary>
		/// Shows the rewards menu only when the root is a RootMeta in the metagame environment, the
		/// social hub is open, no loading screen or rewards menu is on the stack and no tutorial is
		/// running. In any other case it returns without ending WaitForAdReward, and the delayed
		/// call set in RequestAdCallback ends that transaction instead.
		/// </summary>
		void AdsRewardReceivedHandler(Dictionary<string, int> items)
		{
			if(Root == null)
				return;

			if(Root.MenuStack.GetMenuByType<LoadingScreen>() != null
			   || Root.MenuStack.GetMenuByType<Rewards>() != null
			   || !(Root is RootMeta))
				return;

			var hud = Root.MenuStack.GetMenuByType<SocialHub>();
			if(hud == null)
				return;

			if((Root.GetBridge<TutorialBridge>()?.IsTutorialRunning ?? false) || Root.Environment != RootManager.EnvironmentTypes.Metagame)
			{
				return;
			}

			// Each item pair is turned into a reward through the profile and then wrapped for the
			// rewards screen.
			List<RewardVO> param = new List<RewardVO>();
			foreach(var item in items)
			{
				var reward = Profile.GetReward(item, IncomeSource.TRACKING_TODO);
				param.Add(new RewardVO(reward, Root.GetBridge<InventoryBridge>()));
				// Rewards of 5 stars (zero-based star 4) are broadcast as a loot notice. For example, reward
				// id 12 sends "[LootNotice=12:1]".
				if(reward.DisplayStar >= 5)
				{
					((GameSocialManager)Profile.World.Social)?.BroadcastMessage(
						Profile.FedId,
						string.Format("[LootNotice={0}:1]", reward.Id));
				}
			}

			if(Root?.MenuStack != null)
			{
				// The callback is attached after the push by looking the menu up again. When the
				// rewards screen calls it, the profile's received rewards are cleared.
				Root.MenuStack.Push(typeof(Rewards), new RewardsParams(param, false, null, false));
				Root.MenuStack.GetMenuByType<Rewards>().Callback = AdsRewardReceivedCallback;
			}

			Root?.GetControl<Throbber>().TransactionEnd("WaitForAdReward");
		}

		/// <summary>
		/// Starts the clearing in the background with the world's cancellation token and does not
		/// wait for it.
		/// </summary>
		private void AdsRewardReceivedCallback()
		{
			MoreAsync.FireAndForgetTask(Profile.ClearRewardReceived(Stage.World.CancellationToken));
		}		

		/// <summary>
		/// The checks are case-insensitive substring matches made in a fixed order, so an id that
		/// holds both "iap:" and "pointcut:" goes to PurchaseItem. A survey id that also contains
		/// the excluded host text falls through to the pointcut check and then to Redirect. For
		/// example, "IAP:pack" calls PurchaseItem.
		/// </summary>
		public void LiveOpRedirection(string redirectionId)
		{
			if(String.IsNullOrEmpty(redirectionId)
			   || redirectionId == EXIT_LABEL)
				return;

			if(redirectionId.ToLower().Contains("iap:"))
				PurchaseItem(redirectionId);
			else if(redirectionId.ToLower().Contains("survey:") && !redirectionId.ToLower().Contains("surveys.example"))
				Survey(redirectionId);
			else if(redirectionId.ToLower().Contains("pointcut:"))
				TriggerPointcut(redirectionId);
			else
				Redirect(redirectionId);
		}

		/// <summary>
		/// Uses the text after the last colon as the item id, so "iap:gems:10" gives "10".
		/// </summary>
		public void PurchaseItem(string redirectionId)
		{
			string itemId = redirectionId.Split(':').Last();
			Root.GetBridge<ShopBridge>().PurchaseItem(itemId);
		}

		public void Survey(string redirectionId, bool displayUrl = false)
		{
			// The URL is everything after the first colon that follows the first "survey", matched
			// in any case, so colons inside the URL are kept. For example, "survey:a:b" gives
			// "a:b".
			var url = redirectionId.Substring(redirectionId.IndexOf(':', redirectionId.IndexOf("survey", StringComparison.OrdinalIgnoreCase)) + 1);
			var surveyComponent = Stage.World.GetGlobalComponent<SurveyComponent>();
			// Nothing opens when there is no survey component or the URL is empty, as with
			// "survey:".
			if(surveyComponent != null && !String.IsNullOrEmpty(url))
			{
				surveyComponent.Url = url;
				surveyComponent.OpenSurvey(displayUrl);
			}
		}

		public void TriggerPointcut(string redirectionId)
		{
			// As in PurchaseItem, only the text after the last colon is used as the section name.
			string pointcut = redirectionId.Split(':').Last();
			GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>()?.EnterSection(pointcut);
		}

		public void Redirect(string redirectionId)
		{
			// Returns only for an empty id outside a RootMeta root. Inside a RootMeta root an
			// empty id is still passed to the redirection manager.
			if((string.IsNullOrEmpty(redirectionId) && !(Root is RootMeta)))
				return;
			
			UserInterface.Managers.RedirectionManager.Redirect(Root, redirectionId);
		}

		/// <summary>
		/// Without a profile, RequestAdCallback runs at once with an Error response, so the
		/// throbber still ends and the caller still gets an answer.
		/// </summary>
		public void RequestAd(string pointcut, Action<GameAdsComponent.AdsRequestResponse> callback, SimpleButton button = null, int? index = null)
		{
			PendingAdRequestCallback = callback;
			PendingAdRequestPointcut = pointcut;

			Root.GetControl<Throbber>().TransactionBegin(PendingAdRequestPointcut, button, button == null);

			if(Profile == null)
			{
				RequestAdCallback(new GameAdsComponent.AdsRequestResponse(GameAdsComponent.AdRequestStatus.Error));
				return;
			}

			MoreAsync.FireAndForgetTask(
				Profile.ShowIncentivizedAd(
					pointcut,
					RequestAdCallback,
					index));
		}

		/// <summary>
		/// Ends the throbber under the stored pointcut, then handles the response. Success opens a
		/// WaitForAdReward transaction that the reward handler or a delayed call ends. Timeout and
		/// unmatched failures show the timeout alert, and capping and unavailability show their own
		/// alerts. Status is checked before AdState, so a Timeout response shows the timeout alert
		/// whatever its AdState is.
		/// </summary>
		void RequestAdCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			if(Root == null)
				return;

			Root.GetControl<Throbber>().TransactionEnd(PendingAdRequestPointcut);

			if(obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				Root.GetControl<Throbber>().TransactionBegin("WaitForAdReward", null, true);
				Tween.DelayedCall(6000, EndWaitingForRewardThrobber);
			}
			else if(obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if(obj.AdState == GameAdsComponent.AdState.CappingReached)
			{
				Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_limit_body", 
				                                          "menu.shop_ads_popup_fail_limit_title", 
				                                          "menu.common_btn_ok", 
				                                          "menu.common_btn_cancel",
				                                          null,
				                                          false,
				                                          false,
				                                          null,
				                                          null,
				                                          true,
				                                          true);
			}
			else if(obj.AdState == GameAdsComponent.AdState.NotAvailable)
			{
				Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_notAvailable_body", 
				                                          "menu.shop_ads_popup_fail_notAvailable_title", 
				                                          "menu.common_btn_ok", 
				                                          "menu.common_btn_cancel",
				                                          null,
				                                          false,
				                                          false,
				                                          null,
				                                          null,
				                                          true,
				                                          true);
			}
			else
			{
				Root.TimeoutAlert();
			}

			// The pending fields are cleared before the callback runs, so a callback that starts a
			// new RequestAd keeps the new pending values.
			Action<GameAdsComponent.AdsRequestResponse> callback = PendingAdRequestCallback;
			PendingAdRequestCallback = null;
			PendingAdRequestPointcut = null;

			callback?.Invoke(obj);
		}

		private void EndWaitingForRewardThrobber(object param)
		{
			Root?.GetControl<Throbber>()?.TransactionEnd("WaitForAdReward");				
		}

		/// <summary>
		/// Seeds the pointcut as Available only if it has not been seen, optionally removes it from
		/// the profile, then registers it again. Later changes come through AdStateCallback.
		/// </summary>
		public void GetAdState(string pointcut, bool clean, CancellationToken cancellationToken)
		{
			InitAdState(pointcut, GameAdsComponent.AdState.Available);
			if(clean)
			{
				List<string> pointcuts = new List<string>();
				pointcuts.Add(pointcut);
				Profile?.RemovePointcuts(pointcuts);
			}

			Profile?.AddPointcut(pointcut, cancellationToken);
		}

		/// <summary>
		/// Works like GetAdState for a list, and the removal passes the whole list at once.
		/// </summary>
		public void GetAdsState(List<string> pointcuts, bool clean, CancellationToken cancellationToken)
		{
			for(int i = 0; i < pointcuts.Count; i++)
			{
				InitAdState(pointcuts[i], GameAdsComponent.AdState.Available);				
			}
			if(clean)
			{
				Profile?.RemovePointcuts(pointcuts);
			}

			Profile?.AddPointcuts(pointcuts, cancellationToken);
		}

		/// <summary>
		/// A null response is ignored, and otherwise the response's Location is used as the
		/// pointcut key.
		/// </summary>
		public void AdStateCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			if(obj != null)
			{
				UpdateAdState(obj.Location, obj.AdState);
			}
		}

		/// <summary>
		/// Adds and announces a state only for a pointcut that has not been seen. An existing
		/// entry, even a stale one, is left as it is and no event fires.
		/// </summary>
		public void InitAdState(string pointcut, GameAdsComponent.AdState state)
		{
			if(!AdStates.ContainsKey(pointcut))
			{
				AdStates.Add(pointcut, state);
				AdsStateUpdated?.Invoke(this, new AdsStateEventArgs(pointcut, state));
			}
		}

		/// <summary>
		/// Unlike InitAdState, it always overwrites the entry and always fires the event, even when
		/// the state has not changed.
		/// </summary>
		public void UpdateAdState(string pointcut, GameAdsComponent.AdState state)
		{
			if(!AdStates.ContainsKey(pointcut))
			{
				AdStates.Add(pointcut, state);
			}
			else
			{
				AdStates[pointcut] = state;
			}
			AdsStateUpdated?.Invoke(this, new AdsStateEventArgs(pointcut, state));
		}

		/// <summary>
		/// Only TimeAttack is excluded.
		/// </summary>
		public bool IsGameModeDoubleRewardCompatible(LevelType levelType)
		{
			if(levelType == LevelType.TimeAttack)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the base view from the journal's main event. For a champion event the text ids,
		/// image, id and color are replaced with values built from the dungeon name, so a dungeon
		/// named X gives the title id "menu.journal_event_title_X".
		/// </summary>
		public EventVO GetCurrentEvent(int index)
		{
			var currentEvent = ActivityJournal.GetMainSectionEvent(Profile);
			EventVO evnt = new EventVO(currentEvent);

		 if(evnt.Type == ActivityJournalType.ChampionEvent)
			{
				var dungeon =  Stage.World.GetGlobalComponent<MissionComponent>().GetChampionEvent(currentEvent.DailyDungeon.ToString());
				evnt.TitleStrId = "menu.journal_event_title_" + dungeon.DungeonName;
				evnt.NameStrId = "menu.journal_event_name_" + dungeon.DungeonName;
				evnt.DescStrId = "menu.journal_event_desc_" + dungeon.DungeonName;
				evnt.ImagePath = "./liveOps/events/event_img_champion_" + dungeon.DungeonName + ".png";
				evnt.Id = dungeon.DungeonName;
				evnt.TextColor = UserInterface.Config.TextColors.GetColorByDungeon(dungeon.DungeonName);
			}

			return evnt;
		}

		public EventVO GetCurrentAnnouncement()
		{
			var announcement = ActivityJournal.GetAnnouncementSectionEvent(Profile);
			return new EventVO(announcement);
		}

		public DungeonEventVO GetCurrentDungeon()
		{
			var gameplayBridge = Root.GetBridge<GameplayBridge>();
			// When today's journal entry has no dungeon, the BossBullDemon_Magic scenario number
			// is used instead.
			var dungeon = gameplayBridge.GetScenario(LevelType.Dungeon, 
				(ActivityJournal.GetTodaySectionEvent(Profile).DailyDungeon ?? (int)DungeonScenario.BossBullDemon_Magic).ToString()); 

			var tmp = new DungeonEventVO(dungeon);
			// Rewards are the essence list of that scenario's dungeon drop table.
			tmp.Rewards = gameplayBridge.GetDropTableInfo(LevelType.Dungeon, dungeon.ScenarioID).EssenceList;

			return tmp;
		}

		/// <summary>
		/// Unlike LiveOpRedirection, this check is case-sensitive and looks for "goto:" instead of
		/// "pointcut:", so both "IAP:x" and "pointcut:x" return false.
		/// </summary>
		public static bool IsLiveOpsRedirection(string redirectionId)
		{
			return redirectionId.Contains("iap:")
				|| redirectionId.Contains("survey:")
				|| redirectionId.Contains("goto:");
		}

		/// <summary>
		/// Takes the same path as a redirection from a popup.
		/// </summary>
		public void DebugRedirect(string redirectionId)
		{
			WelcomeScreenRedirectionHandler(null, redirectionId);
		}

		/// <summary>
		/// A fallback news item that points at the exotic summon menu. Its texts are localized at
		/// call time.
		/// </summary>
		public GameCrmComponent.GameNewsFeedItem GetDefaultEvent()
		{
			var tmp = new GameCrmComponent.GameNewsFeedItem()
			{
				Redirection = "menu_gacha_exotic",
				Color = 0x6FFEA8,
				Label = LocalizationManager.FromStringID("menu.journal_event_label_new"),
				Title = LocalizationManager.FromStringID("menu.journal_event_title_exoticsummon") + " " + LocalizationManager.FromStringID("menu.journal_event_name_exoticsummon"),
				ShortDescription = LocalizationManager.FromStringID("menu.journal_event_desc_exoticsummon"),
				LongDescription = LocalizationManager.FromStringID("menu.journal_event_desc_exoticsummon"),
				Image = "./Menus/assets/png/_loaded/liveOps/events/event_img_ExoticSummon.png",
				IsIrisAsset = false,
			};
			
			return tmp;
		}
	}
}
