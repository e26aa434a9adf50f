/*
 * Runs the team selection menu through its lifecycle: it tears down on Destroy, plays a timed
 * entrance sequence, attaches and detaches input handlers as focus changes, and handles sound and
 * cached data on push and pop. OnFocusIn does the heavy work, refreshing data and starting the
 * intro, only while IsDataUpToDate is false, and sets that flag before doing so. Every intro tween
 * carries the tag int.MinValue, which is how Destroy stops them together. RegisterFocusedListeners
 * and UnregisterFocusedListeners must stay exact mirrors, or handlers pile up across focus cycles.
 * FriendRefresh keeps re-arming mc_friendRefreshTimer so it fires just after each server midnight.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.Math;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.Inventory;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Utils;
using System.Linq;
using UserInterface.Managers;
using UserInterface.Menus.Arena;
using UserInterface.Menus.MOBA;
using static UserInterface.Config.Global;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Bridges.Gameplay;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.TeamSelection
{
    public partial class TeamSelection : MenuBase, IFastAccess
    {
        /// <summary>
        /// Drops the bridge references, returns the burning effect to its pool and stops all tweens
        /// and pending work tied to this menu.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
            _missionBridge = null;
            _inventoryBridge = null;
            _playerProfileBridge = null;
            _gameplayBridge = null;
            _pvpBridge = null;
            // The instance goes back to the pool before the pool reference is cleared; swapping
            // these two lines would call ReleaseInstance on null.
            cmp_vfxPool.ReleaseInstance(vfx_burning);
            cmp_vfxPool = null;
            vfx_burning = null;
            if (tween_vs != null)
            {
                tween_vs.Kill();
            }
            tween_vs = null;
            // Stops any intro tween still pending, including delayed ones such as the element
            // wheel fade at delay 1600, since StartIntroAnimation tags them all int.MinValue.
            TweenMax.KillAllByTag(int.MinValue);
            _championList.Clear();
            _championList = null;
            // The HasBeenInvoked guard makes the token fire at most once, and tweens bound to it
            // are killed before it is invoked.
            if (!_cancellationToken.HasBeenInvoked)
            {
                TweenMax.KillAllByCancelationToken(_cancellationToken);
                _cancellationToken.Invoke();
            }
        }

        /// <summary>
        /// Puts each element in its start state, then schedules tweens by delay: side lists and
        /// ratings at once, the VS badge at 250, the effect and intro-complete callback at 650, the
        /// champion and tab holders at 1000, the wheel and element rows from 1600.
        /// </summary>
        private void StartIntroAnimation()
        {
            // Element holders and labels start hidden at Y 730 and later rise to y 802 while
            // fading in, so they slide up 72 units.
            mc_elementWheel.Alpha = 0f;
            mc_teamElementHolder.Y = 730f;
            mc_teamElementHolder.Alpha = 0f;
            mc_opponentElementHolder.Y = 730f;
            mc_opponentElementHolder.Alpha = 0f;
            tf_teamElementLabel.Y = 730f;
            tf_teamElementLabel.Alpha = 0f;
            tf_opponentElementLabel.Y = 730f;
            tf_opponentElementLabel.Alpha = 0f;
            mc_contentHolder.X = Master.Center.X - mc_contentHolder.Width * 0.5f;
            mc_contentHolder.Visible = true;

            // From tweens begin at the given values and end at the current layout, so the team
            // list starts fully past the left edge (Left minus its width) and slides into place.
            TweenMax.From(list_team, 300, new { x = Master.Left - list_team.Width, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
            TweenMax.From(list_opponents, 300, new { x = Master.Right + list_opponents.Width, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
            TweenMax.From(teamBattleRating, 300, new { x = Master.Left - list_team.Width, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
            TweenMax.From(opponentBattleRating, 300, new { x = Master.Right + list_opponents.Width, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
            // The boss decoration and strategy button only slide in from the right on boss stages.
            if (isBossStage)
            {
                TweenMax.From(mc_bossDeco, 300, new { x = Master.Right + mc_bossDeco.Width, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
                TweenMax.From(btn_bossStrategy, 300, new { x = Master.Right + btn_bossStrategy.Width, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
            }

            // The VS badge starts at scale 8 and alpha 0 and zooms down to its layout size between
            // 250 and 600.
            TweenMax.From(mc_vs, 350, new { alpha = 0, delay = 250, scaleX = 8f, scaleY = 8f, ease = new EaseDelegate(Exponential.EaseIn) }, int.MinValue, null);
            // A tween with no properties works only as a timer, so OnStartAniVSHandler runs at
            // 250, just as the zoom starts.
            TweenMax.To(mc_vs, 250, new { onComplete = new TweenDelegate(OnStartAniVSHandler) }, int.MinValue, null);
            TweenMax.To(mc_elementWheel, 800, new { delay = 1600, alpha = 1 }, int.MinValue, null);
            // The season effects button and season timer fade in only in Arena levels.
            if (GameplayBridge.LevelType == Game.LevelType.Arena)
            {
                TweenMax.To(btn_arenaSeasonEffects, 800, new { delay = 1400, alpha = 1 }, int.MinValue, null);
                TweenMax.To(mc_seasonEndTimer, 800, new { delay = 1400, alpha = 1 }, int.MinValue, null);
            }
            TweenMax.To(mc_teamElementHolder, 400, new { delay = 1650, alpha = 1, y = 802 }, int.MinValue, null);
            TweenMax.To(mc_opponentElementHolder, 400, new { delay = 1650, alpha = 1, y = 802 }, int.MinValue, null);
            TweenMax.To(tf_teamElementLabel, 400, new { delay = 1650, alpha = 1, y = 802 }, int.MinValue, null);
            TweenMax.To(tf_opponentElementLabel, 400, new { delay = 1650, alpha = 1, y = 802 }, int.MinValue, null);
            // Zero duration with delay 650 makes this an instant switch of the pool's alpha to 1
            // at that moment.
            TweenMax.To(cmp_vfxPool, 0, new { delay = 650, alpha = 1 }, int.MinValue, null);
            TweenMax.To(vfx_burning, 300, new { delay = 650, y = 180, ease = new EaseDelegate(Back.EaseOut) }, int.MinValue, null);
            // This tween sets no properties, so it acts as a timer that calls
            // OnIntroCompleteHandler at about 750.
            TweenMax.From(this, 100, new { delay = 650, ease = new EaseDelegate(Exponential.EaseIn), onComplete = new TweenDelegate(OnIntroCompleteHandler) }, int.MinValue, null);

            // The chained assignment puts both holders at minus the champions holder's width,
            // fully off the left edge, before they slide to 0 at delay 1000.
            mc_championsHolder.X = mc_tabHolder.X = -mc_championsHolder.Width;
            TweenMax.To(mc_championsHolder, 260, new { delay = 1000, x = 0 }, int.MinValue, null);
            TweenMax.To(mc_tabHolder, 260, new { delay = 1000, x = 0 }, int.MinValue, null);
            TweenMax.To(mc_contentHolder, 300, new { delay = 1000, x = 537 }, int.MinValue, null);
        }

        /// <summary>
        /// The auto battle button shares BattleTouchEndHandler with the battle button. Any handler
        /// added here needs a matching removal in UnregisterFocusedListeners.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_battle.TouchEnd += BattleTouchEndHandler;
            btn_autoBattle.TouchEnd += BattleTouchEndHandler;
            btn_help.TouchEnd += HelpTouchEndHandler;
            btn_fakeBattle.TouchEnd += FakeBattleTouchEndHandler;
            btn_leader.TouchEnd += LeaderTouchEndHandler;
            mc_autoReplayCheckBox.TouchEnd += AutoReplayCheckBoxTouchEndHandler;
            mc_afterLossCheckBox.TouchEnd += AfterLossCheckBoxTouchEndHandler;
            list_locked.ItemData += LockedItemDataHandler;
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;
            list_champions.ItemDragBegin += ChampionsItemDragBeginHandler;
            list_champions.ItemDragMove += ChampionsItemDragMoveHandler;
            list_champions.ItemDragEnd += ChampionsItemDragEndHandler;
            list_champions.ItemHold += ChampionsItemHoldHandler;
            list_friendsRep.ItemData += FriendRepItemDataHandler;
            list_friendsRep.ItemSelect += FriendRepItemSelectHandler;
            list_friendsRep.ItemTap += FriendRepItemTapHandler;
            list_friendsRep.ItemDeselect += FriendRepItemDeselectHandler;
            list_friendsRep.ItemDragBegin += FriendRepItemDragBeginHandler;
            list_friendsRep.ItemDragMove += FriendRepItemDragMoveHandler;
            list_friendsRep.ItemDragEnd += FriendRepItemDragEndHandler;
            list_friendsRep.ItemHold += FriendRepItemHoldHandler;
            list_team.ItemTouchEnd += TeamItemTouchEndHandler;
            list_team.ItemHold += TeamItemHoldHandler;
            list_team.ItemDragBegin += TeamItemDragBeginHandler;
            list_team.ItemDragMove += TeamItemDragMoveHandler;
            list_team.ItemDragEnd += TeamItemDragEndHandler;
            list_team.EmptyItemTap += TeamEmptyItemTapHandler;
            btn_bossStrategy.TouchEnd += BossStrategyTouchEndHandler;
            btn_tabChampions.TouchEnd += TabChampionsTouchEndHandler;
            btn_tabFriends.TouchEnd += TabFriendsTouchEndHandler;
            btn_arenaSeasonEffects.TouchEnd += ArenaSeasonEffectsTouchEndHandler;
            // FriendRefresh has a (sender, param) signature with defaults, so it can serve as this
            // timer's handler and also be called directly.
            mc_friendRefreshTimer.TimerComplete += FriendRefresh;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_battle.TouchEnd -= BattleTouchEndHandler;
            btn_autoBattle.TouchEnd -= BattleTouchEndHandler;
            btn_help.TouchEnd -= HelpTouchEndHandler;
            btn_fakeBattle.TouchEnd -= FakeBattleTouchEndHandler;
            btn_leader.TouchEnd -= LeaderTouchEndHandler;
            mc_autoReplayCheckBox.TouchEnd -= AutoReplayCheckBoxTouchEndHandler;
            mc_afterLossCheckBox.TouchEnd -= AfterLossCheckBoxTouchEndHandler;
            list_locked.ItemData -= LockedItemDataHandler;
            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
            list_champions.ItemDragBegin -= ChampionsItemDragBeginHandler;
            list_champions.ItemDragMove -= ChampionsItemDragMoveHandler;
            list_champions.ItemDragEnd -= ChampionsItemDragEndHandler;
            list_champions.ItemHold -= ChampionsItemHoldHandler;
            list_friendsRep.ItemData -= FriendRepItemDataHandler;
            list_friendsRep.ItemSelect -= FriendRepItemSelectHandler;
            list_friendsRep.ItemTap -= FriendRepItemTapHandler;
            list_friendsRep.ItemDeselect -= FriendRepItemDeselectHandler;
            list_friendsRep.ItemDragBegin -= FriendRepItemDragBeginHandler;
            list_friendsRep.ItemDragMove -= FriendRepItemDragMoveHandler;
            list_friendsRep.ItemDragEnd -= FriendRepItemDragEndHandler;
            list_friendsRep.ItemHold -= FriendRepItemHoldHandler;
            list_team.ItemTouchEnd -= TeamItemTouchEndHandler;
            list_team.ItemHold -= TeamItemHoldHandler;
            list_team.ItemDragBegin -= TeamItemDragBeginHandler;
            list_team.ItemDragMove -= TeamItemDragMoveHandler;
            list_team.ItemDragEnd -= TeamItemDragEndHandler;
            list_team.EmptyItemTap -= TeamEmptyItemTapHandler;
            btn_bossStrategy.TouchEnd -= BossStrategyTouchEndHandler;
            btn_tabChampions.TouchEnd -= TabChampionsTouchEndHandler;
            btn_tabFriends.TouchEnd -= TabFriendsTouchEndHandler;
            btn_arenaSeasonEffects.TouchEnd -= ArenaSeasonEffectsTouchEndHandler;
            mc_friendRefreshTimer.TimerComplete -= FriendRefresh;
        }

        /// <summary>
        /// The throbber's flush callback is set to the no-op onFlushThrobber while focused, and
        /// OnFocusOut clears it.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            Root.GetControl<Throbber>().FlushThrobber = onFlushThrobber;
            if (!IsDataUpToDate)
            {
                // The flag is set before the refresh, so returning to this menu skips the refresh
                // and intro until something resets it to false.
                IsDataUpToDate = true;
                // A new sort list replaces any earlier one on each refresh: star, level, element,
                // family name, awakening, then battle rating.
                combatChampionFilter.SortConditions = new List<ChampionFilterSortType>
                {
                    ChampionFilterSortType.StarDesc,
                    ChampionFilterSortType.LevelDesc,
                    ChampionFilterSortType.Element,
                    ChampionFilterSortType.FamilyAlphabet,
                    ChampionFilterSortType.AwakenDesc,
                    ChampionFilterSortType.BattleRatingDesc
                };
                // The new slot check runs only in Scenario mode.
                if (Root.ActiveGameMode == RootManager.MenuGameMode.Scenario)
                {
                    CheckHasNewSlot();
                }
                continuosPlayUnlockBoard = Root.Profile.AutoReplayUnlockBoard;
                RefreshData();
                RefreshTabs();
                StartIntroAnimation();
                SetRecommendedChampion();
                // A named unlock board whose Normal mission is not cleared turns the locked panel
                // into one formatted message with a resized background. Otherwise the panel shows
                // the hint list.
                if (!string.IsNullOrEmpty(continuosPlayUnlockBoard) && !_gameplayBridge.IsScenarioCleared(Game.LevelType.Mission, continuosPlayUnlockBoard, Game.Difficulty.Normal))
                {
                    tf_lockedTitle.Text = LocalizationManager.ParseStringID("help.auto_replay_locked_board", new object[] { continuosPlayUnlockBoard });
                    tf_lockedTitle.X = 10f;
                    tf_lockedTitle.Y = 30f;
                    tf_lockedTitle.Width = 500f;
                    list_locked.Visible = false;
                    mc_locked.X = -100f;
                    mc_locked.Y = -120f;
                    DisplayObject background = mc_locked.GetChildByName("mc_background") as NineSliceBase;
                    background.Width = 500f;
                    background.Height = 120f;
                }
                else
                {
                    // list_locked gets one item per hint description ID. A null hint list leaves
                    // the title and item count unchanged.
                    ListStrings = LocalizationManager.GetHintStringIdsList("auto_replay_locked");
                    if (ListStrings != null)
                    {
                        tf_lockedTitle.StringID = ListStrings.TitleID;
                        list_locked.ItemCount = ListStrings.DescID.Count;
                    }
                }
            }
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();
                if (freemiumBar != null)
                {
                    freemiumBar.OnBackPressed = OnBackPressed;
                    freemiumBar.OnHomePressed = OnHomePressed;
                }
            }
            // A null profile counts as false, so the cheat button stays hidden. During video
            // capture its alpha is 0 even when Visible is true.
            btn_fakeBattle.Visible = Root.Profile?.ShowCheatMenus ?? false;
            btn_fakeBattle.Alpha = RootManager.VideoCaptureDisplay ? 0f : 1f;
            PlayVo = true;
        }

        /// <summary>
        /// Ends any drag in progress: the floating drag copy is detached if still attached and the
        /// reference cleared, so it cannot carry over to the next focus.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            Root.GetControl<Throbber>().FlushThrobber = null;
            Root.GetBridge<SoundBridge>().StopVOSFX();
            if (mc_draggingItem != null)
            {
                if (mc_draggingItem.Parent != null)
                {
                    RemoveChild(mc_draggingItem);
                }
                mc_draggingItem = null;
            }
            // Clears the pending touch interactions of both lists, so no select, drag or hold
            // state survives losing focus.
            list_friendsRep.ClearInteractions();
            list_champions.ClearInteractions();
            // These callbacks are cleared with the same checks OnFocusIn uses when setting them.
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();
                if (freemiumBar != null)
                {
                    freemiumBar.OnBackPressed = null;
                    freemiumBar.OnHomePressed = null;
                }
            }
        }

        /// <summary>
        /// Stops the stinger that OnPush started, frees the "AutoReplay" and "GoOnAfterLoss" cached
        /// data and kills the VS tween.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            Root.GetBridge<SoundBridge>().StopMusic("m_ui_vs_singleplayer_stinger", true);
            Root.ReleaseCachedData("AutoReplay");
            Root.ReleaseCachedData("GoOnAfterLoss");
            if (tween_vs != null)
            {
                tween_vs.Kill();
            }
            tween_vs = null;
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                // In the metagame, popping this menu sets the mission redirection target to the
                // main menu.
                TrackingBridge.StartMissionRedirection = Game.MissionRedirection.MainMenu;
            }
        }

        /// <summary>
        /// Pushes the "REWARDS" sound snapshot and starts the battle start effect and the stinger
        /// music, which OnPop stops.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle_start");
            Root.GetBridge<SoundBridge>().PlayMusic("m_ui_vs_singleplayer_stinger");
        }

        /// <summary>
        /// Serves as the throbber's flush callback while this menu has focus, and does nothing.
        /// </summary>
        private void onFlushThrobber()
        {
        }

        /// <summary>
        /// Unsubscribes itself first so it runs once, then pops every menu above MobaModeSelection.
        /// </summary>
        private void OnArenaSeasonEnd(object sender, object param)
        {
            mc_seasonEndTimer.TimerComplete -= OnArenaSeasonEnd;
            MenuStack.PopAllAbove(typeof(MobaModeSelection));
        }

        private void FriendRefresh(object sender = null, object param = null)
        {
            // Trace: server time 14:30:00 on day D gives D 00:00:02, then D+1 00:00:02, so the
            // timer is set to 34202 seconds (9 h 30 min 2 s).
            DateTime serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
            DateTime nextRefresh = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day).AddSeconds(2d);
            nextRefresh = nextRefresh.AddDays(1d);
            mc_friendRefreshTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)(nextRefresh - serverTime).TotalSeconds);
            // Inventory data is refreshed on every call, both when the timer completes and on
            // direct calls.
            RefreshInventoryData();
        }

        private void TeamEmptyItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // In Scenario mode on a boss stage with exactly one champion in the team, tapping an
            // empty slot shows no tooltip.
            if (Root.ActiveGameMode == RootManager.MenuGameMode.Scenario && isBossStage && list_team.Champions.Count == 1)
            {
                return;
            }
            var bounds = e.DisplayItem.GetBounds(this);
            // The tooltip is created once, added as a child and reused on later taps.
            if (mc_tooltip == null)
            {
                mc_tooltip = new SimpleTooltip(800f, 550f, 95f, true, true);
                mc_tooltip.Name = "mc_tooltip";
                mc_tooltip.AutoSize = true;
                AddChild(mc_tooltip);
            }
            // The tooltip is placed 15 units inside the slot's right edge and raised by 40% of its
            // height above the slot's center.
            mc_tooltip.X = bounds.Right - 15f;
            mc_tooltip.Y = bounds.Center.Y - mc_tooltip.Height * 0.4f;
            mc_tooltip.TitleAsset.StringID = "help.tooltip_title_slot_limit";
            // The body text ID takes the slot index as a suffix, so index 3 gives
            // "help.tooltip_body_slot_limit_3".
            mc_tooltip.BodyTextAsset.StringID = "help.tooltip_body_slot_limit_" + e.ItemIndex;
            mc_tooltip.Show();
        }

        private void BossStrategyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The preview menu type comes from the first opponent's portrait item, and the first
            // opponent champion is passed as its parameter.
            Type previewType = ((ChampionPortraitItem)list_opponents.GetItemByDataIndex(0)).ChampionPreviewType;
            MenuStack.Push(previewType, new ChampionPreviewParams(list_opponents.Champions.ElementAtOrDefault(0), false));
        }

        private void TabChampionsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each tab handler sets IsFriendReps, then RefreshTabs redraws the tabs for that mode.
            IsFriendReps = false;
            RefreshTabs();
        }

        private void TabFriendsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            IsFriendReps = true;
            RefreshTabs();
        }

        private void ArenaSeasonEffectsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Push(typeof(ArenaSeasonEffectsPopUp), null);
        }

        /// <summary>
        /// Assigned to the freemium bar's home button in OnFocusIn, and loads the hub through the
        /// gameplay bridge.
        /// </summary>
        private void OnHomePressed()
        {
            _gameplayBridge.LoadHUB();
        }
    }
}
