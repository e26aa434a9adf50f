/*
 * A daily-login reward calendar panel: Init builds a fixed layout inside mc_content, with a
 * final-reward portrait and its texts, glows, an arrow, a paged list of daily reward items and a
 * dialog character. RefreshData then fills that layout once from the player profile bridge and
 * picks one of two layouts, depending on whether the final reward's champion has an advertisement
 * dialog. PlayClaimAnimation starts a chain of Tween.DelayedCall steps that claim today's item or
 * the final reward, then hand control back to the JournalToday menu or push a Rewards screen.
 * CalendarId (and optionally CalendarSemId) must be set before RefreshData, and RefreshData must
 * run before PlayClaimAnimation, because it sets DailyRewardIndex, RewardCount and the list items
 * the claim path reads.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Animation;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.MissionGroups;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.GloftUI;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Controls.Rewards.Controls
{
    public class DailyRewardCalendarEvent : ContainerBase, IDailyLoginCalendar, IFastAccess
    {
        #region Components
        private BitmapBase BgBackground;
        private DialogCharacter mc_character;
        private ScrollableListBase list_rewards;
        private TextBase tf_description;
        private RewardPortrait mc_finalReward;
        private TextBase tf_finalReward;
        private TextBase tf_finalRewardDay;
        private Sprite mc_finalRewardBackground;
        #endregion

        #region Properties
        /// <summary>
        /// Resolved from Root on every access, so it is null while the control has no Root; the
        /// handlers and RefreshData dereference it directly and need the control attached.
        /// </summary>
        private PlayerProfileBridge ProfileBridge
        {
            get { return Root?.GetBridge<PlayerProfileBridge>(); }
        }

        /// <summary>
        /// Guards RefreshData so its layout work runs once; setting it back to false makes the next
        /// RefreshData rebuild the layout and add another overlay on top of any existing one.
        /// </summary>
        public bool IsInitialized { get; set; }

        public bool IsFirstLogin { get; set; }

        public string CalendarId { get; set;  }

        /// <summary>
        /// Keys the current-day lookup, while CalendarId keys the reward lookups; when left null,
        /// RefreshData derives it from CalendarId.
        /// </summary>
        public string CalendarSemId { get; set; }

        /// <summary>
        /// Zero-based index of the current day as returned by the bridge; compared with RewardCount
        /// to choose the claim path and with item indices to mark items claimed.
        /// </summary>
        public int DailyRewardIndex { get; set; }

        public int RewardCount { get; set; }

        public string TitleStrId { get; set; }

        public string TabStrId { get; set; }

        public string DescriptionStrId { get; set; }

        /// <summary>
        /// Delays before and after each claim step, passed unchanged to Tween.DelayedCall.
        /// </summary>
        public int ClaimPreDelay { get; set; } = 1000;

        public int ClaimPostDelay { get; set; } = 2000;
        #endregion

        #region Constructor
        public DailyRewardCalendarEvent()
            : base()
        {

        }
        #endregion

        #region Initialization
        protected override void Init()
        {
            base.Init();

            // Never added to the display list; it serves only as the bitmap source and size for
            // mc_finalRewardBackground, which RefreshData may redraw narrower.
            BgBackground = new BitmapBase(menuDaily.daily_bg_portrait);

            mc_finalRewardBackground = new Sprite();
            mc_finalRewardBackground.Name = "mc_finalRewardBackground";
            mc_finalRewardBackground.X = 718;
            mc_finalRewardBackground.Y = 344;
            // Fills with the bitmap's own bounds and no repeat, so the sprite shows the full
            // background until RefreshData crops it.
            mc_finalRewardBackground.Graphics.BeginBitmapFill(BgBackground.Bitmap.BitmapData, BgBackground.GetBounds(BgBackground), false);
            mc_finalRewardBackground.Graphics.DrawRect(BgBackground.GetBounds(BgBackground));
            mc_finalRewardBackground.Graphics.EndFill();
            mc_content.AddChild(mc_finalRewardBackground);

            BitmapBase bmd_finaleRewardGlow = new BitmapBase(menuDaily.daily_bg_portrait_glow);
            bmd_finaleRewardGlow.Name = "mc_championGlow";
            bmd_finaleRewardGlow.X = 834;
            bmd_finaleRewardGlow.Y = 452;            
            mc_content.AddChild(bmd_finaleRewardGlow);

            BitmapBase bmd_arrow = new BitmapBase(menuDaily.daily_arrow);
            bmd_arrow.Name = "mc_arrow";
            bmd_arrow.X = 558;
            bmd_arrow.Y = 370;
            mc_content.AddChild(bmd_arrow);

            tf_finalRewardDay = new TextBase();
            tf_finalRewardDay.Name = "tf_finalRewardDay";
            tf_finalRewardDay.X = 684;
            tf_finalRewardDay.Y = 825;
            tf_finalRewardDay.Width = 612f;
            tf_finalRewardDay.FontName = "BebasNeue";
            tf_finalRewardDay.FontSize = 80;
            tf_finalRewardDay.TextColor = 0x9698F4;
            mc_content.AddChild(tf_finalRewardDay);

            tf_finalReward = new TextBase();
            tf_finalReward.Name = "tf_finalReward";
            tf_finalReward.X = 745;
            tf_finalReward.Y = 406;
            tf_finalReward.Width = 500;
            tf_finalReward.FontName = "BebasNeue";
            tf_finalReward.FontSize = 60;
            tf_finalReward.TextColor = 0xEAECF6;
            mc_content.AddChild(tf_finalReward);

            mc_finalReward = new RewardPortrait();
            mc_finalReward.Name = "mc_finalReward";
            mc_finalReward.X = 990;
            mc_finalReward.Y = 618;
            mc_finalReward.ScaleX = mc_finalReward.ScaleY = 1.2f;
            mc_finalReward.SfxTouchEnd = null;
            // Moves the amount text to the left of the portrait; RefreshData sets its text, or
            // leaves it empty when the dialog layout is used.
            mc_finalReward.AmountTextField.X = -290;
            mc_finalReward.AmountTextField.Y = 0;
            mc_finalReward.AmountTextField.Align = TextFormatAlign.MIDDLE;
            mc_content.AddChild(mc_finalReward);

            BitmapBase bmd_bottomCircleGlow = new BitmapBase(menuDaily.daily_portrait_glow);
            bmd_bottomCircleGlow.Name = "championBottomGlow";
            bmd_bottomCircleGlow.X = 880;
            bmd_bottomCircleGlow.Y = 714;
            mc_content.AddChild(bmd_bottomCircleGlow);

            BitmapBase bmd_topCircleGlow = new BitmapBase(menuDaily.daily_portrait_glow);
            bmd_topCircleGlow.Name = "mc_championTopGlow";
            bmd_topCircleGlow.X = 880;
            bmd_topCircleGlow.Y = 482;
            mc_content.AddChild(bmd_topCircleGlow);

            tf_description = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.X = 720;
            tf_description.Y = 178;
            tf_description.Width = 435;
            tf_description.Height = 130;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 35;
            tf_description.TextColor = 0x9698F4;
            tf_description.Leading = -2;
            tf_description.Align = TextFormatAlign.LEFT;
            tf_description.VAlign = TextFormatVAlign.BOTTOM;
            tf_description.Multiline = true;
            mc_content.AddChild(tf_description);

            Rectangle scrollRect = new Rectangle(0, 0, 480, 790);
            // Vertical paging list of DailyRewardBigItem renderers clipped to a 480 by 790 scroll
            // rect; the mask added next is later resized by RefreshData to the chosen column
            // count.
            list_rewards = new ScrollableListBase(ListStrategies.STRATEGY_VERTICAL_PAGING, typeof(DailyRewardBigItem), scrollRect, null, 1, 2, 34, 16, false, 0.1f, 0.1f, 0.75f, 20f);
            list_rewards.Name = "list_rewards";
            list_rewards.X = 118.0f;
            list_rewards.Y = 184.0f;
            list_rewards.AddMask();
            mc_content.AddChild(list_rewards);

            mc_character = new DialogCharacter();
            mc_character.Name = "mc_character";
            mc_character.X = 1400;
            mc_character.Y = 490;
            mc_character.ScaleX = mc_character.ScaleY = 0.7f;
            // Reads Root here, so Init needs the control to be attached to a Root.
            mc_character.VfxManager = Root.VfxManager;
            mc_content.AddChild(mc_character);
        }
        #endregion

        #region Event Handling
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            list_rewards.ItemData += RewardsItemDataHandler;
            list_rewards.ItemTap += RewardsItemTapHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_rewards.ItemData -= RewardsItemDataHandler;
            list_rewards.ItemTap -= RewardsItemTapHandler;
        }

        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The as-cast yields null unless the list's renderer is a DailyRewardItem, and the
            // next line would then throw.
            DailyRewardItem item = e.DisplayItem as DailyRewardItem;
            item.RewardVO = ProfileBridge.GetDailyRewardByIndex(CalendarId, e.ItemIndex);
            // Days are shown one-based, so item index 0 is day 1.
            item.Day = e.ItemIndex + 1;
            // On first login today's reward is not yet claimed, so only earlier items count;
            // otherwise today's item counts too. With DailyRewardIndex 3, first login marks items
            // 0 to 2 as claimed, and any other login marks 0 to 3.
            item.IsClaimed = IsFirstLogin ? e.ItemIndex < DailyRewardIndex : e.ItemIndex <= DailyRewardIndex;
        }

        private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // Fetches the reward again by the tapped index rather than reading it from the item.
            RewardVO vo = ProfileBridge.GetDailyRewardByIndex(CalendarId, e.ItemIndex);
            ProfileBridge.ShowRewardDetails(vo);
        }
        #endregion

        #region Data Processing
        public void RefreshData()
        {            
            if (!IsInitialized)
            {
                IsInitialized = true;

                RewardCount = ProfileBridge.GetDailyRewardCount(CalendarId);
                RewardVO rewardVO = ProfileBridge.GetDailyRewardFinalReward(CalendarId);
                CurrencyData.GetCurrencyLocId(rewardVO?.Id);

                // A CalendarSemId set by the caller is kept as is.
                if(CalendarSemId == null)
                {
                    CalendarSemId = ProfileBridge.GetCalendarSemId(CalendarId);
                }
                DailyRewardIndex = ProfileBridge.GetDailyRewardCurrentIndex( CalendarSemId );

                tf_description.StringID = DescriptionStrId;
                mc_finalReward.RewardVO = rewardVO;
                mc_finalReward.Show();
                // Shadow colour follows the champion's element, falling back to NONE when the
                // final reward has no champion.
                tf_finalReward.Filters = TextColors.GetShadowByColor(TextColors.GetColorByElement(rewardVO.ChampionVO?.Element ?? Game.Element.NONE, true), 3);
                tf_finalReward.StringID = rewardVO.ChampionVO?.NameStrId;
                // The day label shows RewardCount, the number of the last day, which the portrait
                // represents.
                tf_finalRewardDay.Text = LocalizationManager.ParseStringID("menu.calendar_day", RewardCount);

                // The final day lives in the portrait, so the list holds only the days before it:
                // with RewardCount 7 the list shows days 1 to 6 and the portrait shows day 7.
                int rewardIndex = RewardCount - 1;
                DialogVO vo = Root.GetBridge<MissionBridge>().GetAdvertisementDialogFromHeroID(rewardVO.ChampionVO?.HeroID);
                if (vo != null)
                {
                    mc_character.VO = vo;
                    mc_character.PlayVFX(vo.AssetPath, vo.PositionX, vo.PositionY, vo.Scale, 0f, vo.RotationY, null);

                    // With a character dialog the list is fixed at two 230-wide columns and the
                    // content stays at X 0.
                    list_rewards.Setting.IndexIncrements = 2;

                    mc_content.X = 0;
                    mc_finalReward.AmountTextField.Text = "";
                }
                else
                {
                    // Computes the ceiling of rewardIndex / 3, clamped to between 1 and 5. For
                    // example, rewardIndex 6 gives 2, rewardIndex 7 gives 2 + 1 = 3, rewardIndex 0
                    // gives 0, which is raised to 1, and rewardIndex 29 gives 10, which is capped
                    // at 5.
                    list_rewards.Setting.IndexIncrements = Math.Max(Math.Min( (rewardIndex - rewardIndex % 3) / 3 + (rewardIndex % 3 > 0 ? 1 : 0), 5), 1);

                    // Shifts the whole content right by 100 per column, so with 2 columns
                    // mc_content.X is 320.
                    mc_content.X = 120 + list_rewards.Setting.IndexIncrements * 100;

                    mc_finalReward.AmountTextField.Text = rewardVO.Amount > 0 ? rewardVO.Amount.ToString() : "";

                    // Crops the background by however far the content moved past 210, so that with
                    // X 320 it becomes 110 narrower, and with 1 column (X 220) it becomes 10
                    // narrower.
                    float backgroundWidth = BgBackground.Width - Math.Max(0, mc_content.X - (210));

                    // Clears the full-width fill drawn in Init before drawing the cropped one.
                    mc_finalRewardBackground.Graphics.Clear();
                    mc_finalRewardBackground.Graphics.BeginBitmapFill(BgBackground.Bitmap.BitmapData, new Rectangle(0, 0, backgroundWidth, BgBackground.Height), false);
                    mc_finalRewardBackground.Graphics.DrawRect(new Rectangle(0, 0, backgroundWidth, BgBackground.Height));
                    mc_finalRewardBackground.Graphics.EndFill();                        
                }

                list_rewards.ItemCount = rewardIndex;
                // Keeps the list's right edge at 568 whatever the column count: with 2 columns the
                // mask is 460 wide and the list sits at X 108.
                list_rewards.X = 568 - list_rewards.Setting.IndexIncrements * 230;
                list_rewards.ListMask.Width = list_rewards.Setting.IndexIncrements * 230;

                // When the final reward was already claimed on an earlier login, the portrait is
                // dimmed at once and a hidden ClaimText is placed at its centre.
                if (!IsFirstLogin && (DailyRewardIndex >= RewardCount))
                {
                    Sprite mc_overlay = Draw.DrawRectangle(mc_finalReward.GetBounds(mc_content), 0x192347, null);
                    mc_overlay.Name = "mc_overlay";
                    mc_overlay.Alpha = 0.85f;
                    mc_content.AddChild(mc_overlay);

                    ClaimText mc_claim = new ClaimText();
                    mc_claim.Name = "mc_claim";
                    mc_claim.X = mc_overlay.GetBounds(mc_content).Center.X;
                    mc_claim.Y = mc_overlay.GetBounds(mc_content).Center.Y;
                    mc_claim.Visible = false;
                    mc_content.AddChild(mc_claim);
                }
            }
        }
        #endregion

        #region Animation Processing
        /// <summary>
        /// Picks one of three paths. With RewardCount 7: an index of 7 or more dims the portrait
        /// and returns to the journal immediately, an index of 6 claims the final reward, and any
        /// lower index claims today's list item after ClaimPreDelay.
        /// </summary>
        public void PlayClaimAnimation()
        {
            if (DailyRewardIndex >= RewardCount)
            {
                Sprite mc_overlay = Draw.DrawRectangle(mc_finalReward.GetBounds(mc_content), 0x192347, null);
                mc_overlay.Name = "mc_overlay";
                mc_overlay.Alpha = 0.85f;
                mc_content.AddChild(mc_overlay);

                ClaimText mc_claim = new ClaimText();
                mc_claim.Name = "mc_claim";
                mc_claim.X = mc_overlay.GetBounds(mc_content).Center.X;
                mc_claim.Y = mc_overlay.GetBounds(mc_content).Center.Y;
                mc_claim.Visible = false;
                mc_content.AddChild(mc_claim);               

                JournalToday journal = Root.MenuStack.GetMenuByType<JournalToday>();
                // Passes the journal's selected tab index minus one, as DisplayNextCalendarReward
                // also does.
                journal.PlayClaimAnimations(journal.ListTabs.SelectedIndex - 1);
            }
            else if( DailyRewardIndex == ( RewardCount - 1 ) )
            {
                ClaimFinalReward();
            }
            else
            {
                // Passes the list item for today as the delayed call's parameter;
                // DisplayTodayReward casts it back to DailyRewardItem.
                Tween.DelayedCall(ClaimPreDelay, DisplayTodayReward, list_rewards.GetItemByDataIndex(DailyRewardIndex), _cancellationToken);
            }
        }

        /// <summary>
        /// Dims the portrait and places a hidden ClaimText over it, then reveals and animates that
        /// text after ClaimPreDelay via DisplayFinalReward.
        /// </summary>
        private void ClaimFinalReward()
        {
            Sprite mc_overlay = Draw.DrawRectangle(mc_finalReward.GetBounds(mc_content), 0x192347, null);
            mc_overlay.Name = "mc_overlay";
            mc_overlay.Alpha = 0.85f;
            mc_content.AddChild(mc_overlay);

            ClaimText mc_claim = new ClaimText();
            mc_claim.Name = "mc_claim";
            mc_claim.X = mc_overlay.GetBounds(mc_content).Center.X;
            mc_claim.Y = mc_overlay.GetBounds(mc_content).Center.Y;
            mc_claim.Visible = false;
            mc_content.AddChild(mc_claim);

            // Every delayed call in the claim chain receives the same _cancellationToken.
            Tween.DelayedCall(ClaimPreDelay, DisplayFinalReward, mc_claim, _cancellationToken);
        }

        private void DisplayTodayReward(object param)
        {
            (param as DailyRewardItem).Claim();

            // After ClaimPostDelay control passes back to the journal, so it can continue its own
            // claim animations.
            Tween.DelayedCall(ClaimPostDelay, DisplayNextCalendarReward, null, _cancellationToken);
        }

        private void DisplayNextCalendarReward(object param)
        {
            // Stops the chain when the control has lost its Root or left the stage during the
            // delay, since the journal lookup below needs Root.
            if (this.Root == null ||
                this.Stage == null)
            {
                return;
            }

            JournalToday journal = Root.MenuStack.GetMenuByType<JournalToday>();
            journal.PlayClaimAnimations(journal.ListTabs.SelectedIndex - 1);
        }

        /// <summary>
        /// Receives the ClaimText created in ClaimFinalReward, which stays hidden until this step.
        /// </summary>
        private void DisplayFinalReward(object param)
        {
            (param as ClaimText).Visible = true;
            (param as ClaimText).Animate();

            Tween.DelayedCall(ClaimPostDelay, DisplayFinalRewardScreen, null, _cancellationToken);
        }

        private void DisplayFinalRewardScreen(object param)
        {
            if( this.Root == null ||
                this.Stage == null )
            {
                return;
            }

            JournalToday journal = Root.MenuStack.GetMenuByType<JournalToday>();
            // Sets the journal's pending-claim flag before the Rewards screen is pushed over it.
            journal.IsPendingClaimAnimation = true;

            // Fetches the final reward from the bridge again, and shows it as the only entry of
            // the Rewards screen.
            RewardsParams rewardsParams = new RewardsParams(new List<RewardVO> { ProfileBridge.GetDailyRewardFinalReward(CalendarId) }, false, null, false);
            Root.MenuStack.Push(typeof(Rewards), rewardsParams);
        }
        #endregion
    }
}
