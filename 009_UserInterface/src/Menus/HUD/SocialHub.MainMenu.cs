/*
 * Handles the main-menu side of the hub: when it may act on focus, which pop-ups wait their turn,
 * and how the red-dot badges and promotion panels are refreshed. InitializeMainMenu is the entry
 * point. On the first focus it queues at most one push-notification or rating menu in
 * _pendingMenus and claims daily rewards. DailyRewardCallback then either pushes the journal or
 * clears IsFirstFocus and calls InitializeMainMenu again, which pushes one queued menu per call or
 * schedules EnterSection. RefreshNewsIcons reads many bridges to set badge state and starts clan
 * requests whose callbacks update the same tab buttons. CheckForCoppa uses local-storage flags so
 * each age-gating alert appears only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using Game;

using UserInterface.Bridges;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Quest;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;
using UserInterface.Components;

namespace UserInterface.Menus.HUD
{
    public partial class SocialHub : MenuBase, IFastAccess
    {
        #region Private Methods

        /// <summary>
        /// Proceeds only when the tutorial is not running, this hub is the top of the stack and
        /// registration is done. IsFirstFocus chooses between the first-focus setup and the later
        /// path that drains the pop-up queue.
        /// </summary>
        private void InitializeMainMenu(object isTargetEngagement = null)
        {
            // While the tutorial runs, a rating or push pop-up already on top is popped and its
            // type queued, so a later call pushes it again. Only the top menu is checked, so one
            // pop-up at most is moved per call.
            if (TutorialBridgeRef.IsTutorialRunning)
            {
                if(MenuStack.Top is RatingThisGame || MenuStack.Top is RatingThisGameAndroid || MenuStack.Top is PushNotification)
                {
                    _pendingMenus.Add(MenuStack.Top.GetType());
                    MenuStack.Pop();
                }

                return;
            }

            CompliancyBridge compliancyBridge = Root.GetBridge<CompliancyBridge>();

            // The "!= true" comparison treats a missing compliancy bridge (null) the same as
            // unfinished registration, so either one stops the method here.
            if (Root == null || TutorialBridgeRef == null ||
                MenuStack.Top != this || compliancyBridge?.IsRegistrationDone() != true)
            {
                return;
            }

            TrackingBridgeRef?.FocusMenu(this.Name);
            TutorialBridgeRef.DispatchEnterView(ViewId);
            Root.MouseChildren = true;
            PlayerProfileBridge playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();

            // On first focus the push-notification request takes precedence over the rating
            // pop-up, so at most one of them is queued. The Contains checks stop a type from being
            // queued twice when this runs again before the queue is drained.
            if (IsFirstFocus == true)
            {
            	if (playerProfileBridge.CheckPushNotificationRequest())
            	{
            		if (!_pendingMenus.Contains(typeof(PushNotification)))
            		{
            			_pendingMenus.Add(typeof(PushNotification));
        			}
        		}
        		else if (playerProfileBridge.CheckRatingAppPopUpNeeded())
        		{
            		// Android gets its own rating menu type. Every other platform queues the
            		// generic one.
            		if(Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.Android)
            		{
						if (!_pendingMenus.Contains(typeof(RatingThisGameAndroid)))
						{
							_pendingMenus.Add(typeof(RatingThisGameAndroid));
						}
					}
					else if (!_pendingMenus.Contains(typeof(RatingThisGame)))
					{
						_pendingMenus.Add(typeof(RatingThisGame));
					}
        		}

                // The reward callback decides the next step. On failure it clears IsFirstFocus and
                // re-enters this method, so the queue-draining branch runs. Resetting
                // IsReadyForWelcomeScreen makes that later pass schedule the delayed EnterSection
                // again instead of calling it at once.
                playerProfileBridge.ClaimDailyRewards(DailyRewardCallback);
                Root.GetBridge<SocialBridge>().RefreshFriends(OnFriendsRefreshedHandler);
                IsReadyForWelcomeScreen = false;
            }
            else
            {
                // Shift removes the front of the queue and yields null when it is empty. Each call
                // pushes one queued menu at most, so three queued pop-ups take three calls to
                // show.
                Type pendingMenu = _pendingMenus.Shift();

                if (pendingMenu != null)
                {
                    // Open Menu if the stack shift has not returned empty
                    MenuStack.Push(pendingMenu);
                }
                else if (!Root.GetAndReleaseCachedData<bool>("HackTutorialFailsafe_FirstLogin"))
                {
                    // The first pass sets the flag and schedules EnterSection after a delay of
                    // 5000, which tweenCancellationToken can cancel. Any later pass with the flag
                    // already set calls EnterSection at once. In both cases the engagement test is
                    // evaluated now, not when the delayed call fires.
                    if (IsReadyForWelcomeScreen == true)
                    {
                        EnterSection(MenuStack.TargetMenu is EngagementPopup);
                    }
                    else
                    {
                        CompliancyBridge cb = Root.GetBridge<CompliancyBridge>();

                        if (cb != null && cb.IsRegistrationDone())
                        {
                            IsReadyForWelcomeScreen = true;
                            Tween.DelayedCall(5000f, EnterSection, MenuStack.TargetMenu is EngagementPopup, tweenCancellationToken);
                        }
                    }
                    
                    // The "UI_NotFirstFocus" cache key records the first pass. The
                    // return-to-main-menu interstitial is skipped that time and requested on every
                    // later pass through this branch.
                    if (Root.GetCachedData<bool>("UI_NotFirstFocus"))
                    {
                    	Root.Profile?.ShowInterstitial("pointcut_return_to_mainmenu");
                    }
                    else
                    {
                    	Root.SetCachedData("UI_NotFirstFocus", true);
                    }
                }
            }

            // Reached on every path that got past the early returns, including the first-focus
            // branch.
            GameApplication.Instance.World.CRM?.GetUserComponent<GameAdsComponent>()?.SetAgeAndGender();
        }

        /// <summary>
        /// Always reports the "main_menu" section to the CRM component. The second report is
        /// skipped only when a boxed true is passed. Callers pass null or a boxed bool, which the
        /// cast relies on.
        /// </summary>
        private void EnterSection(object isTargetEngagement = null)
        {
            GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>()?.EnterSection("main_menu");

            if (isTargetEngagement == null || !(bool)isTargetEngagement)
            {
                GameApplication.Instance.World.GetGlobalComponent<GameDeltaDNA>()?.EnterSection("main_menu");
            }
        }

        /// <summary>
        /// A crate counts as pending while its timer still equals DateTime.MinValue. For example,
        /// an unset common-crate timer and a set mystical-crate timer still give isPending true.
        /// RefreshNewsIcons also writes btn_shop.ShowRedDot, so whichever of the two runs last
        /// decides the shop dot.
        /// </summary>
        private void UpdateAdsReplacementStatus()
        {
            if (Root != null)
            {
                PlayerProfileBridge playerConsumableData = Root.GetBridge<PlayerProfileBridge>();
                bool isPending = (playerConsumableData.Profile.AdsReplacementUserDetails.CommonCrate.Timer == DateTime.MinValue
                                 || playerConsumableData.Profile.AdsReplacementUserDetails.MysticalCrate.Timer == DateTime.MinValue);

                this.mc_adsReplacementBoost.ShowRedDot = isPending;

                if (_shopBridge != null)
                {
                    this.btn_shop.ShowRedDot = isPending;
                }
            }
        }

        /// <summary>
        /// Shows the redeem alert only outside the tutorial. It then clears IsGoogleRedeem so the
        /// same purchase does not raise the alert again, and resets the profile's new-items state.
        /// </summary>
        private void ProfileItemPurchasedInInboxHandler(object sender, EventArgs args)
        {
            if (Root.GetBridge<PlayerProfileBridge>().Profile.IsGoogleRedeem && !TutorialBridgeRef.IsTutorialRunning)
            {
                Root.GetControl<GenericAlert>().Alert("android.GOOGLE_REDEEM_MESS", "android.GOOGLE_REDEEM_TITLE",
                                 "menu.common_btn_ok", "menu.common_btn_cancel",
                                 null, false, false, null, null, true, true);

                Root.GetBridge<PlayerProfileBridge>().Profile.ResetHasNewItemsAfterRestartingApp();
                Root.GetBridge<PlayerProfileBridge>().Profile.IsGoogleRedeem = false;
            }
        }

        /// <summary>
        /// Result of the daily-reward claim started in InitializeMainMenu. A null result or a
        /// detached root is ignored.
        /// </summary>
        private void DailyRewardCallback(PlayerProfileComponent.CalendarResult obj)
        {
            if (obj == null || Root == null)
            {
                return;
            }

            // On success the "UI_IsFirstLogin" cache flag is set and the calendars are registered
            // before any tutorial check. So the data is stored even when the journal is not
            // pushed.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
            {
                Root.SetCachedData("UI_IsFirstLogin", true);
                Root.GetBridge<PlayerProfileBridge>().RegisterCalendars(obj.resultList);

                if (Root.GetControl<TutorialManager>().Visible ||
                   TutorialBridgeRef.IsTutorialRunning ||
                   TutorialBridgeRef.IsContextualTutorialRunning)
                {
                    return;
                }

                MenuStack.Push(typeof(JournalToday));
            }
            else
            {
                // On failure a developer profile with ForceDailyLogin still opens the journal.
                // Everyone else leaves first-focus mode and re-runs InitializeMainMenu, which then
                // takes the queue and welcome-screen path.
                if (Root.Profile.IsDeveloper && PlayerProfileBridge.ForceDailyLogin)
                {
                    MenuStack.Push(typeof(JournalToday));
                }
                else
                {
                    IsFirstFocus = false;
                    InitializeMainMenu();
                }
            }
        }

        /// <summary>
        /// Lays out the promotion area from CRM data. A missing CRM component counts as no starter
        /// packs and zero feed items.
        /// </summary>
        private void RefreshPromotion()
        {
            GameCrmComponent crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            bool activeStarterPack = crmComponent?.HasStarterPacks() ?? false;
            int feedItemCount = crmComponent?.GetNewsFeedItemCount() ?? 0;

            // With no starter pack and no feed items, the promo button is hidden and both boost
            // panels are anchored at 140. The method then returns before the ads and live-ops
            // lists are touched. With a starter pack, or for example 3 feed items, the promo is
            // shown with that count and the panels move to 410.
            if (activeStarterPack == false && feedItemCount <= 0)
            {
                btn_promo.Hide();
                mc_incentivizedBoost.Anchor(Control.VAnchorType.Releative, 140);
                mc_adsReplacementBoost.Anchor(Control.VAnchorType.Releative, 140);
                return;
            }
            else
            {
                btn_promo.Show();
                mc_incentivizedBoost.Anchor(Control.VAnchorType.Releative, 410);
                mc_adsReplacementBoost.Anchor(Control.VAnchorType.Releative, 410);

                btn_promo.InitData(false, feedItemCount);
            }

            // A null shop bridge counts as zero ads items, which hides the incentivized boost.
            int adsShopItemCount = _shopBridge?.GetAdsShopItemCount() ?? 0;

            this.mc_incentivizedBoost.Visible = adsShopItemCount > 0;

            // This only ever turns the ads-replacement panel on and refreshes its red dots.
            // Nothing in this method hides it again.
            if (crmComponent?.IsAdsReplacementEnabled() == true)
            {
                this.mc_adsReplacementBoost.Visible = true;
                UpdateAdsReplacementStatus();
            }

            // Only the first two column indexes are used: list 0 gets the item count of the first,
            // list 1 the second, and any further indexes are ignored. For example, a single index
            // leaves list 1 at 0 items and hidden.
            LiveOpsFeedIndexes = crmComponent.GetPopupColumnsIndexes();

            this.list_liveOpsFeed_0.ItemCount = LiveOpsFeedIndexes.Count > 0 ? crmComponent.GetPopupItemCount(LiveOpsFeedIndexes.ElementAt(0)) : 0;
            this.list_liveOpsFeed_1.ItemCount = LiveOpsFeedIndexes.Count > 1 ? crmComponent.GetPopupItemCount(LiveOpsFeedIndexes.ElementAt(1)) : 0;

            this.list_liveOpsFeed_0.Visible = this.list_liveOpsFeed_0.ItemCount > 0;
            this.list_liveOpsFeed_1.Visible = this.list_liveOpsFeed_1.ItemCount > 0;
            // The ads holder fills the space only when both live-ops lists are empty.
            this.mc_adsHolder.Visible = (this.list_liveOpsFeed_0.ItemCount == 0 && this.list_liveOpsFeed_1.ItemCount == 0);
        }

        /// <summary>
        /// The two top-level branches split on tutorial state. Outside the tutorial, the
        /// name-change flag is required only for the first alert. Once "HISTORY.COPPA_POPUP_SHOWN"
        /// is set, the anniversary check runs. Inside the tutorial, both alerts need the
        /// name-change flag first, and the restricted case tests MyLegalProfile instead of
        /// IsUnderLegalRestrictions.
        /// </summary>
        private void CheckForCoppa(object param)
        {
            if(!TutorialBridgeRef.IsTutorialRunning)
            {
                if(!LocalStorageManager.GetData<bool>("HISTORY.COPPA_POPUP_SHOWN"))
                {
                    if(LocalStorageManager.GetData<bool>("HISTORY.COPPA_CHANGE_NAME_PASSED"))
                    {
                        int legalAge = 7;

                        // Integer division drops the last two digits. A CreationVersion of 650
                        // gives 6, which is below 7 and selects this alert. A value of 712 gives
                        // 7, which falls through to the restricted check.
                        if((Root.Profile.CreationVersion / 100) < legalAge &&  !Root.Profile.IsUnderLegalRestrictions)
                        {
                            // The shown flag is set and saved before the alert appears, so later
                            // calls skip both age alerts whatever the player answers.
                            LocalStorageManager.SetData<bool>("HISTORY.COPPA_POPUP_SHOWN", true);
                            LocalStorageManager.Save();
                            Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_over_13_body",
                                                                  "",
                                                                  "menu.ageGating_coppa_popup_btn_playnow", "menu.common_btn_cancel",
                                                                  null, false, false, null, null, true, true);
                        }
                        else if(Root.Profile.IsUnderLegalRestrictions && !LocalStorageManager.GetData<bool>("HISTORY.COPPA_POPUP_SHOWN"))
                        {
                            LocalStorageManager.SetData<bool>("HISTORY.COPPA_POPUP_SHOWN", true);
                            LocalStorageManager.Save();
                            // This alert passes CoppaAlertRestricted as its callback, which may
                            // chain a second alert naming the player.
                            Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_under_13_body",
                                                                  "",
                                                                  "menu.ageGating_coppa_popup_btn_playnow", "menu.common_btn_cancel",
                                                                  CoppaAlertRestricted, false, false, null, null, true, true);
                        }
                    }
                }
                else
                {
                    // The anniversary alert appears once per change, because
                    // HasLegalProfileChanged is cleared first. This clears the in-memory profile
                    // flag only, and no local-storage save happens here.
                    if(Root.Profile.HasLegalProfileChanged == true && !Root.Profile.IsUnderLegalRestrictions)
                    {
                        Root.Profile.HasLegalProfileChanged = false;

                        Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_anniversary_1_gdpr_body",
                                                              "",
                                                              "menu.moba_btn_continue", "menu.common_btn_cancel",
                                                              CoppaAnniversaryAlertLegal, false, false, null, null, true, true);
                    }
                }
            }
            else
            {
                // The tutorial branch checks the name-change flag before the shown flag. Without
                // it, neither the age alerts nor the anniversary alert can appear during the
                // tutorial.
                if(LocalStorageManager.GetData<bool>("HISTORY.COPPA_CHANGE_NAME_PASSED"))
                {
                    if(!LocalStorageManager.GetData<bool>("HISTORY.COPPA_POPUP_SHOWN"))
                    {
                        int legalAge = 7;
    
                        // Same version test as the non-tutorial branch: 650 / 100 = 6 is below 7.
                        if((Root.Profile.CreationVersion / 100) < legalAge &&  !Root.Profile.IsUnderLegalRestrictions)
                        {
                            LocalStorageManager.SetData<bool>("HISTORY.COPPA_POPUP_SHOWN", true);
                            LocalStorageManager.Save();
                            Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_over_13_body",
                                                              "",
                                                              "menu.ageGating_coppa_popup_btn_playnow", "menu.common_btn_cancel",
                                                              null, false, false, null, null, true, true);
                        }
                        else if(Root.Profile.MyLegalProfile == LegalProfile.Restricted)
                        {
                
                            LocalStorageManager.SetData<bool>("HISTORY.COPPA_POPUP_SHOWN", true);
                            LocalStorageManager.Save();
                            Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_under_13_body",
                                                                  "",
                                                                  "menu.ageGating_coppa_popup_btn_playnow", "menu.common_btn_cancel",
                                                                  CoppaAlertRestricted, false, false, null, null, true, true);
                        }
                    }
                    else
                    {
                        // Clearing the flag before alerting keeps the anniversary alert to one
                        // showing per change, as in the non-tutorial branch.
                        if(Root.Profile.HasLegalProfileChanged == true && !Root.Profile.IsUnderLegalRestrictions)
                        {
                            Root.Profile.HasLegalProfileChanged = false;

                            Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_anniversary_1_gdpr_body",
                                                                   "",
                                                                   "menu.moba_btn_continue", "menu.common_btn_cancel",
                                                                    CoppaAnniversaryAlertLegal, false, false, null, null, true, true);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// The touch manager is reset even when the menu is detached. The "BlockInput" throbber
        /// transaction is ended and IsDataUpToDate is set only while both Stage and Root exist.
        /// </summary>
        private void RemoveInputBlocker(object param)
        {
            FlashEngine.Instance.TouchManager.Reset();

            if (Stage == null || Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("BlockInput");
            IsDataUpToDate = true;
        }

        /// <summary>
        /// The answer in args is not examined. For accounts whose CreationVersion / 100 is below 7,
        /// a follow-up alert is shown with the profile alias passed as the "name" parameter of the
        /// localized string.
        /// </summary>
        private void CoppaAlertRestricted(object sender, PopUpAnswer args)
        {
            int legalAge = 7;

            if((Root.Profile.CreationVersion / 100) < legalAge)
            {
                Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.ageGating_coppa_popup_playername_body",
                                                                                        new System.Collections.Generic.Dictionary<string, object> { 
                                                                                            { "name", Stage.World.GetProfile().Alias } }),
                                                      "",
                                                      "menu.common_btn_ok",
                                                      "menu.common_btn_cancel",
                                                      null, false, false, null, null, true, true);
            }
        }

        /// <summary>
        /// Whatever the answer, the anniversary alert leads to the legal menu named here being
        /// pushed.
        /// </summary>
        private void CoppaAnniversaryAlertLegal(object sender, PopUpAnswer args)
        {
            Root.MenuStack.Push(typeof(CoppaLegalPlayerConnectFacebook));
        }

        /// <summary>
        /// Recomputes every badge on the hub and returns when detached. Within each button the
        /// checks run in order, and a later one runs only while the dot is still off, so the first
        /// true condition decides.
        /// </summary>
        private void RefreshNewsIcons(object param = null)
        {
            if (Parent == null || Stage == null || Root == null)
            {
                return;
            }

            // Fetched once here for the clan tab section at the end. The social tab section below
            // fetches its own copy.
            GameClanComponent clanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            #region Update red dot icons

            // Check if gacha banner is available
            if (_gachaBridge != null)
            {
                // The visible gacha list is reset before the queries. The summons dot lights for a
                // new gacha, otherwise an available shards gacha, otherwise any fusion available
                // to the profile.
                this._gachaBridge.ResetVisibleGachaList();
                this.btn_summons.ShowRedDot = _gachaBridge.HasNewGachaAvailable();

                if (!this.btn_summons.ShowRedDot)
                {
                    this.btn_summons.ShowRedDot = _gachaBridge.IsGachaAvailable(GachaTab.Shards);
                }

				if (!this.btn_summons.ShowRedDot)
				{
					this.btn_summons.ShowRedDot = Root.Stage.World.GetGlobalComponent<FusionComponent>().HasAnyAvailableFusion(Root.Profile);
				}
            }

            // Check if there is new item coming in shop
            if (_shopBridge != null)
            {
                // && binds tighter than ||, so this reads as (black market expired and level at
                // least 8) or any promo product. For example, at level 5 with an expired market
                // and no promo, the dot is off.
                this.btn_shop.ShowRedDot = _shopBridge.IsBlackMarketExpired() && Root.GetBridge<PlayerProfileBridge>().GetPlayerLevel() >= 8 || _shopBridge.HasAnyPromoProduct;
            }

            // Hide "favorite" or "equip" red dot icon if player unlock or buy any new boxers
            if (_inventoryBridge != null)
            {
                // Upgradable champions take precedence over new ones for the icon type. With
                // neither, the dot is cleared.
                if (_inventoryBridge.HasAnyUpgradable())
                {
                    btn_champions.AssetRedDot.SetType(NewsIconType.Upgrade);
                    btn_champions.ShowRedDot = true;
                }
                else if (_inventoryBridge.HasAnyNewChampions())
                {
                    btn_champions.ShowRedDot = true;
                    btn_champions.AssetRedDot.SetType(NewsIconType.New);
                }
                else
                {
                    btn_champions.ShowRedDot = false;
                }
            }

            // Tab index 1 lights for a starter-pack purchase or any unread reward message.
            MainTabButton btn = list_tabs.GetItemByDataIndex(1) as MainTabButton;

            if (_shopBridge != null && btn != null)
            {
                btn.ShowRedDot = _shopBridge.StarterPackPurchased || _inboxBridge.GetUnreadMessageCount((int)InboxMessage.Category.Reward) > 0;

                if (btn.ShowRedDot)
                {
                    // The badge number is only the unread reward messages (the shop's hot sales arrive as rewards). When the dot comes only
                    // from a starter-pack purchase, the number passed is 0.
                    btn.AssetRedDot.SetNumber(_inboxBridge.GetUnreadMessageCount((int)InboxMessage.Category.Reward));
                }

                // Clearing the purchase flag means a purchase lights this tab for a single refresh
                // only, unless reward messages keep it on.
                _shopBridge.StarterPackPurchased = false;
            }

            var socialBridge = Root.GetBridge<SocialBridge>();

            // Refresh friends if needed
            if (socialBridge.IsForceRefreshNeeded && !socialBridge.IsRefreshing)
            {
                socialBridge.RefreshFriends(OnFriendsRefreshedHandler);
            }

            // Social 
            else if (!socialBridge.IsRefreshing)
            {
                btn = list_tabs.GetItemByDataIndex(2) as MainTabButton;

                if (btn != null)
                {
                    btn.ShowRedDot = Root.GetBridge<SocialBridge>().HasAnyPendingRequest();
                }

                // we want to check if player has pending clan invites only if he dosen't have any frinde requests
                if (btn?.ShowRedDot == false)
                {
                    GameClanComponent cc = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                    btn.ShowRedDot = cc?.HasClan == false
                                     && cc?.GetPendingInvitationCount() > 0;
                }

                if (btn?.ShowRedDot == false)
                {
                    // Unclaimed quests with argument 2 are checked only once the quest bridge is
                    // initialized.
                    btn.ShowRedDot = _questBridge.IsInit && _questBridge.CheckUnclaimedQuest(2);
                }
            }

            var gameplayBridge = Root.GetBridge<GameplayBridge>();
            var missionBridge = Root.GetBridge<MissionBridge>();
            var multiplayerBridge = Root.GetBridge<MultiplayerBridge>();

            if (gameplayBridge != null && missionBridge != null)
            {
            	// The moba icon shows the matchup type when the guild-war data reports a new
            	// matchup, and the New type otherwise.
            	this.btn_moba.AssetRedDot.SetType(Root.Profile.GW_GetGuildwarData()?.IsNewMatchup == true ? NewsIconType.Matchup : NewsIconType.New);
            
            	// PVP Arena && Guild War
                this.btn_moba.ShowRedDot = (
                                              multiplayerBridge.IsAnyRivalMissionAvailable()
                                              && gameplayBridge.IsModeUnlocked(LevelType.Rivals)
                                          )
                                          || gameplayBridge.GetGameModeRedDots(LevelType.Moba) > 0
                                          || gameplayBridge.IsModeUnlockable(LevelType.WORLDBOSS)
                                          || gameplayBridge.IsModeUnlockable(LevelType.Rivals)
                                          || gameplayBridge.IsModeUnlockable(LevelType.Moba)
                                          || (Root?.Profile?.GW_MatchupRewardsAvailable() == true)
                                          || (Root?.Profile?.GW_GetGuildwarData()?.IsNewMatchup == true);

                // Daily Dungeon && Monthly Tower && Challenge Dungeon
                this.btn_solo.ShowRedDot = (
                                               gameplayBridge.HasNewDailyDungeon()
                                               && gameplayBridge.IsModeUnlocked(LevelType.Dungeon)
                                           )
                                           || (
                                               gameplayBridge.HasNewMonthlyTower()
                                               && gameplayBridge.IsModeUnlocked(LevelType.Tower)
                                           )
                                           ||
                                           gameplayBridge.IsModeUnlockable(LevelType.Dungeon)
                                           ||
                                           (
                                               gameplayBridge.GetGameModeRedDots(LevelType.DUNGEON_CHALLENGE) > 0
                                               && gameplayBridge.IsModeUnlocked(LevelType.DUNGEON_CHALLENGE)
                                           )
                                           || (
                                               gameplayBridge.GetGameModeRedDots(LevelType.Tower) > 0
                                               && gameplayBridge.IsModeUnlocked(LevelType.Tower)
                                           );

                // Achievement
                if (_challengeBridge.IsInit)
                {
                    // When the challenge data is not loaded yet, InitRawData is given
                    // RefreshAchievementDisplay as its callback, so the display updates once
                    // loading finishes.
                    RefreshAchievementDisplay();
                }
                else
                {
                    _challengeBridge.InitRawData(RefreshAchievementDisplay);
                }
            }

            // News
            btn = list_tabs.GetItemByDataIndex(0) as MainTabButton;
            if (btn != null)
            {
                // The news count adds the unread notice-board entries to the browser's unread
                // news.
                int total = _chinaSpecificsBridge?.GetNoticeBoardUnRead() ?? 0;

                var browserComponent = Stage?.World.GetGlobalComponent<BrowserComponent>();

                // A negative browser count is ignored, so only zero or more is added.
                if (browserComponent != null && browserComponent.NumberOfUnreadNews >= 0)
                {
                    total += browserComponent.NumberOfUnreadNews;
                }

                var pp = Root.Profile;

                foreach (var eventId in pp.GetAllSpendingEventIds())
                {
                    var eventInfo = Root.Profile.GetSpendingEventInfo(eventId);

                    // Each spending event adds at most one, even if several reached milestones are
                    // undisplayed. For example, 2 notices, 3 news items and one event with two
                    // reached milestones give a total of 6.
                    var mile = eventInfo?.Milestones.FirstOrDefault(x => x.Objective <= eventInfo.Amount && !x.Displayed);

                    if (mile != null)
                        total++;
                }

                foreach (var eventId in pp.GetAllBingoEventIds())
                {
                    var status = Root.Profile.GetBingoEventDataState(eventId);

                    // A bingo event adds one when its state reports undisplayed content, and a
                    // null state adds nothing.
                    if (status?.HasUndisplayed() ?? false)
                        total++;
                }
                
                btn.ShowRedDot = total > 0;
                if (btn.ShowRedDot)
                {
                    btn.AssetRedDot.SetNumber(total);
                }
            }

            // The clan tab (index 4) is handled only when the clan component and the button both
            // exist.
            btn = list_tabs.GetItemByDataIndex(4) as MainTabButton;

            if (clanComponent != null && btn != null)
            {
                // Refresh Clan Invites and Clan Gift
                clanComponent.GetPendingInvitations(taskTokenSource.Token, GetPendingInvitationsCallBack, false);

                if (clanComponent.HasClan)
                {
                    clanComponent.GetPendingRequest(clanComponent.Clan.Id, GetPendingRequestCallBack, false);
                    clanComponent.GetSentPendingRequest(clanComponent.Clan.Id, null);
                }

                // Order of clan checks: not checked in, no gift sent on the current server date, a
                // clan gift reward waiting, pending join requests, then a new guild-war matchup.
                btn.ShowRedDot = !clanComponent.HasCheckedIn();

                if (!btn.ShowRedDot)
                {
                    btn.ShowRedDot = Root.GetBridge<PlayerProfileBridge>()?.Profile.LastSentGift != (Root.GetBridge<PlayerProfileBridge>()?.Profile.GetServerTime().Date);
                }

                if (!btn.ShowRedDot)
                {
                    btn.ShowRedDot = (Root.GetBridge<PlayerProfileBridge>()?.Profile.GetClanGiftReward() != null);
                }

                if (!btn.ShowRedDot)
                {
                    // This reads the pending-request count already held by the component. A count
                    // refreshed by the request started above reaches the dot through
                    // GetPendingRequestCallBack instead.
                    btn.ShowRedDot = clanComponent.GetPendingRequestCount() > 0;
                }

                if (!btn.ShowRedDot)
                {
                    btn.ShowRedDot = Root?.Profile?.GW_GetGuildwarData()?.IsNewMatchup == true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Recomputes the social tab (index 2) with the same order as RefreshNewsIcons: friend
        /// requests, then clan invites for a clanless player, then unclaimed quests. It overwrites
        /// whatever value the dot had.
        /// </summary>
        private void GetPendingInvitationsCallBack(ClanOperationRequestResponse obj)
        {
            // Ignored when detached, when the response is missing, or when the profile is gone.
            // Failed responses leave the dot untouched.
            if (Stage == null || obj == null || Root == null || Root.Profile == null) { return; }

            if (obj.Status != UserInterfaceRequestResponse.RequestStatus.SUCCESS) { return; }

            MainTabButton btn = list_tabs.GetItemByDataIndex(2) as MainTabButton;

            GameClanComponent clanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            if (btn != null)
            {
                btn.ShowRedDot = (Root.GetBridge<SocialBridge>().HasAnyPendingRequest());

                //we want to check if player has pending clan invites only if he dosen't have any frinde requests
                if (!btn.ShowRedDot)
                {
                    btn.ShowRedDot = (clanComponent?.HasClan == false) && (clanComponent?.GetPendingInvitationCount() > 0);
                }

                if (btn?.ShowRedDot == false)
                {
                    btn.ShowRedDot = _questBridge.IsInit && _questBridge.CheckUnclaimedQuest(2);
                }
            }
        }

        /// <summary>
        /// Can only raise the clan tab dot when the player has a clan and join requests are
        /// pending. It never clears a dot that RefreshNewsIcons already set.
        /// </summary>
        private void GetPendingRequestCallBack(ClanOperationRequestResponse obj)
        {
            if (Root == null || Stage == null) { return; }

            if (obj.Status != UserInterfaceRequestResponse.RequestStatus.SUCCESS) { return; }

            MainTabButton btn = list_tabs.GetItemByDataIndex(4) as MainTabButton;

            GameClanComponent clanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            if (clanComponent == null || !clanComponent.HasClan || btn == null) { return; }

            if (btn.ShowRedDot == false)
            {
                btn.ShowRedDot = clanComponent.GetPendingRequestCount() > 0;
            }
        }

        #endregion
	}
}
