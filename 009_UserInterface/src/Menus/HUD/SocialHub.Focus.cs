/*
 * Manages the social hub menu across its focus lifecycle. OnPush resumes notifications and starts
 * a guild war refresh. OnFocusIn lays out the five tabs, sets button visibility by profile and
 * platform, and blocks input briefly when data is stale or a tutorial runs. It also claims waiting
 * inbox messages and pushes pending reward or reroll screens. OnFocusOut undoes the sound,
 * red-dot, chat and multi-touch changes, and UnregisterFocusedListeners detaches every handler.
 * Delayed tweens share tweenCancellationToken and async requests share taskTokenSource, so later
 * callbacks can be cancelled together.
 */
using Game;
using Game.KeyMapping;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.Rewards;
using UserInterface.Loading;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Main.Controls;
using Throbber = UserInterface.Controls.Throbber.Throbber;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.Setting;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD
{
    public partial class SocialHub : MenuBase, IFastAccess
    {
        /// <summary>
        /// Detaches the touch, list, bridge and global event handlers from the hub's controls. On
        /// the MOBILE_WIN platform it also removes keyboard bindings, hardware keyboard listeners
        /// and, with keyboard support, the ticker update and center button handler.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_main.TouchEnd -= MainTouchEndHandler;
            list_tabs.ItemTouchEnd -= TabBtnTouchEndHandler;
            btn_champions.TouchEnd -= ChampionsBtnTouchEndHandler;
            btn_summons.TouchEnd -= SummonsBtnTouchEndHandler;
            btn_mission.TouchEnd -= ChallengeTouchEndHandler;
            btn_solo.TouchEnd -= SoloBtnTouchEndHandler;
            btn_moba.TouchEnd -= MobaBtnTouchEndHandler;
            btn_shop.TouchEnd -= ShopBtnTouchEndHandler;
            btn_challenge.ClaimButton.TouchEnd -= ChallengeClaimTouchEndHandler;
            btn_challenge.ChallengeButton.TouchEnd -= ChallengeLinkTouchEndHandler;
            btn_roadmap.ClaimButton.TouchEnd -= RoadmapClaimTouchEndHandler;
            btn_roadmap.GoButton.TouchEnd -= RoadmapGoTouchEndHandler;
            btn_roadmap.RoadmapButton.TouchEnd -= RoadmapTouchEndHandler;
            btn_promo.ButtonPurchase.TouchEnd -= PromoBtnTouchEndHandler;
            btn_cheat.TouchEnd -= CheatBtnTouchEndHandler;
            btn_chat.TouchEnd -= TouchEndHandler;
            btn_move.TouchTap -= JoysticTapHandler;
            btn_register.TouchEnd -= RegisterBtnTouchEndHandler;
            btn_debug.TouchEnd -= DebugTouchEndHandler;
            btn_jump.TouchEnd -= JumpTouchEndHandler;
            list_liveOpsFeed_0.ItemData -= LiveOpsFeedItemDataHandler;
            list_liveOpsFeed_0.ItemTap -= LiveOpsFeedItemTapHandler;
            list_liveOpsFeed_1.ItemData -= LiveOpsFeedItemDataHandler;
            list_liveOpsFeed_1.ItemTap -= LiveOpsFeedItemTapHandler;
            Root.GetBridge<MultiplayerBridge>().OnWaitingForReadyChanged -= WaitingForReadyChanged;
            base.Stage.TouchBegin -= StageTouchBeginHandler;
            Root.GlobalEventDispatcher.OnCrmRefreshed -= OnCrmRefreshedHandler;
            Root.GlobalEventDispatcher.OnInboxRefreshed -= OnInboxRefreshedHandler;
            Root.GlobalEventDispatcher.OnSocialRefreshed -= OnSocialRefreshedHandler;
            // Key bindings, the inbox purchase listener and input manager hooks are only touched
            // on MOBILE_WIN, so other platforms skip this whole block.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.MOBILE_WIN)
            {
                Root.GetBridge<PlayerProfileBridge>().ItemPurchasedInInbox -= ProfileItemPurchasedInInboxHandler;
                InputManager.OnHardKeyboardConnection -= OnHardKeyboardConnected;
                InputManager.OnInputReceived -= InputManager_OnInputReceived;
                InputBindingHelper.UnbindKey(btn_champions, KeyMapHelper.GetKey(KBFUNC.CHAMPIONS));
                InputBindingHelper.UnbindKey(btn_summons, KeyMapHelper.GetKey(KBFUNC.SUMMON));
                InputBindingHelper.UnbindKey(btn_mission, KeyMapHelper.GetKey(KBFUNC.MISSIONS));
                InputBindingHelper.UnbindKey(btn_solo, KeyMapHelper.GetKey(KBFUNC.ADVENTURE));
                InputBindingHelper.UnbindKey(btn_moba, KeyMapHelper.GetKey(KBFUNC.BATTLE_FIELD));
                InputBindingHelper.UnbindKey(btn_shop, KeyMapHelper.GetKey(KBFUNC.SHOP));
                InputBindingHelper.UnbindKey(btn_chat, KeyMapHelper.GetKey(KBFUNC.CHAT));
                if (RootManager.IsKeyboardSupport)
                {
                    btn_goToCenter.TouchEnd -= GotoCenterArea;
                    ticker.Tick -= Update;
                }

                // Each tab button is mapped from its TabIndex to a key function: 0 TODAY, 1 INBOX,
                // 2 FRIENDS, 3 GUILD, 4 RANKINGS. KBFUNC.COUNT stays as a "no key" marker for any
                // other index, so such a tab is skipped rather than unbound.
                for (int i = 0; i < list_tabs.ItemCount; i++)
                {
                    MainTabButton mainTabButton = list_tabs.GetItemByDataIndex(i) as MainTabButton;
                    KBFUNC kBFUNC = KBFUNC.COUNT;
                    switch (mainTabButton.TabIndex)
                    {
                        case 0:
                            kBFUNC = KBFUNC.TODAY;
                            break;
                        case 1:
                            kBFUNC = KBFUNC.INBOX;
                            break;
                        case 3:
                            kBFUNC = KBFUNC.GUILD;
                            break;
                        case 2:
                            kBFUNC = KBFUNC.FRIENDS;
                            break;
                        case 4:
                            kBFUNC = KBFUNC.RANKINGS;
                            break;
                    }

                    if (kBFUNC != KBFUNC.COUNT)
                    {
                        InputBindingHelper.UnbindKey(mainTabButton, KeyMapHelper.GetKey(kBFUNC));
                    }
                }
            }
        }

        /// <summary>
        /// Resumes notifications under the "KEY_ROOT" key and tells the HUD component it is ready.
        /// China-specific steps run only when _chinaSpecificsBridge exists. The guild war refresh
        /// is started without awaiting, so push does not wait for the network.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            Root.GetBridge<NotificationBridge>().ResumeNotifications("KEY_ROOT");
            hudComponent.OnHUDReady();
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.MOBILE_WIN && PlayerProfileWorldExt.IsChina(base.Stage.World) && _chinaSpecificsBridge != null)
            {
                _chinaSpecificsBridge.DownloadIrisLicenseScreenIfNeeded();
            }

            if (_chinaSpecificsBridge != null && _chinaSpecificsBridge.IsNoticeBoardEnable())
            {
                _chinaSpecificsBridge.RefreshNoticeBoardData();
            }

            Root.GetBridge<SettingBridge>().UpdateCustomerCareMessages();
            LoadGuildwarRequest(taskTokenSource.Token).FireAndForgetTask();
        }

        /// <summary>
        /// Reads the profile's guild war record again when it is outdated (as the guild war hub
        /// does), then lights the hub's red dots from it.
        /// </summary>
        private async System.Threading.Tasks.Task LoadGuildwarRequest(System.Threading.CancellationToken ct)
        {
            // A missing Stage gives a null profile, and the method returns before any request is
            // made.
            PlayerProfileComponent profile = Stage?.World.GetProfile();
            if (profile == null || !profile.GW_IsGuildwarDataOutdated())
            {
                return;
            }

            var res = await profile.GetGuildwarDataTask();
            // After the await, a cancelled token throws here, so red dots are not refreshed on a
            // menu whose tasks were cancelled.
            ct.ThrowIfCancellationRequested();
            if (res.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                // Passing null matches the one-argument callback form that Tween.DelayedCall also
                // uses for RefreshNewsIcons.
                RefreshNewsIcons(null);
            }
        }

        /// <summary>
        /// Rebuilds tab data and layout and sets button visibility from the profile, compliancy
        /// state and platform. It then picks one of three red-dot refresh paths and may push reward
        /// or preview menus. Sound and multi-touch changes made here are reversed in OnFocusOut.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            PlayerProfileBridge bridge = Root.GetBridge<PlayerProfileBridge>();
            bridge?.RefreshChats(false);
            bridge?.SaveChineseLicenseString();
            InboxBridge inboxBridge = Root.GetBridge<InboxBridge>();
            // The four arrays are parallel: entry i of each describes the same tab, and their
            // length of 5 must match the ItemCount set below.
            tabIconUriArr = new string[5]
            {
            Assets.menuSocialHub.socialHub_icon_activityJournal,
            Assets.menuSocialHub.socialHub_icon_mailbox,
            Assets.menuSocialHub.socialHub_icon_friends,
            Assets.menuSocialHub.socialHub_icon_ranking,
            Assets.menuSocialHub.socialHub_icon_guild
            };
            tabLabelArr = new string[5]
            {
            "menu.main_btn_news",
            "menu.main_btn_inbox",
            "menu.main_btn_friends",
            "menu.main_btn_rankings",
            "menu.main_btn_guild"
            };
            tabIndexArr = new int[5]
            {
            0,
            1,
            2,
            3,
            4
            };
            // The first two tabs show a numeric badge and the last three show a "new" marker.
            redDotTypes = new NewsIconType[5]
            {
            NewsIconType.Number,
            NewsIconType.Number,
            NewsIconType.New,
            NewsIconType.New,
            NewsIconType.New
            };
            list_tabs.ItemCount = 5;
            // The tabs are anchored first because the frames and holders below read list_tabs.Y.
            // Example: the left frame sits 44 units above the anchored tab list.
            list_tabs.Anchor(Control.VAnchorType.BOTTOM, 143f);
            leftFrame.Y = list_tabs.Y - 44f;
            mc_guidanceHolder.Y = list_tabs.Y - 14f;
            mc_chatFrame.Y = btn_chat.Y - 61f;
            mc_chatHolder.Y = btn_chat.Y - 39f;
            CompliancyBridge compliancyBridge = Root.GetBridge<CompliancyBridge>();
            if (compliancyBridge != null)
            {
                // The register button appears only when registration was skipped and has not been
                // completed since.
                btn_register.Visible = (compliancyBridge.IsRegistrationSkipped() && !compliancyBridge.IsRegistrationDone());
            }

            // CheckForCoppa runs one second later through a tween, so it can be cancelled with
            // tweenCancellationToken if focus is lost.
            Tween.DelayedCall(1000f, CheckForCoppa, null, tweenCancellationToken);
            btn_chat.Visible = (!_chatBridge.Profile.IsUnderLegalRestrictions && Root.Profile.IsChatUnlocked());
            Root.GetBridge<SoundBridge>().RemoveReverbOverride();
            FlashEngine.Instance.TouchManager.Reset();
            Root.GetBridge<SoundBridge>().PushSnapshot("SOCIALHUB_NAVIGATION");
            // Cheat and debug buttons follow the profile's ShowCheatMenus flag. Multi-touch is
            // enabled only when the jump button is shown, matching the reset in OnFocusOut.
            btn_main.Visible = Root.Profile.ShowCheatMenus;
            btn_cheat.Visible = Root.Profile.ShowCheatMenus;
            btn_debug.Visible = Root.Profile.ShowCheatMenus;
            btn_jump.Visible = Root.Profile.ShowCheatMenus;
            if (btn_jump.Visible)
            {
                base.Stage.Component.MultiTouch = true;
            }

            // During video capture display these buttons keep their Visible state but are drawn
            // with alpha 0.
            btn_cheat.Alpha = ((!RootManager.VideoCaptureDisplay) ? 1 : 0);
            btn_debug.Alpha = ((!RootManager.VideoCaptureDisplay) ? 1 : 0);
            btn_jump.Alpha = ((!RootManager.VideoCaptureDisplay) ? 1 : 0);
            btn_main.Alpha = ((!RootManager.VideoCaptureDisplay) ? 1 : 0);
            inboxBridge.Init();
            Root.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.SocialHUB, true);
            // Stale data blocks input through a "BlockInput" throbber transaction. It requests
            // icon paths for every active event currency and energy and refreshes the shop. The
            // blocker is removed after 1000 ms and red dots refresh after 100 ms. A running
            // tutorial also blocks input for 1000 ms but refreshes red dots only for a contextual
            // tutorial. Otherwise red dots refresh at once.
            if (!IsDataUpToDate)
            {
                Root.GetControl<Throbber>().TransactionBegin("BlockInput");
                foreach (string allActiveEventCurrency in Root.Profile.GetAllActiveEventCurrencies())
                {
                    Root.GetBridge<PlayerProfileBridge>().GetEventCurrencyIconPathRequest(allActiveEventCurrency, taskTokenSource.Token).FireAndForgetTask();
                }

                foreach (string allActiveEventEnergy in Root.Profile.GetAllActiveEventEnergies())
                {
                    Root.GetBridge<PlayerProfileBridge>().GetEventCurrencyIconPathRequest(allActiveEventEnergy, taskTokenSource.Token).FireAndForgetTask();
                }

                _shopBridge.Refresh();
                Root.GetControl<TutorialManager>().ShowDebugButton(true);
                Tween.DelayedCall(1000f, RemoveInputBlocker, null, tweenCancellationToken);
                Tween.DelayedCall(100f, RefreshNewsIcons, null, tweenCancellationToken);
            }
            else if (TutorialBridgeRef.IsTutorialRunning)
            {
                Root.GetControl<Throbber>().TransactionBegin("BlockInput");
                Tween.DelayedCall(1000f, RemoveInputBlocker, null, tweenCancellationToken);
                if (TutorialBridgeRef.IsContextualTutorialRunning)
                {
                    RefreshNewsIcons(null);
                }
            }
            else
            {
                RefreshNewsIcons(null);
            }

            RefreshPromotion();
            mc_debugTextHolder.Visible = true;
            FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();
            if (freemiumBar != null)
            {
                // The freemium bar gets the player's avatar and battle rate only when that control
                // exists.
                freemiumBar.PlayerAvatar = bridge.GetPlayerAvatar();
                freemiumBar.PlayerBattleRate = bridge.GetPlayerBattleRate();
            }

            // IsFirstFocus true delays main menu setup by 1000 ms. False or null goes through
            // GetValueOrDefault and gives 100 ms. The callback argument tells whether the menu
            // being shown is an EngagementPopup.
            Tween.DelayedCall((!IsFirstFocus.GetValueOrDefault()) ? 100 : 1000, InitializeMainMenu, base.MenuStack.TargetMenu is EngagementPopup, tweenCancellationToken);
            // Category 2 is checked before category 1, and at most one message is claimed per
            // focus: the item at index 0 of the first category with unread messages. A category 1
            // message is also shown in an alert using its body and title.
            if (inboxBridge.GetUnreadMessageCount(2) > 0)
            {
                MessageVO message = inboxBridge.GetItem(2, 0);
                inboxBridge.Claim(message.Id, null);
            }
            else if (inboxBridge.GetUnreadMessageCount(1) > 0)
            {
                MessageVO message = inboxBridge.GetItem(1, 0);
                inboxBridge.Claim(message.Id, null);
                Root.GetControl<GenericAlert>().Alert(message.Body, message.Title, "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false);
            }

            // A pending sub-stat reroll opens a preview comparing the stored new sub-stats with
            // the gear's current ones. It is pushed only when the gear instance is still found in
            // the profile.
            if (bridge.Profile.RerollGearSubStats != null)
            {
                GearSubStats rerollGearSubStats = bridge.Profile.RerollGearSubStats;
                GearInstance gear = bridge.Profile.GetGear(rerollGearSubStats.Instance);
                if (gear != null && rerollGearSubStats != null)
                {
                    GearSubStatsRerollPreviewParam param = new GearSubStatsRerollPreviewParam(new GearSubStatsRerollResponse
                    {
                        NewSubStats = rerollGearSubStats.SubStats,
                        GearUID = rerollGearSubStats.Instance,
                        OldSubStats = gear.SubStats
                    });
                    base.MenuStack.Push(typeof(GearSubStatsRerollPreview), param);
                }
            }

            // New items after an app restart are handled in order. Inbox items get a generic
            // alert. Otherwise the rewards of the last shop item are shown, and if there are none,
            // rewards are built from ad items. The flag is reset afterwards in every case.
            if (bridge.Profile.HasNewItemsAfterRestartingApp)
            {
                if (bridge.Profile.HasNewItemsInInboxAfterRestartingApp)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_purchase_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false);
                }
                else
                {
                    List<RewardVO> list = _shopBridge.GetRewardsByShopId(bridge.Profile.LastItemId, true);
                    if (list != null && (list.Count > 0))
                    {
                        base.MenuStack.Push(typeof(Rewards), new RewardsParams(list));
                    }
                    else if (bridge.Profile.AdItems?.Count > 0)
                    {
                        list = list ?? new List<RewardVO>();
                        // Each ad item's key and count are turned into a reward. Unknown items
                        // return null and are dropped. The ad items are cleared before the Rewards
                        // menu is pushed so they are shown only once.
                        foreach (KeyValuePair<string, int> adItem in bridge.Profile.AdItems)
                        {
                            RewardVO rewardByItemId = _shopBridge.GetRewardByItemId(adItem.Key, adItem.Value);
                            if (rewardByItemId != null)
                            {
                                list.Add(rewardByItemId);
                            }
                        }

                        bridge.Profile.AdItems.Clear();
                        base.MenuStack.Push(typeof(Rewards), new RewardsParams(list));
                    }
                }

                bridge.Profile.ResetHasNewItemsAfterRestartingApp();
            }

            Root.GetControl<MinimizedChat>().SetPosition(true, 111f);
            // The chat button shows a red dot when private messages are new or saved chats have
            // not loaded yet.
            btn_chat.ShowRedDot = (_chatBridge.HasNewPrivateMessages() || !_chatBridge.savedChatsLoaded);
            PlayerProfileComponent profile = bridge?.Profile;
            // Registration continues only once the profile is tutorial-ready, the tutorial is
            // finished and neither kind of tutorial is running.
            if (profile != null && profile.TutorialReady && profile.FinishedTutorial && !TutorialBridgeRef.IsTutorialRunning && !TutorialBridgeRef.IsContextualTutorialRunning)
            {
                Root.GetBridge<CompliancyBridge>()?.ContinueRegistrationProcess();
            }

            // On MOBILE_WIN with keyboard support, the on-screen joystick is hidden and touch
            // control mode is used. Without it, the joystick shows unless a gamepad is active, and
            // the center button and its background are hidden. The keyboard hint text is refreshed
            // in both cases.
            if (PlatformId.MOBILE_WIN == GameApplication.Instance.PlatformId)
            {
                if (RootManager.IsKeyboardSupport)
                {
                    btn_move.Visible = false;
                    HintMenuKeyboard.toggleHint = "True";
                    ControlModeManager.ControlMode_Touch();
                }
                else
                {
                    btn_move.Visible = true;
                    if (!ControlModeManager.IsGamePadMode())
                    {
                        ControlModeManager.ControlMode_Default();
                    }
                    else
                    {
                        btn_move.Visible = false;
                    }

                    HintMenuKeyboard.toggleHint = "False";
                    _BtnCenterBackground.Visible = false;
                    btn_goToCenter.Visible = false;
                }

                RefreshKeyboardHint();
            }
        }

        /// <summary>
        /// Reverses focus-in state: resets touches, releases the joystick handle, pops the
        /// "SOCIALHUB_NAVIGATION" sound snapshot and restores the "menu" reverb, then hides the
        /// promo.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            FlashEngine.Instance.TouchManager.Reset();
            btn_move.ReleaseHandle();
            Root.GetBridge<SoundBridge>().PopSnapshot("SOCIALHUB_NAVIGATION");
            Root.GetBridge<SoundBridge>().OverrideReverb("menu");
            btn_promo.Hide();
            // When the next menu is a PopUpMenu, the hub stays the current room and the main
            // buttons keep their red dots. Any other menu leaves the room and clears all red dots.
            if (!(base.MenuStack.TargetMenu is PopUpMenu))
            {
                Root.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.SocialHUB, false);
                btn_champions.ShowRedDot = false;
                btn_shop.ShowRedDot = false;
                btn_summons.ShowRedDot = false;
                btn_solo.ShowRedDot = false;
                btn_moba.ShowRedDot = false;
                btn_mission.ShowRedDot = false;
                for (int i = 0; i < list_tabs.ItemCount; i++)
                {
                    (list_tabs.GetItemByDataIndex(i) as MainTabButton).ShowRedDot = false;
                }
            }

            // Tab red dots are cleared whatever menu comes next, including popups.
            for (int j = 0; j < list_tabs.ItemCount; j++)
            {
                (list_tabs.GetItemByDataIndex(j) as MainTabButton).ShowRedDot = false;
            }

            Root.GetControl<TutorialManager>().ShowDebugButton(false);
            if (!(base.MenuStack.TargetMenu is PopUpMenu))
            {
                // The minimized chat is moved only when leaving for a non-popup menu, which
                // mirrors the room change above.
                Root.GetControl<MinimizedChat>().SetPosition(false, 111f);
            }

            Root.Profile?.HideAds();
            Root.Profile?.HidePopups();
            // Any exception from the CRM section exit is swallowed so that the remaining focus-out
            // steps still run.
            try
            {
                GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>()?.ExitSection("main_menu");
            }
            catch
            {
            }

            // Turns multi-touch back off under the same condition under which OnFocusIn turned it
            // on.
            if (btn_jump.Visible)
            {
                base.Stage.Component.MultiTouch = false;
            }

            FirstLoading.IsLoading = false;
        }

        /// <summary>
        /// Hides the minimized chat and redraws it only while this hub is the top menu; otherwise
        /// nothing changes.
        /// </summary>
        private void SetMinimizedChatVisibility()
        {
            if (base.MenuStack.Top == this)
            {
                ShowMinimizedChat = false;
                RefreshMinimizedChatDisplay();
            }
        }
    }
}
