/*
 * Shows the end-of-mission reward popup: a chest that opens, a title, a row of reward portraits,
 * optional stat boosters, and OK and sell buttons. OnPush stores the RewardsParams and keeps the
 * menu transparent. The first OnFocusIn fills the lists through RefreshData and fades the menu in.
 * PlayAnimation then starts one waiting tween per animation step, all measured from the same
 * moment, and any touch can cut the waits short. The close button walks a fixed sequence: a single
 * gear reward is replaced by the full list and the timeline replays, then with speed stones an
 * incentive menu offering an ad multiplier is pushed once, and otherwise the menu pops. OnFocusIn
 * uses flags set by those steps to handle focus coming back from that menu or from a reward
 * details popup, and a repeating tick tween drives an auto-replay countdown that pops the menu
 * when it runs out.
 */
using Game;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.ClientLogic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Incentivized;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Controls.Rewards
{
    /// <summary>
    /// Portrait creation and binding, taps, close, RefreshData and PlayRays are protected virtual,
    /// so a derived menu can replace them.
    /// </summary>
    public class Rewards : MenuBase
    {
        public int DELAY_FOR_LINE_PULSE { get; set; } = 200;
        /// <summary>
        /// Each DELAY_FOR_* value used by PlayAnimation is the duration of an empty tween, and all
        /// of these tweens start at the same moment. Each value is therefore an offset from the
        /// start of the timeline, not a gap after the previous step. With these defaults both
        /// flashes fire at 900, the chest opens and the title arrives at 1000, rays start at 1200,
        /// the title flash at 1300, and buttons and gear info come together at 2100.
        /// </summary>
        public int DELAY_FOR_LINE_FLASH { get; set; } = 900;
        public int DELAY_FOR_SCREEN_FLASH { get; set; } = 900;
        public int DELAY_FOR_CHEST_TRANSITION { get; set; } = 1000;
        public int DELAY_FOR_TITLE_TRANSITION { get; set; } = 1000;
        public int DELAY_FOR_TITLE_FLASH { get; set; } = 1300;
        public int DELAY_FOR_RAYS { get; set; } = 1200;
        public int DELAY_FOR_GEAR_INFO { get; set; } = 2100;
        public int DELAY_FOR_BUTTION_TRANSITION { get; set; } = 2100;

        /// <summary>
        /// Invoked from OnPop after sound and notifications are resumed, whichever path closes the
        /// menu.
        /// </summary>
        public Action Callback { get; set; }
        /// <summary>
        /// Copied from RewardsParams; PlayButtonTransition shows the booster row only when this is
        /// set and list_boosters has a count above zero.
        /// </summary>
        public bool _showBooster;
        /// <summary>
        /// Turns on the ad-multiplier path: OnPush requests the ad state, the close button runs
        /// ShowIncentivizedRewards once, and OnFocusIn handles the return from it. PlayGearInfo
        /// also offers selling when this is set.
        /// </summary>
        public bool _useSpeedStones;
        private InventoryBridge _inventoryBridge;
        /// <summary>
        /// Set by any touch on the menu; OnAnimationUpdate reads it to end the waiting tweens of
        /// the timeline at once.
        /// </summary>
        bool isSkipped = false;
        /// <summary>
        /// Seconds left on the auto-replay countdown; -1 means no countdown. PlayGearInfo sets it,
        /// and OnTimerUpdateHandler counts it down and closes the menu once it drops below zero.
        /// </summary>
        int secondsToClose = -1;

        /// <summary>
        /// Reward list from RewardsParams; list item indexes map straight into it unless
        /// _gearReward is set.
        /// </summary>
        protected List<RewardVO> _rewards;
        /// <summary>
        /// While non-null, the list holds exactly one portrait that shows this reward whatever the
        /// index. The close button sets it to null and replays the screen with the full _rewards
        /// list.
        /// </summary>
        private RewardVO _gearReward;
        /// <summary>
        /// Built by RefreshData in the same order as the list_boosters items. An entry can be null
        /// when no matching boost exists, and ListBoostersItemDataHandler skips such entries.
        /// </summary>
        private List<PlayerBoost> _playerBoosts;
        /// <summary>
        /// Limits the incentive menu to one push; once this is true the close button pops instead.
        /// </summary>
        private bool _isIncentivizedShown;
        /// <summary>
        /// Result passed to IncentivizeCallback; OnFocusIn consumes it to apply the multiplier and
        /// then clears it.
        /// </summary>
        private bool _hasDoubledRewards;
        /// <summary>
        /// Null until an ad has been watched; once set, RewardItemsItemDataHandler multiplies Soft,
        /// Hard and Energy portraits by it.
        /// </summary>
        private float? _incentivizedMultiplier;
        /// <summary>
        /// Set when a reward details popup is opened from a tap, so focus coming back from that
        /// popup is not taken as the incentive menu being dismissed.
        /// </summary>
        private bool _isRewardsDetailsShown;

        /// <summary>
        /// Repeating tween created each time focus comes in and killed when it leaves. Its update
        /// callback drives the auto-replay countdown, so the countdown halts while another menu has
        /// focus.
        /// </summary>
        private TweenLite tick_timer;

        #region Components
        private Sprite mc_titleHolder;
        protected ScrollPaneBase mc_scrollPane;
        protected TextBase tf_title;

        private Sprite mc_btnHolder;
        private Sprite mc_screenFlash;

        protected SimpleButton btn_close;
        PurchaseButton2 btn_sell;

        private BitmapBase mc_glowLine;

        private Sprite mc_chestHolder;
        private Sprite mc_chestTop;
        private Sprite mc_chestBottom;

        private ScrollableListBase list_boosters;
        protected ListBase list_rewardItems;

        // VFX
        protected WorldDisplay mc_vfxTriangle;
        protected WorldDisplay mc_vfxRay;
        private WorldDisplay mc_vfxLinePulse;
        #endregion

        private TextBase tf_autoReplayNote;
        
        private Sprite mc_gearInfo;

        /// <summary>
        /// The ViewId string is the same one OnPop passes to DispatchExitView.
        /// </summary>
        public Rewards() : base()
        {
            TitleStrId = "Rewards";
            base.Name = "menu_rewards";

            ShowFreemiumBar = false;

            ViewId = "menu_victory_rewardPopup";
        }

        /// <summary>
        /// Builds the whole display tree once, hidden; the animation steps later only show and
        /// tween these objects. Children added later draw above earlier ones, so the white screen
        /// flash, added last, covers everything. Its mouse input is turned off so it never catches
        /// touches.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            mc_chestHolder = new Sprite();
            mc_chestHolder.Name = "mc_chestHolder";
            // The chest halves are laid out around this centered holder's origin.
            // PlayChestTransition opens them by moving the top half to y -300 and the bottom half
            // to y +300.
            mc_chestHolder.X = Global.Master.Center.X;
            mc_chestHolder.Y = Global.Master.Center.Y;
            mc_chestHolder.Visible = false;
            AddChild(mc_chestHolder);

            mc_chestTop = new Sprite();
            mc_chestTop.Name = "mc_chestTop";
            mc_chestHolder.AddChild(mc_chestTop);

            BitmapBase _chestTopBg = new BitmapBase(Assets.menuVictory.reward_top);
            _chestTopBg.Name = "mc_chestTopBg";
            _chestTopBg.CenterH(0.5f);
            // Moving the bitmap up by its own height puts the top artwork above the seam, while
            // the bottom artwork starts at the seam and hangs below it.
            _chestTopBg.Bitmap.Y = -_chestTopBg.Bitmap.Height;
            mc_chestTop.AddChild(_chestTopBg);

            BitmapBase _chestTopSeparator = new BitmapBase(Assets.menuMoba.moba_queue_separator);
            _chestTopSeparator.Name = "mc_separator";
            _chestTopSeparator.Width = 1792f;
            _chestTopSeparator.Height = 3f;
            _chestTopSeparator.CenterH(0.5f);
            _chestTopSeparator.Bitmap.Y = -3f;
            // The top separator is turned 180 degrees to mirror the bottom one across the seam;
            // both are 1792 by 3, tinted and at 40% alpha.
            _chestTopSeparator.RotationZ = 180f;
            _chestTopSeparator.Tint(14974975, 100);
            _chestTopSeparator.Alpha = 0.4f;
            mc_chestTop.AddChild(_chestTopSeparator);

            mc_chestBottom = new Sprite();
            mc_chestBottom.Name = "mc_chestBottom";
            mc_chestHolder.AddChild(mc_chestBottom);

            BitmapBase _chestBottomBg = new BitmapBase(Assets.menuVictory.reward_bottom);
            _chestBottomBg.Name = "mc_chestBottomBg";
            _chestBottomBg.CenterH(0.5f);
            mc_chestBottom.AddChild(_chestBottomBg);

            BitmapBase _chestBottomSeparator = new BitmapBase(Assets.menuMoba.moba_queue_separator);
            _chestBottomSeparator.Name = "mc_separator";
            _chestBottomSeparator.Width = 1792f;
            _chestBottomSeparator.Height = 3f;
            _chestBottomSeparator.CenterH(0.5f);
            _chestBottomSeparator.Bitmap.Y = -3f;
            _chestBottomSeparator.Tint(14974975, 100);
            _chestBottomSeparator.Alpha = 0.4f;
            mc_chestBottom.AddChild(_chestBottomSeparator);

            mc_glowLine = new BitmapBase(Assets.menuVictory.reward_glow);
            mc_glowLine.Center(0.5f);
            mc_glowLine.Visible = false;
            // Child of the top half, so the glow line travels with it when the chest opens.
            mc_chestTop.AddChild(mc_glowLine);

            mc_vfxLinePulse = new WorldDisplay();
            mc_vfxLinePulse.Name = "mc_vfxLinePulse";
            AddChild(mc_vfxLinePulse);

            mc_vfxRay = new WorldDisplay();
            mc_vfxRay.Name = "mc_vfxRay";
            // The ray layer sits 80 units higher than the other layers, although PlayRays gives
            // its VFX the same screen-center coordinates as the triangles.
            mc_vfxRay.Y = -80f;
            AddChild(mc_vfxRay);

            mc_vfxTriangle = new WorldDisplay();
            mc_vfxTriangle.Name = "mc_vfxTriangle";
            AddChild(mc_vfxTriangle);

            mc_titleHolder = new Sprite();
            mc_titleHolder.Name = "mc_titleHolder";
            mc_titleHolder.X = Global.Master.Center.X;
            // The title starts hidden at y 200; PlayTitleTransition tweens it in from y 400 at
            // eight times its scale.
            mc_titleHolder.Y = 200f;
            mc_titleHolder.Visible = false;
            AddChild(mc_titleHolder);

            /*groups*/
            mc_scrollPane = new ScrollPaneBase();
            mc_scrollPane.Name = "mc_scrollPane";
            // Throwing is disabled and only horizontal scrolling can happen; RefreshData turns
            // horizontal scrolling on only for the full list with more than seven rewards.
            mc_scrollPane.ThrowMultiplier = 0f;
            mc_scrollPane.ScrollVertically = false;
            mc_scrollPane.X = 100f;
            mc_scrollPane.Y = Global.Master.Center.Y - 200f;
            // The pane's bounds child sets the scroll area to the screen width minus 250 by 500.
            // It is fully transparent but left visible.
            DisplayObject _scrollPaneMask = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
            _scrollPaneMask.Width = Global.Master.Width - 250f;
            _scrollPaneMask.Height = 500f;
            _scrollPaneMask.Alpha = 0f;
            _scrollPaneMask.Visible = true;
            AddChild(mc_scrollPane);
            // With the content mask removed and mc_mask hidden, portraits and their effects are
            // not clipped to the pane.
            mc_scrollPane.Content.Mask = null;

            list_rewardItems = new ListBase();
            list_rewardItems.Name = "list_rewardItems";
            list_rewardItems.Y = 100f;
            // RewardPortraitCreateHandler places each created portrait 280 to the right of the
            // previous one.
            list_rewardItems.CreateItemFunction = RewardPortraitCreateHandler;
            mc_scrollPane.Content.AddChild(list_rewardItems);
            mc_scrollPane.GetChildByName("mc_mask").Visible = false;

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.Width = 800f;
            // Shifting the text left by half its 800 width centers it on the holder's origin,
            // which sits at the screen center.
            tf_title.X = tf_title.Width * -0.5f;
            tf_title.FontSize = 100;
            tf_title.FontName = "BebasNeue";
            tf_title.TextColor = 15396086u;
            // Arabic text gets no filter; every other language gets a glow.
            tf_title.Filters = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? new Filter[] { } : new Filter[] { new GlowFilter(Color32.FromARGB(4293165055u), 64f, 48f, 2f, false) };
            tf_title.IsUpperCase = true;
            tf_title.StringID = "menu.endscenario_rewards";
            mc_titleHolder.AddChild(tf_title);

            //CloseButton
            mc_btnHolder = new Sprite();
            mc_btnHolder.Name = "mc_btnHolder";
            // The button holder stays hidden until PlayButtonTransition, which also keeps its
            // input off until its entry tween finishes.
            mc_btnHolder.X = Global.Master.Width * 0.5f;
            mc_btnHolder.Y = 790f;
            mc_btnHolder.Visible = false;
            AddChild(mc_btnHolder);

            // The booster row takes no touches and stays hidden; RefreshData sets its count and
            // PlayButtonTransition decides whether to show it.
            list_boosters = new ScrollableListBase(ListStrategies.MultipleRow, typeof(BoosterIcon), new Rectangle(0f, 0f, 2048f, 256f), new Rectangle(0f, 0f, 2048f, 256f));
            list_boosters.Name = "list_tabs";
            list_boosters.Y = 25;
            list_boosters.X = 25;
            list_boosters.IsLocked = false;
            list_boosters.MouseChildren = false;
            list_boosters.MouseEnabled = false;
            list_boosters.Visible = false;
            AddChild(list_boosters);

            btn_close = new SimpleButton(Assets.commonButton.btn_large_orange);
            btn_close.Name = "btn_close";
            btn_close.Y = 18;

            btn_close.ScaleX = 0.8f;
            btn_close.ScaleY = 0.8f;
            btn_close.Textfield.Y = -26;
            btn_close.Textfield.FontSize = 70;
            btn_close.Textfield.Filters = TextColors.BasicShadow;
            btn_close.LabelID = "menu.common_btn_ok";
            btn_close.SfxTouchEnd = "sfx_ui_confirm";
            mc_btnHolder.AddChild(btn_close);

            // Only PlayGearInfo shows the sell button, for a single gear reward in the contexts it
            // checks.
            btn_sell = new PurchaseButton2();
            btn_sell.Name = "btn_sell";
            btn_sell.Y = -50;
            btn_sell.ScaleX = 0.8f;
            btn_sell.ScaleY = 0.8f;

            btn_sell.Visible = false;
            mc_btnHolder.AddChild(btn_sell);

            tf_autoReplayNote = new TextBase();
            tf_autoReplayNote.Name = "tf_autoReplayNote";
            tf_autoReplayNote.Width = 800f;
            tf_autoReplayNote.FontSize = 100;
            tf_autoReplayNote.FontName = "BebasNeue";
            tf_autoReplayNote.Align = TextFormatAlign.Center;
            // With width 800 and X -400 the note is centered on the button holder. It takes the
            // buttons' place during an auto-replay countdown.
            tf_autoReplayNote.X = -400f;
            tf_autoReplayNote.Visible = false;
            mc_btnHolder.AddChild(tf_autoReplayNote);

            #region Asets, FX, filters, crops
            // Full-screen white rectangle kept at alpha 0; PlayScreenFlash makes it visible and
            // fades it from 0.45 back to 0.
            mc_screenFlash = Draw.DrawRectangle(Global.Master, 0xffffffu);
            mc_screenFlash.Name = "mc_screenFlash";
            mc_screenFlash.Visible = false;
            mc_screenFlash.Alpha = 0f;
            mc_screenFlash.MouseChildren = false;
            mc_screenFlash.MouseEnabled = false;
            AddChild(mc_screenFlash);
            #endregion

            // Cached for the sell popup and the sell request; PlayGearInfo and
            // GearStatsItemDataHandler fetch their own local copies.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
        }

        /// <summary>
        /// Removes the VFX instances that the animation steps added to the three layers.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
            mc_vfxRay.RemoveAllChildren();
            mc_vfxTriangle.RemoveAllChildren();
            mc_vfxLinePulse.RemoveAllChildren();
        }

        /// <summary>
        /// Handlers are attached only while the menu has focus, and a fresh tick timer starts each
        /// time.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            btn_sell.TouchEnd += GearSellTouchEndHandler;
            list_rewardItems.ItemData += RewardItemsItemDataHandler;
            list_rewardItems.ItemTap += RewardItemTapHandler;
            list_boosters.ItemData += ListBoostersItemDataHandler;
            TouchEnd += SkipTouchEndHandler;
            // repeat -1 keeps the tween running until UnregisterFocusedListeners kills it; the
            // cancelation token ties it to this menu.
            tick_timer = TweenLite.To(this, 1000, new TweenLiteArgs(repeat: -1, onUpdate: OnTimerUpdateHandler, cancelationToken: this));
        }

        /// <summary>
        /// Detaches the handlers attached on focus and kills the tick timer, so taps and the
        /// countdown are ignored while another menu has focus.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
            btn_sell.TouchEnd -= GearSellTouchEndHandler;
            list_rewardItems.ItemData -= RewardItemsItemDataHandler;
            list_rewardItems.ItemTap -= RewardItemTapHandler;
            list_boosters.ItemData -= ListBoostersItemDataHandler;
            TouchEnd -= SkipTouchEndHandler;
            tick_timer?.Kill();
            tick_timer = null;
        }

        /// <summary>
        /// Expects e.Param to be a RewardsParams. Alpha is forced to 0 so nothing shows until
        /// OnFocusIn refreshes the data and fades the menu in.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            RewardsParams menuParam = e.Param as RewardsParams;
            _rewards = menuParam.Rewards;
            _gearReward = menuParam.GearReward;
            _showBooster = menuParam.ShowBooster;
            _useSpeedStones = menuParam.UseSpeedStone;
            Alpha = 0;
            Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
            Root.GetBridge<SoundBridge>().PauseLoadingMusic();
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_rewards_anim");
            // Notifications are suspended under this menu's Name; OnPop resumes them with the same
            // Name.
            Root.GetBridge<UserInterface.Bridges.NotificationBridge.NotificationBridge>().SuspendNotifications(Name);

            if (_useSpeedStones)
            {
                // Requested up front; ShowIncentivizedRewards later checks this same pointcut key
                // in the bridge's AdStates.
                Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_endmission_double_reward", false, taskTokenSource.Token);
            }
        }

        /// <summary>
        /// First kills every tween registered with this menu as cancelation token, so pending
        /// timeline steps and their tweens cannot run after the pop; Callback is invoked last.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            UserInterface.Utilities.TweenMax.KillAllByCancelationToken(this);

            Root?.GetBridge<SoundBridge>().ResumeLoadingMusic();
            Root?.GetBridge<UserInterface.Bridges.NotificationBridge.NotificationBridge>().ResumeNotifications(Name);
            Root?.GetBridge<TutorialBridge>().DispatchExitView("menu_victory_rewardPopup");
            Callback?.Invoke();
        }

        /// <summary>
        /// Runs on the first focus and again whenever a menu pushed on top is removed. The first
        /// time, IsDataUpToDate is false, so the data is filled and the menu fades in over 500.
        /// PlayAnimation starts the timeline when the fade completes. Later focus returns matter
        /// only with speed stones.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (IsDataUpToDate == false)
            {
                IsDataUpToDate = true;

                RefreshData();

                Alpha = 0f;
                TweenMax.To(this, 500, new { alpha = 1f, onComplete = new TweenDelegate(PlayAnimation), cancelationToken = this });
            }
            else if(_useSpeedStones)
            {
                // There are three ways to reach this point: the incentive menu closed after an ad
                // was watched, a reward details popup closed, or the incentive menu closed without
                // an ad, which ends this screen.
                if (_hasDoubledRewards)
                {
                    _incentivizedMultiplier = Root.Profile.GetAdRewardMultiplier();
                    // ItemCount is reassigned to re-bind the portraits, so
                    // RewardItemsItemDataHandler now applies the multiplier. The menu stays open,
                    // and the next close press pops because _isIncentivizedShown is already true.
                    list_rewardItems.ItemCount = _rewards.Count();
                    _hasDoubledRewards = false;
                }
                else if(_isRewardsDetailsShown)
                {
                    _isRewardsDetailsShown = false;
                }
                else
                {
                    MenuStack.Pop();
                }
            }
        }

        /// <summary>
        /// Turns off mouse input on the whole Stage, not only on this menu, when focus moves away.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            if (Stage != null)
            {
                Stage.MouseChildren = false;
                Stage.MouseEnabled = false;
            }
        }

        /// <summary>
        /// Binds one booster icon to the _playerBoosts entry at the same index. The percent becomes
        /// a multiplier: Percent 25 gives (25 + 100) / 100 = 1.25. A null entry, or one that is not
        /// a PlayerStatBoostModifier, leaves the icon unbound.
        /// </summary>
        private void ListBoostersItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            BoosterIcon icon = e.DisplayItem as BoosterIcon;
            if (icon == null) { return; }

            PlayerStatBoostModifier boost = _playerBoosts[e.ItemIndex] as PlayerStatBoostModifier;
            if (boost == null) { return; }

            icon.Multiplier = (boost.Percent + 100) / 100f;
            icon.BoosterType = boost.Type;
            icon.RefreshDisplay();
        }

        /// <summary>
        /// Portraits are placed 280 apart from x 0, so index 3 lands at 840; RefreshData then
        /// centers the whole list from its measured bounds.
        /// </summary>
        protected virtual DisplayObject RewardPortraitCreateHandler(int itemIndex, object[] args)
        {
            RewardPortrait portrait = new RewardPortrait();
            portrait.Name = "item_" + itemIndex;
            portrait.X = 280 * itemIndex;
            return portrait;
        }

        /// <summary>
        /// With _gearReward set, every index shows that reward; otherwise index i shows
        /// _rewards[i]. Only Soft, Hard and Energy portraits take the ad multiplier.
        /// </summary>
        protected virtual void RewardItemsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            RewardPortrait portrait = e.DisplayItem as RewardPortrait;
            portrait.RewardVO = _gearReward != null ? _gearReward : _rewards[e.ItemIndex];

            if (_incentivizedMultiplier.HasValue && CanBeMultipliedByWatchingAds(portrait.RewardVO))
            {
                portrait.MultiplyValue(_incentivizedMultiplier.Value);
            }
        }

        /// <summary>
        /// Opens the details popup for the tapped reward. For gear, HasRandomSubStats is cleared on
        /// the VO itself, so the change stays on that object. The flag set afterwards tells
        /// OnFocusIn that the next focus return comes from this popup.
        /// </summary>
        protected virtual void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            RewardVO gearVO = _gearReward != null ? _gearReward : _rewards[e.ItemIndex];

            if(gearVO.Type == RewardType.Gear)
            {
                gearVO.GearVO.HasRandomSubStats = false;
            }
            Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(gearVO);
            _isRewardsDetailsShown = true;
        }

        /// <summary>
        /// Each press advances a fixed sequence. With a gear reward and speed stones, the first
        /// press swaps the gear portrait for the full list and replays the timeline. The second
        /// waits 200 and runs ShowIncentivizedRewards, and once that menu has been shown a press
        /// pops. The back key and the sell callback also call this.
        /// </summary>
        protected virtual void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_gearReward != null)
            {
                _gearReward = null;
                // ClearScreen hides everything, RefreshData sets the full reward count, and the
                // fade-in then restarts PlayAnimation.
                ClearScreen();

                RefreshData();

                Alpha = 0f;
                TweenMax.To(this, 500, new { alpha = 1f, onComplete = new TweenDelegate(PlayAnimation), cancelationToken = this });
            }
            else if (_useSpeedStones && _isIncentivizedShown == false)
            {
                Tween.DelayedCall(200, ShowIncentivizedRewards, null, tweenCancellationToken);   
            }
            else
            {
                MenuStack.Pop();
            }
        }

        /// <summary>
        /// Returns the screen to its hidden starting state before a replay: the close button goes
        /// back to the center, and all portraits and VFX are removed. It expects mc_gearInfo to
        /// exist, which PlayGearInfo creates for a single gear portrait.
        /// </summary>
        private void ClearScreen()
        {
            btn_sell.Visible = false;
            btn_close.X = 0f;
            mc_chestHolder.Visible = false;
            mc_btnHolder.Visible = false;
            mc_titleHolder.Visible = false;
            mc_gearInfo.Visible = false;
            list_rewardItems.ClearAllItems();
            mc_vfxRay.RemoveAllChildren();
            mc_vfxTriangle.RemoveAllChildren();
            mc_vfxLinePulse.RemoveAllChildren();
        }

        /// <summary>
        /// Pushes the incentive menu only when no tutorial is running, the level type supports
        /// double rewards, the profile's multiplier is active and the end-mission ad is available.
        /// In any other case, or when no reward qualifies, the rewards menu pops. Stops early if
        /// the menu is already detached.
        /// </summary>
        private void ShowIncentivizedRewards(object param = null)
        {
            if (Stage == null || Root == null)
            {
                return;
            }

            MissionBridge missionBridge = Root.GetBridge<MissionBridge>();
            LiveOpsBridge liveOpsBridge = Root.GetBridge<LiveOpsBridge>();

            if (TutorialBridgeRef.IsTutorialRunning == false &&
                liveOpsBridge.IsGameModeDoubleRewardCompatible(GameplayBridge.LevelType) &&
                Root.Profile.IsAdRewardMultiplierActive() &&
                liveOpsBridge.AdStates.FirstOrDefault(x => x.Key == "pointcut_endmission_double_reward").Value == GameAdsComponent.AdState.Available)
            {
                List<LevelRewardData> rewards = new List<LevelRewardData>();

                // Rewards are merged by Id into newly created CurrencyReward objects, so the
                // source rewards are not changed. For example, gold 100 followed by gold 50 gives
                // one entry of 150. Energy rewards are also wrapped as CurrencyReward.
                foreach(var rewardData in missionBridge.GetRewards(true))
                {
                    //Combine summed rewards into one list item
                    if (rewards.Exists(x => x.Id == rewardData.Id))
                    {
                        int index = rewards.FindIndex(x => x.Id == rewardData.Id);
                        rewards[index].Amount += rewardData.Amount;
                    }else if(rewardData is CurrencyReward || rewardData is EnergyReward) //Only cummulative rewards support multiplier
                    {
                        CurrencyReward currencyRewardData = new CurrencyReward(rewardData.Id, rewardData.Amount, rewardData.Source, false);
                        rewards.Add(currencyRewardData);
                    }  
                }

                // The multiplier and the ignore duration come from the profile, with the disabled
                // time read as seconds. IncentivizeCallback reports whether the ad was watched.
                VictoryIncentivizeParams incentivizeParams = new VictoryIncentivizeParams()
                {
                    Rewards = rewards,
                    Multiplier = Root.Profile.GetAdRewardMultiplier(),
                    IncentivizeCallback = IncentivizeCallback,
                    IgnoreDuration = Ixtarex.Engine.Time.FromSeconds(Root.Profile.GetAdRewardMultiplierDisabledTime())
                };
                
                // _isIncentivizedShown is set only when the menu is actually pushed; OnFocusIn
                // handles focus coming back from it.
                if (incentivizeParams.Rewards.Count > 0)
                {
                    Root.MenuStack.Push(typeof(VictoryIncentivizeRewards), incentivizeParams);
                    _isIncentivizedShown = true;
                }
                else
                {
                    MenuStack.Pop();
                }
            }
            else
            {
                MenuStack.Pop();
            }
        }

        /// <summary>
        /// Records whether the ad was watched; OnFocusIn reads the flag when the incentive menu
        /// closes and this menu gets focus back.
        /// </summary>
        private void IncentivizeCallback(bool watchedAd = false)
        {
            _hasDoubledRewards = watchedAd;

            if(watchedAd == true)
            {
                Root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_online_player_connect");
            }
        }

        /// <summary>
        /// Soft, Hard and Energy are the only reward types whose portraits take the ad multiplier.
        /// </summary>
        private bool CanBeMultipliedByWatchingAds(RewardVO reward)
        {
            switch (reward.Type)
            {
                case RewardType.Soft:
                case RewardType.Hard:
                case RewardType.Energy:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Attached to the menu's own TouchEnd while it has focus.
        /// </summary>
        private void SkipTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Once isSkipped is true, every timeline step whose tween has OnAnimationUpdate
            // hooked in collapses on its next update. Only the chest appearance, which is
            // added with zero duration, does not use it.
            isSkipped = true;
        }

        /// <summary>
        /// This is the onUpdate of each waiting tween in PlayAnimation. After a skip, setting
        /// Duration to 0 ends that wait so its step starts at once. Tweens that the step itself
        /// starts are not shortened.
        /// </summary>
        private void OnAnimationUpdate(ITween tween, object param)
        {
            TweenMax max = tween as TweenMax;

            if (max != null && isSkipped)
            {
                max.Duration = 0f;
            }
        }

        /// <summary>
        /// Acts only when the list holds exactly one portrait and it is gear. Asks for
        /// confirmation, showing the sell price and the localized currency name; an empty currency
        /// string id shows as a single space.
        /// </summary>
        private void GearSellTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if(list_rewardItems.ItemCount == 1)
            {
                RewardPortrait rewardPortrait = list_rewardItems.GetItemByDataIndex(0) as RewardPortrait;

                if (rewardPortrait.RewardVO.Type == RewardType.Gear)
                {
                    KeyValuePair<string, int> sellPrice = _inventoryBridge.GetGearSellPrice(rewardPortrait.RewardVO.GearVO);
                    string locId = CurrencyData.GetCurrencyLocId(sellPrice.Key);
                    string locText = String.IsNullOrEmpty(locId) ? " " : LocalizationManager.FromStringID(locId);

                    Root.GetControl<GenericAlert.GenericAlert>().Alert(
                        LocalizationManager.ParseStringID("menu.champions_gear_popup_sell_body", new Dictionary<string, object>() { { "cost", sellPrice.Value }, { "currencyname", locText } }),
                        LocalizationManager.FromStringID("menu.champions_gear_popup_sell_title"),
                        LocalizationManager.FromStringID("menu.common_btn_sell"),
                        LocalizationManager.FromStringID("menu.common_cancel"),
                        GearSellConfirmationHandler,
                        true, false, null, null, true, true, false, false);
                }
            }
        }

        /// <summary>
        /// Count and type are checked again when the answer arrives. A throbber transaction tied to
        /// btn_sell stays open until GearSellCallbackHandler ends it.
        /// </summary>
        private void GearSellConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm && list_rewardItems.ItemCount == 1)
            {
                RewardPortrait rewardPortrait = list_rewardItems.GetItemByDataIndex(0) as RewardPortrait;

                if (rewardPortrait.RewardVO.Type == RewardType.Gear && _inventoryBridge != null)
                {
                    Root?.GetControl<Throbber.Throbber>()
                        .TransactionBegin("InventorySellGear", btn_sell);
                    _inventoryBridge.SellGear(rewardPortrait.RewardVO.GearVO.UniqueID, GearSellCallbackHandler);
                }
            }
        }

        /// <summary>
        /// Ends the throbber transaction and shows a timeout alert or an error alert on failure. It
        /// then always runs the close button logic, so the screen moves on whether or not the sale
        /// succeeded. Does nothing if the menu has lost its Root.
        /// </summary>
        private void GearSellCallbackHandler(UserInterfaceRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber.Throbber>()
                .TransactionEnd("InventorySellGear");

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
            else if (obj.Status != UserInterfaceRequestResponse.RequestStatus.OK)
            {
                Root.GetControl<GenericAlert.GenericAlert>().Alert(
                    obj.ErrorMessage ?? "Unspecified error",
                    "",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel",
                    null, false, false, null, null, true, true, false, false);
            }

            CloseBtnTouchEndHandler(null, null);
        }

        /// <summary>
        /// Back acts like the close button only once the button holder is visible and btn_close
        /// takes input; before that the standard cannot-go-back message is shown.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (mc_btnHolder.Visible == true && btn_close.MouseEnabled == true)
            {
                CloseBtnTouchEndHandler(null, null);
            }
            else
            {
                MenuManager.ShowCannotGoBack();
            }
        }

        /// <summary>
        /// Sets the portrait count and centers the list, then builds the booster data for the full
        /// list only. With a center of 1024 and list bounds 1000 wide, X is 1024 - 500 - 5 = 519;
        /// bounds 2200 wide give -81, which is raised to 95.
        /// </summary>
        protected virtual void RefreshData()
        {
            list_rewardItems.ItemCount = _gearReward != null ? 1 : _rewards.Count;
            list_rewardItems.X = Global.Master.Center.X - list_rewardItems.GetBounds(this).Width * 0.5f - 5.0f;
            //prevent going off bounds
            if (list_rewardItems.X < 95f)
            {
                list_rewardItems.X = 95f;
            }
            // Horizontal scrolling is on only for the full list with more than seven rewards.
            mc_scrollPane.ScrollHorizontally = _gearReward == null && _rewards.Count > 7;

            // For a gear reward the booster data is not rebuilt, so list_boosters keeps its
            // previous count.
            if(_gearReward != null)
            {
                return;
            }

            // One entry is added per Essence or PvpCurrency reward, in reward order, so two
            // Essence rewards add the same elixir boost twice. The cast inside Find expects every
            // boost to be a PlayerStatBoostModifier, and Find yields null when no boost matches.
            List<PlayerBoost> boosts = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
            _playerBoosts = new List<PlayerBoost>();
            foreach(var r in _rewards)
            {
                switch (r.Type)
                {
                    case RewardType.Essence:
                        var essenceBoost = boosts.Find(x => ((PlayerStatBoostModifier)x).Type == PlayerStats.Type.ElixirBoost);
                        _playerBoosts.Add(essenceBoost);
                        break;
                    case RewardType.PvpCurrency:
                        var trophyBoost = boosts.Find(x => ((PlayerStatBoostModifier)x).Type == PlayerStats.Type.PvpBoost);
                        _playerBoosts.Add(trophyBoost); 
                        break;
                    default:
                        continue;
                }
            }

            list_boosters.ItemCount = _playerBoosts.Count;
        }

        /// <summary>
        /// Starts every step at once as a tween with no target values, so each step runs when its
        /// tween completes after its DELAY_FOR_* duration. The chest step has duration 0 and no
        /// skip hook; the others end early through OnAnimationUpdate after a touch. It has the
        /// TweenDelegate signature because the fade-in's onComplete calls it.
        /// </summary>
        private void PlayAnimation(ITween t, object o)
        {
            #region Timeline

            #region PlayChestAppearance
            TweenDelegate showChest = (ITween tween, object param) =>
            {
                PlayChestAppearance();
            };
            #endregion

            #region PlayLineFlash
            TweenDelegate showLineFlash = (ITween tween, object param) =>
            {
                PlayLineFlash();
            };
            #endregion

            #region PlayScreenFlash
            TweenDelegate showScreenFlash = (ITween tween, object param) =>
            {
                PlayScreenFlash();
            };
            #endregion

            #region PlayChestTransition
            TweenDelegate showChestTransition = (ITween tween, object param) =>
            {
                PlayChestTransition();
            };
            #endregion

            #region PlayTitleTransition
            TweenDelegate showTitleTransition = (ITween tween, object param) =>
            {
                PlayTitleTransition();
            };
            #endregion

            #region PlayTitleFlash
            TweenDelegate showTitleFlash = (ITween tween, object param) =>
            {
                PlayTitleFlash();
            };
            #endregion

            #region PlayRays
            TweenDelegate showRays = (ITween tween, object param) =>
            {
                PlayRays();
            };
            #endregion

            #region PlayButtonTransition
            TweenDelegate showButtonTransition = (ITween tween, object param) =>
            {
                PlayButtonTransition();
            };
            #endregion

            #region PlayGearInfo
            TweenDelegate showGearInfo = (ITween tween, object param) =>
            {
                PlayGearInfo();
            };
            #endregion

            TweenMax.To(this, 0, new { onComplete = showChest, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_LINE_FLASH, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showLineFlash, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_SCREEN_FLASH, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showScreenFlash, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_CHEST_TRANSITION, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showChestTransition, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_TITLE_TRANSITION, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showTitleTransition, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_TITLE_FLASH, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showTitleFlash, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_RAYS, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showRays, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_BUTTION_TRANSITION, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showButtonTransition, cancelationToken = this });
            TweenMax.To(this, DELAY_FOR_GEAR_INFO, new { onUpdate = new TweenDelegate(OnAnimationUpdate), onComplete = showGearInfo, cancelationToken = this });
            #endregion
        }

        #region Animation

        #region PlayChestAppearance
        /// <summary>
        /// A From tween runs from alpha 0.1 up to the holder's current alpha over 300.
        /// </summary>
        private void PlayChestAppearance()
        {
            TweenMax.From(mc_chestHolder, 300, new { alpha = 0.1f, cancelationToken = this });
            mc_chestHolder.Visible = true;
        }
        #endregion

        #region PlayLinePulse
        /// <summary>
        /// Adds the line VFX at the screen center, at scale 100, to the line pulse layer that
        /// Destroy and ClearScreen empty.
        /// </summary>
        private void PlayLinePulse()
        {
            VFX _linePulse = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_intro_line.bdae", VFXManager.ReleaseMode.DESTROY);
            _linePulse.X = Global.Master.Center.X;
            _linePulse.Y = Global.Master.Center.Y;
            _linePulse.UniformScale = 100.0f;
            mc_vfxLinePulse.AddChild(_linePulse);
        }
        #endregion

        #region PlayLineFlash
        /// <summary>
        /// The glow line shrinks from eight times its size to its normal scale over 1400 and
        /// becomes visible as the tween starts.
        /// </summary>
        private void PlayLineFlash()
        {
            TweenMax.From(mc_glowLine, 1400, new { scaleX = 8f, scaleY = 8f, cancelationToken = this });
            mc_glowLine.Visible = true;
        }
        #endregion

        #region PlayScreenFlash
        /// <summary>
        /// Fades the white overlay from 0.45 down to its resting alpha of 0 over 650.
        /// </summary>
        private void PlayScreenFlash()
        {
            TweenMax.From(mc_screenFlash, 650, new { alpha = .45f, cancelationToken = this });
            mc_screenFlash.Visible = true;
        }
        #endregion

        #region PlayChestTransition
        /// <summary>
        /// Moves the two chest halves to 300 above and 300 below the center over 400.
        /// </summary>
        private void PlayChestTransition()
        {
            TweenMax.To(mc_chestTop, 400, new { y = -300.0f, cancelationToken = this });
            TweenMax.To(mc_chestBottom, 400, new { y = +300.0f, cancelationToken = this });
        }
        #endregion

        #region PlayTitleTransition
        /// <summary>
        /// Flies the title in from y 400, scale 8 and alpha 0.4 to its laid-out place at y 200 over
        /// 200, easing out.
        /// </summary>
        private void PlayTitleTransition()
        {
            TweenMax.From(mc_titleHolder, 200, new { alpha = 0.4f, y = 400, scaleX = 8, scaleY = 8, ease = new Tween.EaseDelegate(Easing.Sine.EaseOut), cancelationToken = this });
            mc_titleHolder.Visible = true;
        }
        #endregion

        #region PlayTitleFlash
        /// <summary>
        /// Tweens the title to scale 1 and alpha 1 and back once (repeat 1 with yoyo).
        /// </summary>
        private void PlayTitleFlash()
        {
            TweenMax.To(mc_titleHolder, 400, new { scaleX = 1f, scaleY = 1f, alpha = 1f, repeat = 1, yoyo = true, cancelationToken = this });
        }
        #endregion

        #region PlayRays
        /// <summary>
        /// Adds looping ray and triangle effects at the screen center. Each portrait's own
        /// animation then starts 150 later than the previous one, so the fourth portrait, index 3,
        /// starts at 450. Indexes with no created portrait are skipped.
        /// </summary>
        protected virtual void PlayRays()
        {
            VFX _rays = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_rays.bdae", VFXManager.ReleaseMode.DESTROY);
            _rays.X = Global.Master.Center.X;
            _rays.Y = Global.Master.Center.Y;
            _rays.UniformScale = 100.0f;
            _rays.Loop = true;
            mc_vfxRay.AddChild(_rays);

            _rays = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_triangles.bdae", VFXManager.ReleaseMode.DESTROY);
            _rays.X = Global.Master.Center.X;
            _rays.Y = Global.Master.Center.Y;
            _rays.UniformScale = 100.0f;
            _rays.Loop = true;
            mc_vfxTriangle.AddChild(_rays);

            for (int i = 0; i < list_rewardItems.ItemCount; ++i)
            {
                RewardPortrait portrait = list_rewardItems.GetItemByDataIndex(i) as RewardPortrait;

                if (portrait != null)
                {
                    portrait.PlayAnimation(Root.VfxManager, 150 * i);
                }
            }
        }
        #endregion

        #region PlayButtonTransition
        /// <summary>
        /// Shows the buttons with input off and grows them in from scale 0.1 and y 850 to their
        /// place at y 790 over 400. Input comes back only when that tween completes, so the buttons
        /// cannot be pressed mid-flight.
        /// </summary>
        private void PlayButtonTransition()
        {
            mc_btnHolder.Visible = true;
            mc_btnHolder.MouseEnabled = false;
            mc_btnHolder.MouseChildren = false;
            TweenMax.From(mc_btnHolder, 400, new
            {
                y = 850,
                scale = 0.1f,
                cancelationToken = this,
                onComplete = new TweenDelegate((ITween tween, object param) =>
                {
                    mc_btnHolder.MouseEnabled = true;
                    mc_btnHolder.MouseChildren = true;
                })
            });

            // The booster row appears only if requested and RefreshData produced at least one
            // entry.
            list_boosters.Visible = _showBooster && list_boosters.ItemCount > 0;
        }
        #endregion

        #region Gear Reward Extra Animations
        private void PlayGearInfo()
        {
            // This runs for every reward screen. The gear panel and sell button are built only for
            // a single gear portrait, but the auto-replay check below applies to any reward
            // list.
            if (list_rewardItems.ItemCount == 1)
            {
                // The gear panel starts off to the right at x 1800, fully transparent. It later
                // slides to x 1050 while the reward list moves to x 800.
                RewardPortrait rewardPortrait = list_rewardItems.GetItemByDataIndex(0) as RewardPortrait;

                if (rewardPortrait.RewardVO.Type == RewardType.Gear)
                {
                    GearVO gear = rewardPortrait.RewardVO.GearVO;

                    mc_gearInfo = new Sprite();
                    mc_gearInfo.Name = "mc_gearInfo";
                    mc_gearInfo.X = 1800f;
                    mc_gearInfo.Y = 325f;
                    mc_gearInfo.Alpha = 0f;
                    AddChild(mc_gearInfo);

                    BitmapBase _gearBg = new BitmapBase(Assets.menuVictory.reward_bg_stats);
                    _gearBg.Name = "mc_bg";
                    mc_gearInfo.AddChild(_gearBg);

                    ListBase list_gearStats = new ListBase(typeof(GearStatItem));
                    list_gearStats.Name = "list_gearStats";
                    list_gearStats.X = 68f;
                    list_gearStats.Y = 180f;
                    list_gearStats.CreateItemFunction = GearStatsCreateItemHandler;
                    mc_gearInfo.AddChild(list_gearStats);

                    BitmapBase _gearSeparator = new BitmapBase(Assets.menuHeroInventory.gear_popup_separator_01);
                    _gearSeparator.Name = "mc_separator";
                    _gearSeparator.X = 50f;
                    _gearSeparator.Y = 88f;
                    mc_gearInfo.AddChild(_gearSeparator);

                    TextBase tf_mainStatName = new TextBase();
                    tf_mainStatName.Name = "tf_gearMainStat";
                    tf_mainStatName.X = 50;
                    tf_mainStatName.Y = 115;
                    tf_mainStatName.Width = 460f;
                    tf_mainStatName.FontName = "Roboto-Bold";
                    tf_mainStatName.FontSize = 30;
                    tf_mainStatName.TextColor = 0xeaecf6;
                    tf_mainStatName.Align = TextFormatAlign.Left;
                    tf_mainStatName.UseDefaultShadow = false;
                    mc_gearInfo.AddChild(tf_mainStatName);

                    TextBase tf_gearName = new TextBase();
                    tf_gearName.Name = "tf_gearName";
                    tf_gearName.X = 40;
                    tf_gearName.Y = 58;
                    tf_gearName.Width = 408f;
                    tf_gearName.FontName = "BebasNeue";
                    tf_gearName.FontSize = 50;
                    tf_gearName.TextColor = 0xc1b4ec;
                    tf_gearName.Align = TextFormatAlign.Left;
                    tf_gearName.IsUpperCase = true;
                    tf_gearName.UseDefaultShadow = false;
                    mc_gearInfo.AddChild(tf_gearName);
                    InventoryBridge _inventoryBridge = Root.GetBridge<InventoryBridge>();
                    GearStatsDefinition mainStatDef = _inventoryBridge.GetGearStatsDefinition(gear.MainStats.Type);

                    tf_gearName.TextColor = TextColors.GetColorByGearRarity(gear.RarityType);
                    string gearSetTypeStringID = LocalizationManager.FromStringID("gear.gear_set_" + gear.GearSetType.ToString() + "_with_slot");
                    string gearSlotStringID = LocalizationManager.FromStringID(gear.SlotStringID);
                    // The name is the prefix, a space, the localized set-and-slot name, and the
                    // display level when Level is above 0. An empty prefix with DisplayLevel 2
                    // gives a leading space, the name, then (+2).
                    tf_gearName.Text = (string.IsNullOrEmpty(gear.Prefix) ? "" : gear.Prefix) + " " + LocalizationManager.ParseStringID("gear.gear_name_format", new Dictionary<string, object>() { { "gearset", gearSetTypeStringID }, { "gearslot", gearSlotStringID } })
                                                + (gear.Level > 0 ? string.Format(" (+{0})", gear.DisplayLevel) : "");//+5

                    // Positive values get a plus sign, with a space after it in French; zero or
                    // negative values get nothing in front.
                    string prefix = (gear.MainStats.Value > 0 ? "+" + (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.French.LanguageCode ? " " : "") /*Special +efficacité*/ : "");

                    tf_mainStatName.Text = LocalizationManager.FromStringID("statsName." + mainStatDef.GameStatsType) + " " + prefix
                                                + _inventoryBridge.GetGearFormattedValue(gear.MainStats);//5%

                    // Attached before ItemCount is set; there is one row per sub-stat.
                    list_gearStats.ItemData += GearStatsItemDataHandler;
                    list_gearStats.ItemCount = gear.SubStats.Count;

                    TweenLite.To(list_rewardItems, 300, new TweenLiteArgs(x: 800));
                    TweenLite.To(mc_gearInfo, 300, new TweenLiteArgs(x: 1050, alpha: 1));

                    // Selling is offered when any of these holds: a Victory menu is in the stack,
                    // a ShopView is in the stack with a tab other than the black market selected,
                    // speed stones are in use, or an Inbox menu is in the stack.
                    bool isMoreTabExistShopBasedCategoryVictoryAfterPvE = MenuStack.GetMenuByType<ShopView>() != null && Root.GetBridge<ShopBridge>().GetCategoryLabel(MenuStack.GetMenuByType<ShopView>().ListTabs.SelectedIndex) != "menu.shop_tab_blackmarket";
                    bool IsInboxMenu = MenuStack.GetMenuByType<Inbox>() != null;

                    if(MenuStack.GetMenuByType<Victory>() != null || isMoreTabExistShopBasedCategoryVictoryAfterPvE || _useSpeedStones || IsInboxMenu)
                    {
                        KeyValuePair<string, int> sellPrice = _inventoryBridge.GetGearSellPrice(gear);

                        btn_sell.CostAsset.FontSize = 70;
                        btn_sell.LabelAsset.FontSize = 70;
                        btn_sell.LabelID = "menu.common_btn_sell";
                        btn_sell.LabelAsset.Visible = true;
                        btn_sell.Visible = true;
                        btn_sell.Cost = sellPrice.Value;
                        btn_sell.CurrencyId = sellPrice.Key;

                        // Sell and OK sit side by side; ClearScreen moves the close button back to
                        // x 0.
                        btn_sell.X = -430f;
                        btn_close.X = 230f;
                    }
                }
            }

            // In auto-replay with a CRM component available, both buttons are hidden and the note
            // takes their place. The countdown starts from the CRM's reward screen seconds.
            if (Stage.World.TemporaryCache.GetData<bool>("AutoReplay"))
            {
                GameCrmComponent crm = Stage.World.CRM?.GetUserComponent<GameCrmComponent>(Root.Profile.FedId);
                if (crm != null)
                {
                    btn_sell.Visible = false;
                    btn_close.Visible = false;
                    tf_autoReplayNote.Visible = true;
                    secondsToClose = crm.GetRewardScreenSeconds();
                }
            }
        }

        /// <summary>
        /// Pops the menu; the auto-replay countdown calls this when it runs out.
        /// </summary>
        private void Close(object param = null)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// Each update, while the countdown runs and auto-replay is still on, shows the current
        /// number and then decrements it. Starting from 3, the note shows 3, 2, 1 and 0 over four
        /// updates, and the fourth pops the menu. Turning auto-replay off freezes the countdown.
        /// </summary>
        private void OnTimerUpdateHandler(ITween tween, object param)
        {
            if (secondsToClose >= 0 && Stage.World.TemporaryCache.GetData<bool>("AutoReplay"))
            {
                tf_autoReplayNote.Text = LocalizationManager.ParseStringID("menu.endscenario_autoreplay_note", secondsToClose);
                secondsToClose--;
                if (secondsToClose < 0)
                {
                    Close(null);
                }
            }
        }

        /// <summary>
        /// Binds one sub-stat row for the gear in the single portrait, using the same sign rule as
        /// the main stat line.
        /// </summary>
        private void GearStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            GearVO gear = (list_rewardItems.GetItemByDataIndex(0) as RewardPortrait).RewardVO.GearVO;
            InventoryBridge _inventoryBridge = Root.GetBridge<InventoryBridge>();
            GearStatItem item = (GearStatItem)e.DisplayItem;

            GearStatsDefinition statDef = _inventoryBridge.GetGearStatsDefinition(gear.SubStats[e.ItemIndex].Type);
            item.StatName = LocalizationManager.FromStringID("statsName." + statDef.GameStatsType);
            item.StatValue = (gear.SubStats[e.ItemIndex].Value > 0 ? "+" + (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.French.LanguageCode ? " " : "") /*Special +efficacité*/ : "")
                            + _inventoryBridge.GetGearFormattedValue(gear.SubStats[e.ItemIndex]);//+5
        }

        /// <summary>
        /// Rows stack 36 apart, so index 2 sits at y 72; GearStatsItemDataHandler replaces the
        /// placeholder texts.
        /// </summary>
        private DisplayObject GearStatsCreateItemHandler(int itemIndex, object[] args)
        {
            GearStatItem item = new GearStatItem();
            item.Name = "item_" + itemIndex;
            item.Y = itemIndex * 36f;
            item.StatName = "Default stat";
            item.StatValue = "+5%";
            return item;
        }
        #endregion

        #endregion
    }
}
