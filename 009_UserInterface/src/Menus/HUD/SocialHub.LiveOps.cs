/*
 * Drives the SocialHub HUD's reactions to data refreshes and taps. Friends, CRM, inbox and social
 * refresh events update red dots, the shop dot and the news icons. RefreshAchievementDisplay
 * initialises the quest and challenge bridges when needed, then runs RefreshQuestDisplay and
 * RefreshChallengeDisplay. These set up the challenge button, the two guidance tabs, the mission
 * red dot and any pending reward choice popup. The guidance tab list handlers build, fill and
 * select tabs, and they store the chosen index under "UI_GuidanceTabIndex", which the challenge
 * refresh reads back. CRM engagement configs become a popup pushed after a delay, and the touch
 * handlers push other menus after notifying hudComponent.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.Social;
using UserInterface.Components;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Guild;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Social;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD
{
    public partial class SocialHub : MenuBase
    {
        #region LiveOps (CUSTOM)
        /// <summary>
        /// Works only on a successful response, with Root present and this menu on top of the
        /// stack. The tab at data index 2 gets its red dot from a chain of sources. Pending social
        /// requests come first, then clan invitations while the user has no clan, then unclaimed
        /// guild quests. Each later source is checked only while the dot is still off, so any one
        /// of them turns it on.
        /// </summary>
        void OnFriendsRefreshedHandler(UserInterfaceRequestResponse obj)
        {
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Success && Root != null)
            {
                if (Root.MenuStack.Top == this)
                {
                    MainTabButton btn = list_tabs.GetItemByDataIndex(2) as MainTabButton;

                    if (btn != null)
                    {
                        SocialBridge socialBridge = Root.GetBridge<SocialBridge>();
                        // Sets the dot from pending requests alone, which resets any earlier value
                        // before the fallbacks below.
                        btn.ShowRedDot = socialBridge.HasAnyPendingRequest();
                        socialBridge.RefreshPrivateChatAvailableGuildMembers();
                        socialBridge.RefreshPrivateChatAvailableFriends();

                        // Open Private Chat: Get Contacts
                        _chatBridge.contactsLoaded = true;

                        if (btn.ShowRedDot == false)
                        {
                            // The clan component may be missing. The null-conditional reads below
                            // then make both comparisons false, so no dot comes from invitations.
                            GameClanComponent userClanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

                            btn.ShowRedDot = userClanComponent?.HasClan == false && userClanComponent?.GetPendingInvitationCount() > 0;
                        }

                        if (btn?.ShowRedDot == false)
                        {
                            // The IsInit check keeps CheckUnclaimedQuest from running before the
                            // quest bridge has its data.
                            btn.ShowRedDot = _questBridge.IsInit && _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Guild);
                        }
                    }
                }
            }
        }
        #endregion

        #region Achievement Methods (CUSTOM)
        /// <summary>
        /// When a bridge is not yet initialised, its refresh is passed as the callback of
        /// InitRawData instead of running now. Once initialised, the refresh runs at once. The
        /// quest bridge is handled before the challenge bridge.
        /// </summary>
        private void RefreshAchievementDisplay()
        {
            if (_questBridge.IsInit == false)
            {
                _questBridge.InitRawData(RefreshQuestDisplay);
            }
            else
            {
                RefreshQuestDisplay();
            }

            if (_challengeBridge.IsInit == false)
            {
                _challengeBridge.InitRawData(RefreshChallengeDisplay);
            }
            else
            {
                RefreshChallengeDisplay();
            }
        }

        /// <summary>
        /// Removes the pulse first, so each branch below decides afresh whether to show it. Raw
        /// data is parsed before the current and unclaimed challenges are read. The button shows
        /// the unclaimed challenge if there is one, otherwise the current challenge, otherwise the
        /// all-completed text. Pulses only show for early challenges: ChapterId below 3 and Index
        /// below 8. For example, chapter 2 index 7 pulses, but chapter 3 index 0 does not.
        /// </summary>
        void RefreshChallengeDisplay()
        {
            btn_challenge.RemovePulse();
            _challengeBridge.ParseRawData();

            _currentChallengeVO = _challengeBridge.GetCurrentChallenge();
            _unclaimedChallengeVO = _challengeBridge.GetUnclaimedChallenge();
            // Any MOBA state past the count-down (the action phase) counts as a started battle, which turns off pulses and
            // releases claim effects.
            bool battleStarted = Root.GetBridge<Bridges.Multiplayer.MultiplayerBridge>().CurrentMobaState > Bridges.Multiplayer.MobaStates.CountDownEnd;

            // The assignment inside the condition both stores whether an unclaimed challenge
            // exists and picks this branch.
            if (btn_challenge.HasUnclaimedChallange = (_unclaimedChallengeVO != null))
            {
                btn_challenge.ChallengeItemVo = _unclaimedChallengeVO;
                btn_challenge.DescriptionID = _unclaimedChallengeVO.DescriptionStrId;

                //  Release Claim VFX
                if (battleStarted)
                {
                    // Once the battle has started, the claim effect is released instead of kept on
                    // screen.
                    btn_challenge.ClaimButton.ReleaseVFX();
                }

                // Show the pulse eﬀect on the current mission with maximum of Chapter index 2 and Challenge index 7
                if (_unclaimedChallengeVO.ChapterId < 3 && _unclaimedChallengeVO.Index < 8 && !battleStarted &&
                    !TutorialBridgeRef.IsContextualTutorialRunning && Root.GetControl<Managers.TutorialManager>().Visible == false)
                {
                    // Besides the chapter, index and battle checks, the pulse is held back while a
                    // contextual tutorial runs or the tutorial manager is visible.
                    btn_challenge.DisplayPulse();
                }
            }
            else if (_currentChallengeVO != null)
            {
                btn_challenge.DescriptionID = _currentChallengeVO.DescriptionStrId;

                btn_challenge.ChallengeItemVo = _currentChallengeVO;

                //  Show Current Challenge Visual Indicator that can be clicked.
                if (_currentChallengeVO.ChapterId < 3 && _currentChallengeVO.Index < 8 && !battleStarted)
                {
                    btn_challenge.DisplayPulse();
                }
            }
            else
            {
                //  No More Missions
                btn_challenge.DescriptionID = "menu.main_missions_all_missions_completed";
                // With nothing left to show, the challenge red dot is cleared.
                btn_challenge.ShowRedDot = false;
            }

            //  Guidance Tabs
            {
                // Tab 0 is Missions and tab 1 is Roadmap, matching the labels that
                // GuidanceTabsItemDataHandler assigns.
                list_guidanceTabs.ItemCount = 2;

                //  Current is Roadmap, Check if there is any unclaimed Roadmap or current active Roadmap Goal first.
                if (Root.Profile.RoadmapGoalUnlocked && (_questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Roadmap)
                    || _questBridge.HasAnyActiveQuest((int)QuestBridge.QuestType.Roadmap)))
                {
                    // Uses the index cached by GuidanceTabsItemSelectHandler, or 1 (Roadmap) when
                    // nothing is cached. This branch runs only when the roadmap is unlocked and
                    // has an unclaimed or active quest.
                    int selectedRoadmapIndex = 0;
                    //  Get Cached Data, otherwise 1 (Roadmap)
                    selectedRoadmapIndex = Root.GetCachedData<int>("UI_GuidanceTabIndex", 1);

                    //  No Cached Data, this is the First GameState that displays missions. Force Roadmap SelectedIndex.
                    list_guidanceTabs.SelectedIndex = selectedRoadmapIndex;
                }
                else
                {
                    //  Current tab is Mission, Roadmap has no active or unclaimed quests
                    list_guidanceTabs.SelectedIndex = 0;
                }

                //  Show GuidanceTabs Holder
                mc_guidanceHolder.Visible = true;
            }


            //  All Challenges & Roadmaps Quests are completed
            if (_unclaimedChallengeVO == null && _currentChallengeVO == null)
            {
                // RefreshData must run before AllGoalsComplete is read, so the completion state is
                // current.
                btn_roadmap.RefreshData(Root);

                //  Hide Achievement Holder if there are no more remaining active missions or unclaimed roadmaps.
                if (btn_roadmap.AllGoalsComplete)
                {
                    mc_guidanceHolder.Visible = false;
                }
            }
        }

        /// <summary>
        /// CheckRoadmapGoalUnlocked runs first so that RoadmapGoalUnlocked, read below, is up to
        /// date. All other work needs the quest bridge to be initialised. The mission red dot is on
        /// when any daily, weekly or roadmap quest or any challenge is unclaimed.
        /// </summary>
        void RefreshQuestDisplay()
        {
            Root.Profile.CheckRoadmapGoalUnlocked();

            if (_questBridge.IsInit == true)
            {
                _questBridge.ParseRawData();
                btn_mission.ShowRedDot = (_questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Daily)
                || _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Weekly)
                || _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Roadmap)
                || _challengeBridge.CheckUnclaimedChallenge());

                if (MenuStack.Top == this && Root.Profile.RoadmapGoalUnlocked)
                {
                    // The roadmap tutorial condition is raised only while this menu is on top and
                    // the roadmap is unlocked.
                    _tutorialBridge.SetMenuCondition("SHOW_TUTORIAL_ROADMAP", true);
                }

                //  Map Rewards, Show Select Reward
                if (Root.Profile.PendingRewardChoices != null && Root.Profile.PendingRewardChoices.Count > 0)
                {
                    // Get First Item with index 0
                    List<Bridges.PlayerProfile.VO.RewardVO> rewards = new List<Bridges.PlayerProfile.VO.RewardVO>();
                    // Only the first pending choice is shown. Its RewardsToChoose entries are
                    // wrapped as RewardVOs with the inventory bridge. SelectiveRewards is then
                    // pushed with the choice index available for the "moba_progression" category
                    // and the number of rewards the player may pick.
                    Bridges.PlayerProfile.InventoryBridge inventoryBridge = Root.GetBridge<Bridges.PlayerProfile.InventoryBridge>();

                    //  Rewards are either Roadmap or Quests Rewards
                    PendingRewardChoice pendingReward = Root.Profile.PendingRewardChoices.FirstOrDefault();

                    Root.Profile.PendingRewardChoices.FirstOrDefault().RewardsToChoose.ForEach(x => { rewards.Add(new Bridges.PlayerProfile.VO.RewardVO(x, inventoryBridge, false)); });
                    Root.MenuStack.Push(typeof(SelectiveRewards), new SelectiveRewardsParams(Root.Profile.GetPendingRewardChoiceIndexAvailableForCategory("moba_progression"), rewards, false, pendingReward.NumberOfRewardsToChoose));
                }

                //  Guild: Main menu guild red dot when there is chest reward to claim.
                MainTabButton tabBtn = list_tabs.GetItemByDataIndex(2) as MainTabButton;

                // This path can only turn the guild dot on. A dot already set by
                // OnFriendsRefreshedHandler is left as it is.
                if (tabBtn != null && tabBtn.ShowRedDot == false)
                {
                    tabBtn.ShowRedDot = _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Guild);
                }
            }
        }
        #endregion

        #region LIVEOPS : SOCIAL HUB
        /// <summary>
        /// The move button hides during a transition, while ProducerCaptureDisplay is set, or in
        /// NavCursor control mode. With no control mode manager, the comparison is true, so only
        /// the other two conditions apply. The debug text shows only while the HUD interface is
        /// shown and no transition runs.
        /// </summary>
        protected virtual void SetInterfaceVisibility()
        {
            //  Minimized Chat Visibility
            SetMinimizedChatVisibility();

            btn_move.Visible = (!(_isInTransition || RootManager.ProducerCaptureDisplay) && _controlModeManager?.CurrentControlMode != ControlModeManager.ControlMode.NavCursor);

            //  Debug Visibility
            mc_debugTextHolder.Visible = RootManager.ShowHUDInterface && !_isInTransition;
        }

        /// <summary>
        /// Reading the property always gives true. Assigning any value builds the bitmap display
        /// through UpdateBitmapData, and each assignment adds new children.
        /// </summary>
        public bool debugBitmapData
        {
            get { return true; }
            set { UpdateBitmapData(); }
        }

        /// <summary>
        /// Builds a holder sprite with the multiplayer icon and title and captures it into a 400 by
        /// 400 bitmap. It then puts a black rectangle behind the content and captures it again
        /// through the ColorTransform named invert. Both bitmaps are shown as bitmap-filled sprites
        /// at (500, 500) and (1000, 500), and the holder sprite stays added as well.
        /// </summary>
        void UpdateBitmapData()
        {
            Sprite diffuse = new Sprite();
            diffuse.Name = "_holder";
            AddChild(diffuse);

            BitmapBase btnBg = new BitmapBase(menuSocialHub.socialHub_icon_npc_multiplayer);
            btnBg.Center();
            btnBg.Y = 130f;
            btnBg.X = 200f;
            diffuse.AddChild(btnBg);

            TextBase title = new TextBase();
            title.Y = 210f;
            title.Width = 400f;
            title.FontName = "BebasNeue";
            title.FontSize = 50;
            title.TextColor = 0xEAECF6;
            title.Text = "MULTIPLAYER";
            title.Filters = UserInterface.Config.TextColors.LightSkyBlueShadowLarge;
            diffuse.AddChild(title);

            // The third argument is false here, while SocialHUBUIBitmap passes true for its
            // diffuse bitmap.
            BitmapData btmDataDiff = new BitmapData(400, 400, false);
            btmDataDiff.Clear();
            btmDataDiff.Draw(diffuse);

            Sprite alpha = new Sprite();
            alpha.Name = "_blackBack";
            alpha.Graphics.BeginFill(Color32.Black);
            alpha.Graphics.DrawRect(0, 0, 400, 400);
            alpha.Graphics.EndFill();
            // Inserting at index 0 puts the black rectangle behind the icon and title, so the
            // second capture has a black background instead of the first capture's cleared one.
            diffuse.AddChildAt(alpha, 0);

            BitmapData btmDataAlpha = new BitmapData(400, 400, false);
            btmDataAlpha.Clear();
            ColorTransform invert = new ColorTransform(new Vector2(1f, -1f), new Vector2(1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 0f));
            btmDataAlpha.Draw(diffuse, null, invert);

            Sprite diffuseSprite = new Sprite();
            diffuseSprite.Name = "temp Bitmap data";
            diffuseSprite.Graphics.BeginBitmapFill(btmDataDiff, new Matrix(), true);
            diffuseSprite.Graphics.DrawRect(0f, 0f, btmDataDiff.Width, btmDataDiff.Height);
            diffuseSprite.Graphics.EndFill();
            diffuseSprite.X = 500;
            diffuseSprite.Y = 500;
            AddChild(diffuseSprite);

            Sprite alphaSprite = new Sprite();
            alphaSprite.Name = "temp1 Bitmap data";
            alphaSprite.Graphics.BeginBitmapFill(btmDataAlpha, new Matrix(), true);
            alphaSprite.Graphics.DrawRect(0f, 0f, btmDataAlpha.Width, btmDataAlpha.Height);
            alphaSprite.Graphics.EndFill();
            alphaSprite.X = 1000;
            alphaSprite.Y = 500;
            AddChild(alphaSprite);
        }
        #endregion

        #region AssetProvider Listeners

        #region Handlers
        /// <summary>
        /// Only the enabled case acts: the challenge pulse is removed. A false value leaves the
        /// button unchanged.
        /// </summary>
        void WaitingForReadyChanged(bool enabled)
        {
            if (enabled)
            {
                btn_challenge.RemovePulse();
            }
        }

        /// <summary>
        /// Starts from the list's default item and swaps in the mission on and off images. Both
        /// images are forced to offset (0, 0) and the red dot is placed at x 190. RepositionText
        /// runs after the asset changes so the text follows the new layout. For Arabic, the text
        /// field's Y is then set to 15.
        /// </summary>
        DisplayObject GuidanceTabCreateHandler(int itemIndex, object[] args)
        {
            // e: CommonTabButton - Moves a bit lower to make space for multi-lines text (4 English rows).
            var tab = list_guidanceTabs.DefaultCreateItemFunction(itemIndex, args) as UserInterface.Controls.CommonButtons.CommonTabButton;
            tab.AssetBackground.Img = menuSocialHub.socialHub_btn_mission_off;
            tab.AssetSelected.Img = menuSocialHub.socialHub_btn_mission_on;

            // NOTE : Force offset positions of asset.
            tab.AssetBackground.X = 0;
            tab.AssetBackground.Y = 0;
            tab.AssetSelected.X = 0;
            tab.AssetSelected.Y = 0;
            tab.AssetRedDot.X = 190;

            tab.RepositionText();

            if (Managers.LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
            {
                tab.Textfield.Y = 15;
            }

            // e:2: Update Hit Rect, since there are 2 layers hide and show routine, make sure that the button's hit rect is still the same between put/pop.
            tab.HitBounds = new Rectangle(tab.AssetSelected.X, tab.AssetSelected.Y, tab.AssetSelected.Width, tab.AssetSelected.Height);

            return tab;
        }

        /// <summary>
        /// Fills a tab each time the list binds it. A tab is selected when its index equals the
        /// list's SelectedIndex. Index 0 gets the mission label and the unclaimed-challenge dot,
        /// and any other index gets the roadmap label and the unclaimed roadmap quest dot.
        /// </summary>
        void GuidanceTabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            UserInterface.Controls.CommonButtons.CommonTabButton tab = e.DisplayItem as UserInterface.Controls.CommonButtons.CommonTabButton;

            //  The Target index is current ListBase SelectedIndex
            tab.IsSelected = list_guidanceTabs.SelectedIndex == e.ItemIndex;

            tab.LabelID = e.ItemIndex == 0 ? "achievements.tab_mission" : "achievements.tab_roadmap";

            if (e.ItemIndex == 0)
            {
                tab.ShowRedDot = (_challengeBridge.CheckUnclaimedChallenge());
            }
            else
            {
                tab.ShowRedDot = (_questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Roadmap));
            }
        }

        /// <summary>
        /// Tabs without a LabelID have not yet been filled by GuidanceTabsItemDataHandler and are
        /// ignored. Index 0 shows the challenge button, and any other index shows the roadmap
        /// button instead. The chosen index is cached so RefreshChallengeDisplay can restore it.
        /// </summary>
        void GuidanceTabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            UserInterface.Controls.CommonButtons.CommonTabButton tab = e.DisplayItem as UserInterface.Controls.CommonButtons.CommonTabButton;

            if (tab == null || tab.LabelID == null)
            {
                return;
            }

            tab.IsSelected = true;

            btn_challenge.Visible = e.ItemIndex == 0;
            btn_roadmap.Visible = !btn_challenge.Visible;

            if (btn_roadmap.Visible)
            {
                btn_roadmap.RefreshData(Root);
            }

            //  Set Now
            if (btn_challenge.Visible)
            {
                // Assigns the property its own value so its setter runs again now that the button
                // is visible.
                btn_challenge.HasUnclaimedChallange = btn_challenge.HasUnclaimedChallange;
            }
            else
            {
                // The roadmap tab hides the challenge button, so its claim effect is released.
                btn_challenge.ClaimButton.ReleaseVFX();
            }

            Root.SetCachedData<int>("UI_GuidanceTabIndex", e.ItemIndex);
        }

        /// <summary>
        /// Skips tabs that have not been filled, just as the select handler does, and clears only
        /// the selected state.
        /// </summary>
        void GuidanceTabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            UserInterface.Controls.CommonButtons.CommonTabButton tab = e.DisplayItem as UserInterface.Controls.CommonButtons.CommonTabButton;

            if (tab == null || tab.LabelID == null)
            {
                return;
            }

            tab.IsSelected = false;
        }
        #endregion
        #endregion

        #region CRM Listeners
        /// <summary>
        /// Calls the base handler first. News icons are refreshed only when IsDataUpToDate.
        /// </summary>
        public override void OnFocusRegained()
        {
            base.OnFocusRegained();
            if (IsDataUpToDate)
            {
                RefreshNewsIcons(null);
            }
        }

        /// <summary>
        /// Every config key is optional, and a missing key leaves that field at its default.
        /// Backslashes in the image path become forward slashes, so "a\b.png" becomes "a/b.png".
        /// Width and height go through Convert.ToInt16, which throws on non-numeric text or values
        /// outside the short range. The popup is not pushed here; EngagementDelayedCall is
        /// scheduled after a delay of 50 with the parsed data.
        /// </summary>
        void EngagementReceivedHandler(Dictionary<string, object> config)
        {
            EngagementImageData data = new EngagementImageData();

            object configValue;
            if (config.TryGetValue("imagePath", out configValue))
            {
                data.ImageAdd = configValue.ToString().Replace("\\", "/");
            }

            if (config.TryGetValue("width", out configValue))
            {
                data.Width = Convert.ToInt16(configValue);
            }

            if (config.TryGetValue("height", out configValue))
            {
                data.Height = Convert.ToInt16(configValue);
            }

            if (config.TryGetValue("redirection", out configValue))
            {
                data.Redirection = configValue.ToString();
            }

            //  Immediately Opening this screen seems odd, so open it after putting this menu on back of the Stack.
            Tween.DelayedCall(50f, EngagementDelayedCall, data, null);
        }

        /// <summary>
        /// Runs after the delay, when the menu may already be gone, so a null Root stops
        /// everything. For an "iap" redirection, the item id is the text after the last ':' without
        /// its last '_' segment. For example, "shop:iap_gem_pack_usd" gives "iap_gem_pack". The
        /// popup is skipped when no item has that id, or when the item has no display price and the
        /// shop has none either. Otherwise it is pushed only if this menu is still on top.
        /// </summary>
        void EngagementDelayedCall(System.Object param)
        {
            //  Since, SocialHub is inactive when playing GameState (Battle or Cutscene, the game will crash) aslong as whole HUD is not enabled.
            //--------------> ENGAGEMENT ISSUE SECTION : WORK AROUND FIX
            //  Note: Additional Issue, it seems that sometimes the index of online IAPS can be null.
            if (Root == null)
            {
                return;
            }

            string redirection = (param as EngagementImageData)?.Redirection;
            if (redirection != null && redirection.Contains("iap"))
            {
                List<string> layers = redirection.Split(new char[] { ':' }).Last().Split(new char[] { '_' }).ToList();
                //  Remove Config Data Currency, only get product layer id.
                layers.RemoveAt(layers.Count - 1);

                string targetItemID = string.Join("_", layers.ToArray());
                ShopItemVO shopItemVo = Root.GetBridge<ShopBridge>().GetEngagementItemById(targetItemID);
                if (shopItemVo == null || shopItemVo.DisplayPrice == null && Root?.GetBridge<ShopBridge>().GetDisplayPrice(shopItemVo.ID) == null)
                {
                    return;
                }
            }

            //  Since DelayedCall Is asynchronize, check again if the menustack is available
            if (MenuStack != null && MenuStack.Top == this)
            {
                MenuStack.Push(typeof(EngagementPopup), param as EngagementImageData);
            }
            //<-------------- END ENGAGEMENT ISSUE SECTION
        }
        #endregion

        #region GameNotification Listeners
        /// <summary>
        /// Refreshes the achievement display only when the notification queue holds a ChallengeDone
        /// entry. Other notifications are ignored.
        /// </summary>
        void NotificationReceivedHandler()
        {
            GameNotificationComponent.Notification notification = notificationComponent.NotificationQueue.Where(x => x.NotifName == GameNotificationComponent.Notification.NotificationName.ChallengeDone).FirstOrDefault();
            //  Notification is not immediately added to the Queue when QuestFinish event is called.
            //  Wait for Queue to be filled and find the data.
            if (notification != null)
            {
                RefreshAchievementDisplay();
            }
        }
        #endregion

        #region Leaderboard Listeners
        /// <summary>
        /// Fades the title holder to alpha 0 over 300 and hides it only when the tween completes,
        /// so it stays visible while fading.
        /// </summary>
        void ExitedLeaderboardSectionHandler(object sender, EventArgs e)
        {
            TweenMax.To(mc_leaderBoardTitleHolder, 300, new
            {
                alpha = 0,
                onComplete = new TweenDelegate(delegate (ITween t, System.Object param)
                {
                    mc_leaderBoardTitleHolder.Visible = false;
                }),
                onCompleteParams = this
            });
        }
        /// <summary>
        /// Visibility is set before the fade starts, so the alpha tween to 1 can be seen.
        /// </summary>
        void EnteredLeaderboardSectionHandler(object sender, String e)
        {
            mc_leaderBoardTitleHolder.Visible = true;

            TweenMax.To(mc_leaderBoardTitleHolder, 300, new { alpha = 1, onCompleteParams = this });
        }
        #endregion

        #region SelectiveReward
        /// <summary>
        /// Builds the same icon-and-title layout as UpdateBitmapData, but takes the icon path as a
        /// parameter and localises the title from a string id. It returns two 400 by 400 captures
        /// through out parameters. The first is captured before the black backdrop is added, into a
        /// bitmap created with true. The second is captured with the backdrop and without a color
        /// transform. Neither sprite is added to the display list.
        /// </summary>
        void SocialHUBUIBitmap(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha)
        {
            Sprite holder = new Sprite();
            holder.Name = "_holder";

            BitmapBase btnBg = new BitmapBase(iconPath);
            btnBg.Center();
            btnBg.Y = 130f;
            btnBg.X = 200f;
            holder.AddChild(btnBg);

            TextBase title = new TextBase();
            title.Y = 210f;
            title.Width = 400f;
            title.FontName = "BebasNeue";
            title.FontSize = 50;
            title.TextColor = 0xEAECF6;
            title.Text = Managers.LocalizationManager.FromStringID(text);
            title.Filters = UserInterface.Config.TextColors.LightSkyBlueShadowLarge;
            holder.AddChild(title);

            BitmapData btmDataDiff = new BitmapData(400, 400, true);
            btmDataDiff.Clear();
            btmDataDiff.Draw(holder);

            Sprite blackBack = new Sprite();
            blackBack.Name = "_blackBack";
            blackBack.Graphics.BeginFill(Color32.Black);
            blackBack.Graphics.DrawRect(0, 0, 400, 400);
            blackBack.Graphics.EndFill();
            holder.AddChildAt(blackBack, 0);

            BitmapData btmDataAlpha = new BitmapData(400, 400, false);
            btmDataAlpha.Clear();
            btmDataAlpha.Draw(holder);

            diffuse = btmDataDiff;
            alpha = btmDataAlpha;
        }
        #endregion

        #region CRM and Feedback ad Replace

        /// <summary>
        /// The shop is refreshed, then the promotion. RefreshPromotion resets the promo button each
        /// time, so it runs on every CRM refresh, followed by the ads replacement status. When the
        /// data is up to date, news icons are refreshed. Otherwise only the shop dot is set: on for
        /// an expired black market at player level 8 or higher, or for any promo product. For
        /// example, at level 7 an expired market alone gives no dot.
        /// </summary>
        void OnCrmRefreshedHandler(EventDispatcher sender, Event e)
        {
            _shopBridge.Refresh();
            //NOTE : Refresh Promotion Each time CRM is ready.
            //Each Time promotion is refreshed, button is reset. Call RefreshAsset()
            RefreshPromotion();

            //MobaArmory.Replacement: CRM Refresh
            UpdateAdsReplacementStatus();

            if (IsDataUpToDate)
            {
                RefreshNewsIcons(null);
            }
            else
            {
                if (_shopBridge != null)
                {
                    btn_shop.ShowRedDot = (_shopBridge.IsBlackMarketExpired() && Root.GetBridge<Bridges.PlayerProfile.PlayerProfileBridge>().GetPlayerLevel() >= 8) || _shopBridge.HasAnyPromoProduct;
                }
            }
        }

        /// <summary>
        /// News icons are refreshed only when IsDataUpToDate; otherwise the event is ignored.
        /// </summary>
        void OnInboxRefreshedHandler(EventDispatcher sender, Event e)
        {
            if (IsDataUpToDate)
            {
                RefreshNewsIcons(null);
            }
        }

        /// <summary>
        /// Follows the same rule as the inbox handler: it acts only when IsDataUpToDate.
        /// </summary>
        void OnSocialRefreshedHandler(EventDispatcher sender, Event e)
        {
            if (IsDataUpToDate)
            {
                RefreshNewsIcons(null);
            }
        }
        #endregion

        #region Buttons Listeners
        /// <summary>
        /// Like the other button handlers, notifies hudComponent, if there is one, before pushing
        /// the target menu.
        /// </summary>
        void MainTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            hudComponent?.DispatchSocialHubPushMenu();
            MenuStack.Push(typeof(Main.Main), null);
        }

        void ChampionsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Selected indexes in the inventory bridge are cleared before the champion inventory
            // opens.
            Root.GetBridge<Bridges.PlayerProfile.InventoryBridge>().ClearSelectedIndexes();
            hudComponent?.DispatchSocialHubPushMenu();
            MenuStack.Push(typeof(ChampionInventory), null);
        }

        void SummonsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            hudComponent?.DispatchSocialHubPushMenu();
            // The touch id is recorded before the push, so it is already set when the Gacha menu
            // is pushed.
            TrackingBridgeRef.LastTouchId = "socialhub_btn_invocation";
            MenuStack.Push(typeof(UserInterface.Menus.Gacha.Gacha), null);
        }

        void SoloBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            hudComponent?.DispatchSocialHubPushMenu();
            TrackingBridgeRef.LastTouchId = "socialhub_btn_adventure";
            MenuStack.Push(typeof(SOLO.SoloModes), null);
        }

        void GearBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opens the same inventory menu as the champions button, but on the Gear tab, and
            // without clearing selected indexes.
            ChampionInventoryParams inventoryParams = new ChampionInventoryParams();
            inventoryParams.Tab = InventoryTab.Gear;

            hudComponent?.DispatchSocialHubPushMenu();
            Root.MenuStack.Push(typeof(ChampionInventory), inventoryParams);
        }

        void MobaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            hudComponent?.DispatchSocialHubPushMenu();
            TrackingBridgeRef.LastTouchId = "socialhub_btn_moba";
            MenuStack.Push(typeof(MOBA.MobaModeSelection), null);
        }


        /// <summary>
        /// Maps TabIndex to menus: 0 journal, 1 inbox, 2 social, 3 leaderboards, 4 guild, 5 daily
        /// quests. Any other value does nothing.
        /// </summary>
        void TabBtnTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            var btn = e.DisplayItem as MainTabButton;

            switch (btn.TabIndex)
            {
                case 0:
                {
                    hudComponent?.DispatchSocialHubPushMenu();
                    MenuStack.Push(typeof(JournalToday), null);
                    break;
                }
                case 1:
                {
                    hudComponent?.DispatchSocialHubPushMenu();
                    MenuStack.Push(typeof(Inbox.Inbox), null);
                    break;
                }
                case 5:
                {
                    hudComponent?.DispatchSocialHubPushMenu();
                    MenuStack.Push(typeof(DailyQuests), null);
                    break;
                }
                case 3:
                {
                    hudComponent?.DispatchSocialHubPushMenu();
                    TrackingBridgeRef.LastTouchId = "socialhub_btn_leaderboard";
                    MenuStack.Push(typeof(Leaderboards.Leaderboards), null);
                    break;
                }
                case 2:
                {
                    hudComponent?.DispatchSocialHubPushMenu();
                    TrackingBridgeRef.LastTouchId = "socialhub_btn_friend";
                    MenuStack.Push(typeof(Social.Social), null);
                    break;
                }
                case 4:
                {
                    //  If User has Joined Clan
                    if (Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId)?.HasClan == true)
                    {
                        MenuStack.Push(typeof(GuildInfo), null);
                    }
                    else
                    {
                        MenuStack.Push(typeof(Guild.Guild), null);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// An empty redirection opens JournalToday. An http or https link goes through the LiveOps
        /// "menu_news" redirect. If JournalToday is then on the stack, its first tab is selected
        /// and the news item matching the promo's id is opened, with 0 used when the CRM component
        /// is missing. Any other redirection goes to RedirectionManager.
        /// </summary>
        void PromoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            //  No Promotions, Open Journal Today
            if (String.IsNullOrEmpty(btn_promo.CurrentRedirection))
            {
                MenuStack.Push(typeof(JournalToday), null);

                return;
            }

            //  Website handling: when pressing on website banner added links from the LiveOps UI, the same pattern of pressing external links should be used.
            if (btn_promo.CurrentRedirection.Contains("https:") || btn_promo.CurrentRedirection.Contains("http:"))
            {
                Root.GetBridge<Bridges.LiveOps.LiveOpsBridge>().Redirect("menu_news");

                JournalToday todayScreen = Root.MenuStack.GetMenuByType<JournalToday>();

                if (todayScreen != null)
                {
                    todayScreen.ListTabs.SelectedIndex = 0;
                    todayScreen.OpenEventIndex(Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()?.GetNewsFeedItemIndexById(btn_promo.CurrentID) ?? 0);
                }
            }
            else
            {
                Managers.RedirectionManager.Redirect(Root, btn_promo.CurrentRedirection);
            }
        }
        #endregion
    }
}
