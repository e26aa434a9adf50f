/*
 * Wires this social hub menu to the events it reacts to, and tears that wiring down when the menu
 * is destroyed. RegisterBaseListeners and UnregisterBaseListeners are mirror images: each += in
 * one has a matching -= in the other, on the same source and handler, and the two debug text
 * delegates are assigned in one and set to null in the other. RegisterFocusedListeners adds the
 * touch, feed, multiplayer and global refresh handlers, and on Android also the hardware keyboard
 * bindings. Destroy releases the tutorial targets, stops the fade tween and clears the bridge and
 * component references that the register methods use.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Game.KeyMapping;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Challenge;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD
{
    public partial class SocialHub : MenuBase, IFastAccess
    {
        protected override void Destroy()
        {
            // Tutorial targets are released by string id, before base.Destroy runs. The ids have
            // to match the ones the targets were registered under, or those targets stay
            // registered.
            TutorialBridgeRef.UnregisterTarget("main_btn_shop");
            TutorialBridgeRef.UnregisterTarget("main_btn_champions");
            TutorialBridgeRef.UnregisterTarget("main_btn_gacha");
            TutorialBridgeRef.UnregisterTarget("main_btn_solo");
            TutorialBridgeRef.UnregisterTarget("main_btn_challenge");
            TutorialBridgeRef.UnregisterTarget("main_list_tabs");
            TutorialBridgeRef.UnregisterTarget("main_guidance_list_tabs");

            base.Destroy();

            // The null check lets Destroy run when no fade was ever started. Setting the field to
            // null after Kill means a second Destroy call skips the tween instead of killing it
            // again.
            if (_fadeTween != null)
            {
                _fadeTween.Kill();
                _fadeTween = null;
            }

            // After these assignments the menu holds no reference to the bridges and components.
            // Any later call to RegisterBaseListeners or UnregisterBaseListeners would then throw
            // NullReferenceException, because both dereference _chatBridge, _controlModeManager
            // and the component fields.
            _inventoryBridge = null;
            _chatBridge = null;
            _shopBridge = null;
            _challengeBridge = null;
            _gachaBridge = null;
            _inboxBridge = null;
            _questBridge = null;
            _tutorialBridge = null;
            _controlModeManager = null;
            _gamepadComponent = null;
            _chinaSpecificsBridge = null;
            socialHubRoomComponent = null;
            notificationComponent = null;
            GameDeltaDNAComponent = null;

            // Android only. The hint key handlers are removed with the same delegate and key they
            // are identified by, and the chat focus flag is reset so chat no longer treats the
            // social hub as focused.
            if (PlatformId.Android == GameApplication.Instance.PlatformId)
            {
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().RemoveKeyPressListener(OnKeyPressShowHint, KeyMapHelper.GetKey(KBFUNC.HINT));
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().RemoveKeyReleaseListener(OnKeyReleaseShowHint, KeyMapHelper.GetKey(KBFUNC.HINT));
                Chat.Chat.IsFocusInSocialHub = false;
            }
        }

        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();

            // The touch manager is reset before any handler is attached, so touch state left over
            // from earlier input is not delivered to the new handlers.
            Ixtarex.Engine.FlashEngine.Instance.TouchManager.Reset();

            Stage.World.AppFocusLost += AppFocusLostHandler;
            Stage.StageResized += StageResizedHandler;
            TutorialBridgeRef.TutorialStarted += TutorialStartedHandler;
            hudComponent.FadeInFadeOutEvent += ScreenFadeHandler;

            btn_move.JoystickChange += MoveJoystickMoveHandler;
            // This needs _chatBridge, _controlModeManager, socialHubRoomComponent,
            // notificationComponent and GameDeltaDNAComponent to be non-null. Subscribing on a
            // null reference throws, and Destroy sets all of them to null.
            _chatBridge.ChatMessageReceived += OnChatHandler;
            _chatBridge.PrivateChatEventReceived += OnChatEventHandler;
            _controlModeManager.ControlChangeEvent += ControlChangeEventHandler;
            hudComponent.TransitionBeginEvent += TransitionBeginHandler;
            hudComponent.TransitionEndEvent += TransitionEndHandler;
            hudComponent.SocialHUBRequestMenuEvent += SocialHUBRequestMenuHandler;
            hudComponent.SocialHUBChestStatusEvent += SocialHUBChestStatusHandler;
            hudComponent.UpdateSocialHUBLeaderboardName += UpdateSocialHUBLeaderboardHandler;
            hudComponent.RemoveSocialHUBLeaderboardName += RemoveSocialHUBLeaderboardhandler;
            hudComponent.GetSocialHUBIconUIBitmap += SocialHUBUIBitmap;
            socialHubRoomComponent.ExitedLeaderboardSectionEvent += ExitedLeaderboardSectionHandler;
            socialHubRoomComponent.EnteredLeaderboardSectionEvent += EnteredLeaderboardSectionHandler;

            notificationComponent.NotificationReceived += NotificationReceivedHandler;
            GameDeltaDNAComponent.OnEngagement += EngagementReceivedHandler;

            list_guidanceTabs.ItemData += GuidanceTabsItemDataHandler;
            list_guidanceTabs.ItemSelect += GuidanceTabsItemSelectHandler;
            list_guidanceTabs.ItemDeselect += GuidanceTabsItemDeselectHandler;
            // These are plain assignments, not +=, so each replaces any delegate already stored.
            // The HUD component holds only this menu's handler until UnregisterBaseListeners sets
            // both back to null.
            hudComponent.UpdateDebugText = UpdateDebugTextHandler;
            hudComponent.RemoveDebugText = RemoveDebugTextHandler;
        }

        protected override void UnregisterBaseListeners()
        {
            // The base listeners are removed first, then this class's own. Removing a handler that
            // was never added is a no-op for C# events, so an unbalanced call does not throw on
            // that account.
            base.UnregisterBaseListeners();

            Stage.World.AppFocusLost -= AppFocusLostHandler;
            Stage.StageResized -= StageResizedHandler;
            TutorialBridgeRef.TutorialStarted -= TutorialStartedHandler;
            hudComponent.FadeInFadeOutEvent -= ScreenFadeHandler;

            btn_move.JoystickChange -= MoveJoystickMoveHandler;
            _chatBridge.ChatMessageReceived -= OnChatHandler;
            _chatBridge.PrivateChatEventReceived -= OnChatEventHandler;
            _controlModeManager.ControlChangeEvent -= ControlChangeEventHandler;
            hudComponent.TransitionBeginEvent -= TransitionBeginHandler;
            hudComponent.TransitionEndEvent -= TransitionEndHandler;
            hudComponent.SocialHUBRequestMenuEvent -= SocialHUBRequestMenuHandler;
            hudComponent.SocialHUBChestStatusEvent -= SocialHUBChestStatusHandler;
            hudComponent.UpdateSocialHUBLeaderboardName -= UpdateSocialHUBLeaderboardHandler;
            hudComponent.RemoveSocialHUBLeaderboardName -= RemoveSocialHUBLeaderboardhandler;
            hudComponent.GetSocialHUBIconUIBitmap -= SocialHUBUIBitmap;
            socialHubRoomComponent.ExitedLeaderboardSectionEvent -= ExitedLeaderboardSectionHandler;
            socialHubRoomComponent.EnteredLeaderboardSectionEvent -= EnteredLeaderboardSectionHandler;

            notificationComponent.NotificationReceived -= NotificationReceivedHandler;
            GameDeltaDNAComponent.OnEngagement -= EngagementReceivedHandler;

            list_guidanceTabs.ItemData -= GuidanceTabsItemDataHandler;
            list_guidanceTabs.ItemSelect -= GuidanceTabsItemSelectHandler;
            list_guidanceTabs.ItemDeselect -= GuidanceTabsItemDeselectHandler;
            // Setting null clears whatever delegate is stored, even one assigned by code other
            // than this menu.
            hudComponent.UpdateDebugText = null;
            hudComponent.RemoveDebugText = null;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // As in RegisterBaseListeners, the touch manager is reset before the touch handlers
            // are attached.
            Ixtarex.Engine.FlashEngine.Instance.TouchManager.Reset();
            btn_main.TouchEnd += MainTouchEndHandler;
            list_tabs.ItemTouchEnd += TabBtnTouchEndHandler;
            btn_champions.TouchEnd += ChampionsBtnTouchEndHandler;
            btn_summons.TouchEnd += SummonsBtnTouchEndHandler;
            btn_mission.TouchEnd += ChallengeTouchEndHandler;
            btn_solo.TouchEnd += SoloBtnTouchEndHandler;
            btn_moba.TouchEnd += MobaBtnTouchEndHandler;
            btn_shop.TouchEnd += ShopBtnTouchEndHandler;

            // The challenge, roadmap and promo widgets expose separate inner buttons. Each inner
            // button gets its own handler, so claiming and navigating are handled apart.
            btn_challenge.ClaimButton.TouchEnd += ChallengeClaimTouchEndHandler;
            btn_challenge.ChallengeButton.TouchEnd += ChallengeLinkTouchEndHandler;

            btn_roadmap.ClaimButton.TouchEnd += RoadmapClaimTouchEndHandler;
            btn_roadmap.GoButton.TouchEnd += RoadmapGoTouchEndHandler;
            btn_roadmap.RoadmapButton.TouchEnd += RoadmapTouchEndHandler;

            btn_promo.ButtonPurchase.TouchEnd += PromoBtnTouchEndHandler;

            btn_cheat.TouchEnd += CheatBtnTouchEndHandler;
            btn_chat.TouchEnd += TouchEndHandler;
            btn_move.TouchTap += JoysticTapHandler;
            btn_debug.TouchEnd += DebugTouchEndHandler;
            btn_jump.TouchEnd += JumpTouchEndHandler;

            // Both live ops feed lists share one data handler and one tap handler. Any behaviour
            // that depends on which list raised the event has to come from the event arguments.
            list_liveOpsFeed_0.ItemData += LiveOpsFeedItemDataHandler;
            list_liveOpsFeed_0.ItemTap += LiveOpsFeedItemTapHandler;
            list_liveOpsFeed_1.ItemData += LiveOpsFeedItemDataHandler;
            list_liveOpsFeed_1.ItemTap += LiveOpsFeedItemTapHandler;

            // The multiplayer bridge is looked up through Root here rather than held in a field,
            // so Destroy has no reference to it to clear.
            MultiplayerBridge multiplayerBridge = Root.GetBridge<MultiplayerBridge>();
            multiplayerBridge.OnWaitingForReadyChanged += WaitingForReadyChanged;

            btn_register.TouchEnd += RegisterBtnTouchEndHandler;

            // A touch anywhere on the stage raises this, not only touches on this menu's controls.
            Stage.TouchBegin += StageTouchBeginHandler;

            Root.GlobalEventDispatcher.OnCrmRefreshed += OnCrmRefreshedHandler;
            Root.GlobalEventDispatcher.OnInboxRefreshed += OnInboxRefreshedHandler;
            Root.GlobalEventDispatcher.OnSocialRefreshed += OnSocialRefreshedHandler;

            // The Android branch is chosen through PlatformInfo.CurrentPlatform, while Destroy's
            // Android branch checks GameApplication.Instance.PlatformId.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                Root.GetBridge<PlayerProfileBridge>().ItemPurchasedInInbox += ProfileItemPurchasedInInboxHandler;
                InputManager.OnHardKeyboardConnection += OnHardKeyboardConnected;

                // The center-area button and the per-tick Update handler are attached only when
                // keyboard support is reported. Once attached to ticker.Tick, Update runs on every
                // tick.
                if (RootManager.IsKeyboardSupport)
                {
                    btn_goToCenter.TouchEnd += GotoCenterArea;
                    ticker.Tick += Update;
                }

                InputManager.OnInputReceived += InputManager_OnInputReceived;
                // Each main button is bound to the key that KeyMapHelper maps to its function. The
                // null third argument is passed the same way for every binding in this method.
                InputBindingHelper.BindKey(btn_champions, KeyMapHelper.GetKey(KBFUNC.CHAMPIONS), null);
                InputBindingHelper.BindKey(btn_summons, KeyMapHelper.GetKey(KBFUNC.SUMMON), null);
                InputBindingHelper.BindKey(btn_mission, KeyMapHelper.GetKey(KBFUNC.MISSIONS), null);
                InputBindingHelper.BindKey(btn_solo, KeyMapHelper.GetKey(KBFUNC.ADVENTURE), null);
                InputBindingHelper.BindKey(btn_moba, KeyMapHelper.GetKey(KBFUNC.BATTLE_FIELD), null);
                InputBindingHelper.BindKey(btn_shop, KeyMapHelper.GetKey(KBFUNC.SHOP), null);
                InputBindingHelper.BindKey(btn_chat, KeyMapHelper.GetKey(KBFUNC.CHAT), null);

                // Each tab button gets its shortcut from its TabIndex, not from its position in
                // the list, so reordering tabs keeps the same keys. Tabs of any other type stay at
                // KBFUNC.INVALID and get no binding. The cast assumes every item is a MainTabButton;
                // any other item type gives null and throws on TabIndex.
                for (int i = 0; i < list_tabs.ItemCount; i++)
                {
                    MainTabButton tabBtn = list_tabs.GetItemByDataIndex(i) as MainTabButton;
                    KBFUNC intabKey = KBFUNC.INVALID;
                    // Worked example: a tab whose TabIndex equals (int)TabType.CLAN gets
                    // KBFUNC.GUILD and is bound to the GUILD key. A TabIndex that matches none of
                    // the five cases leaves intabKey at INVALID, and the check below skips it.
                    switch (tabBtn.TabIndex)
                    {
                        case (int)MainTabButton.TabType.PVP:
                            intabKey = KBFUNC.BATTLE_FIELD;
                            break;
                        case (int)MainTabButton.TabType.HERO:
                            intabKey = KBFUNC.CHAMPIONS;
                            break;
                        case (int)MainTabButton.TabType.CLAN:
                            intabKey = KBFUNC.GUILD;
                            break;
                        case (int)MainTabButton.TabType.PVE:
                            intabKey = KBFUNC.ADVENTURE;
                            break;
                        case (int)MainTabButton.TabType.SHOP:
                            intabKey = KBFUNC.SHOP;
                            break;
                    }

                    // This check keeps a key from being bound for KBFUNC.INVALID. When two tabs
                    // map to the same function, both are bound to the same key.
                    if (intabKey != KBFUNC.INVALID)
                        InputBindingHelper.BindKey(tabBtn, KeyMapHelper.GetKey(intabKey), null);
                }
            }
        }
    }
}
