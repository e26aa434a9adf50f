/*
 * Builds one row of a quest list: a framed background, a description, a progress bar with a count,
 * a horizontal list of reward items, and a start or claim button chosen by the quest's state. A
 * caller sets ItemVO (and IsOddBg) and then calls RefreshDisplay, which restyles and repositions
 * the row from that data. The reward list fills its items on demand through RewardItemDataHandler,
 * which indexes into ItemVO.Rewards. Pressing claim calls QuestBridge.ClaimReward inside a
 * throbber transaction. On success it marks the quest claimed, redraws the row, asks the bridge to
 * refresh quest data and tabs, and pushes the Rewards menu. Pressing start hands the quest to
 * QuestBridge.LinkTo.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Utils;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Quest.Controls
{
    public class QuestItem : Sprite
    {
        //////////
        // VAR ///
        //////////
        public Rectangle BoundsRect { get; private set; }
        /// <summary>
        /// Read only by RefreshDisplay, where it picks between two frame images for ordinary
        /// quests.
        /// </summary>
        public bool IsOddBg { get; set; }
        /// <summary>
        /// The quest shown. RefreshDisplay does nothing while this is null, and the reward list and
        /// the start button read it without checking.
        /// </summary>
        public QuestVO ItemVO;

        protected BitmapBase mc_background;
        protected ProgressBar cmp_progress;
        protected TextBase tf_desc;
        protected TextBase tf_progress;
        protected SimpleButton btn_claim;
        protected SimpleButton btn_go;
        protected ScrollableListBase list_reward;
        // The row's parts that a subclass adds to, and the quest's icon.
        protected Sprite mc_content;
        protected BitmapBase mc_icon;

        public string Icon
        {
            get { return mc_icon.Img; }
            set { mc_icon.Img = value; }
        }

        // A developer's row offers the debug completion of an unfinished quest.
        public bool ShowCheat { get; set; }

        /// <summary>
        /// Children are added in draw order, background first. Both buttons sit at 1780,70, and
        /// RefreshDisplay shows at most one of them.
        /// </summary>
        public QuestItem() : base()
        {
            mc_background = new BitmapBase() { Name = "mc_background", MouseChildren = false, MouseEnabled = false };
            AddChild(mc_background);

            mc_content = new Sprite() { Name = "mc_content" };
            AddChild(mc_content);

            mc_icon = new BitmapBase() { Name = "mc_icon", X = 47, Y = 68 };
            mc_content.AddChild(mc_icon);

            cmp_progress = new ProgressBar(commonMisc.xpbar_big_purple, "", 0f) { Name = "cmp_progress", X = 47, Y = 73 };
            // Only the bar's background is tinted here; the fill colour is chosen in
            // RefreshDisplay.
            Colorize.Tint(cmp_progress.AssetBackground, 0x2B2F4C, 100);
            AddChild(cmp_progress);

            tf_desc = new TextBase() { Name = "tf_desc", X = 47, Width = 800, UseDefaultShadow = false, Align = TextFormatAlign.LEFT };
            AddChild(tf_desc);

            tf_progress = new TextBase() { Name = "tf_progress", X = 898, Y = 90, Width = 200, FontName = "BebasNeue", FontSize = 50, UseDefaultShadow = false, Align = TextFormatAlign.LEFT };
            AddChild(tf_progress);

            // The same 500 by 100 rectangle is passed for both view arguments. The list takes no
            // mouse input, so touches on the rewards never reach the items.
            Rectangle view = new Rectangle(0, 0, 500, 100);
            list_reward = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(QuestRewardItem),
                         view, view, 1f, 1, 0f,
                         5f, false, 0.1f,
                         0.1f, 0.75f, 20f)
            { MouseEnabled = false, MouseChildren = false, Name = "list_reward", X = 1200, Y = 53 };
            AddChild(list_reward);

            btn_claim = new SimpleButton(commonButton.btn_large_orange, true, true, true, 1f) { Name = "btn_claim" };
            // The claim art is scaled to 60% and centred horizontally on the button's origin, with
            // a fixed vertical offset rather than half its height.
            btn_claim.AssetBackground.ScaleX = 0.6f;
            btn_claim.AssetBackground.ScaleY = 0.6f;
            btn_claim.AssetBackground.X = btn_claim.AssetBackground.Width * -0.5f;
            btn_claim.AssetBackground.Y = -38;

            // A 315 by 105 hit area centred on the origin, the same for both buttons and
            // independent of the art's scale.
            btn_claim.HitRect = new Rectangle(-157.5f, -52.5f, 315, 105);
            btn_claim.Textfield.FontSize = 40;
            btn_claim.X = 1780;
            btn_claim.Y = 70;
            btn_claim.LabelID = "menu.common_btn_claim";
            AddChild(btn_claim);

            btn_go = new SimpleButton(commonButton.btn_large, true, true, true, 1f) { Name = "btn_info" };
            btn_go.AssetBackground.ScaleX = 0.75f;
            btn_go.AssetBackground.ScaleY = 0.75f;
            // Unlike the claim button, this art is centred on both axes at 75% scale.
            btn_go.AssetBackground.X = btn_go.AssetBackground.Width * -0.5f;
            btn_go.AssetBackground.Y = btn_go.AssetBackground.Height * -0.5f;

            btn_go.HitRect = new Rectangle(-157.5f, -52.5f, 315, 105);
            btn_go.Textfield.FontSize = 40;
            btn_go.X = 1780;
            btn_go.Y = 70;
            btn_go.LabelID = "menu.common_btn_start";
            AddChild(btn_go);

            BoundsRect = new Rectangle(0, 0, 1950, 136);

            // The three handlers attached here are detached in the finalizer below.
            list_reward.ItemData += RewardItemDataHandler;
            btn_claim.TouchEnd += ClaimTouchEndHandler;
            btn_go.TouchEnd += GoTouchEndHandler;
        }

        ~QuestItem()
        {
            list_reward.ItemData -= RewardItemDataHandler;
            btn_claim.TouchEnd -= ClaimTouchEndHandler;
            btn_go.TouchEnd -= GoTouchEndHandler;
        }

        private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The root manager is found through Stage, so a touch on a row that is off stage, or
            // that has no quest, is ignored.
            if (ItemVO == null || Stage == null)
            {
                return;
            }

            // A captured local, so the callback marks and rewards the quest that was claimed even
            // if ItemVO is reassigned before the response arrives.
            var tempItemVO = ItemVO;
            var root = (RootManager)Stage.GetChildByName(Global.RootName);
            Action<UserInterfaceRequestResponse> cbComplete = delegate (UserInterfaceRequestResponse response)
            {
                if (root != null)
                {
                    // Three outcomes: a timeout shows only the timeout alert, success completes
                    // the claim, and any other status shows a generic error alert.
                    if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
                    {
                        root.TimeoutAlert(false, null, null);
                    }
                    else if (response.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
                    {
                        root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_button_claim_reward");
                        tempItemVO.IsClaimed = true;

                        // The row is redrawn only while it is still on stage and parented. The
                        // data refresh and the Rewards menu still follow either way.
                        if (Stage != null && Parent != null)
                        {
                            RefreshDisplay();
                        }
                        var bridge = root.GetBridge<QuestBridge>();
                        bridge.DispatchEvent(this, QuestEventType.RefreshData);
                        bridge.DispatchEvent(this, QuestEventType.RefreshTabs);
                        var parameters = new RewardsParams(tempItemVO.Rewards);
                        root.MenuStack.Push(typeof(Rewards), parameters);
                    }
                    else
                    {
                        root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                        root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_title",
                                                              "menu.error_transaction_unknown_title",
                                                              "menu.common_btn_ok",
                                                              "menu.common_btn_cancel",
                                                              null, false, false, null, null, true);
                    }
                    // Ends the transaction for every status, pairing with TransactionBegin below
                    // under the same key, but only when a root was found.
                    root.GetControl<Throbber>().TransactionEnd("QuestItemClaim");
                }
            };
            // Only a completed, unclaimed quest sends a request; any other touch does nothing. The
            // throbber starts before the request so that the callback's end matches it.
            if (tempItemVO.IsCompleted && !tempItemVO.IsClaimed)
            {
                root.GetControl<Throbber>().TransactionBegin("QuestItemClaim");
                root.GetBridge<QuestBridge>().ClaimReward(tempItemVO, cbComplete);
            }
        }

        private void GoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Plays the confirm sound and passes the current quest to the bridge's LinkTo.
            var root = (RootManager)Stage.GetChildByName(Global.RootName);
            root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            root.GetBridge<QuestBridge>().LinkTo(ItemVO, true);
        }

        private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The list calls this for each item it shows. e.ItemIndex runs below ItemCount, which
            // RefreshDisplay sets from Rewards.Count.
            var item = e.DisplayItem as QuestRewardItem;
            item.RewardVO = ItemVO.Rewards[e.ItemIndex];
        }

        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        public virtual void RefreshDisplay()
        {
            if (ItemVO != null)
            {
                // The daily "complete all" quest gets its own frame, purple text and fill, and a
                // larger upper-case font. Every other quest uses one of two frames and blue.
                if (ItemVO.IsTheDailyCompleteAll)
                {
                    mc_background.Img = UserInterface.Assets.menuAchievements.achievement_frame03;
                    tf_desc.FontName = "BebasNeue";
                    tf_desc.FontSize = 40;
                    tf_desc.TextColor = 0xEEB3FE;
                    tf_progress.TextColor = 0xEEB3FE;
                    tf_desc.IsUpperCase = true;

                    tf_desc.Y = 47;

                    // AddFill runs on every refresh, so the fill follows the quest's current kind.
                    cmp_progress.AddFill(UserInterface.Assets.commonMisc.xpbar_big_purple);
                }
                else
                {
                    mc_background.Img = IsOddBg ? UserInterface.Assets.menuAchievements.achievement_frame01 : UserInterface.Assets.menuAchievements.achievement_frame02;
                    tf_desc.FontName = "Roboto";
                    tf_desc.FontSize = 30;
                    tf_desc.TextColor = 0xA1BFFE;
                    tf_progress.TextColor = 0xA1BFFE;
                    tf_desc.IsUpperCase = false;

                    tf_desc.Y = 43;
                    cmp_progress.AddFill(UserInterface.Assets.commonMisc.xpbar_big_blue);
                }
                tf_desc.StringID = ItemVO.DescriptionStrId;
                // The shown count is capped at the goal: 12 of a goal of 10 reads as "10 / 10".
                tf_progress.Text = Math.Min(ItemVO.CurrentCount, ItemVO.GoalCount).FormatNumber(4, 2, 1) + " / " + ItemVO.GoalCount.FormatNumber(4, 2, 1);
                // Divides as float and caps at 1, so 3 of 10 gives 0.3 and 12 of 10 gives 1.
                cmp_progress.Percent = Math.Min(1, ItemVO.CurrentCount / (float)ItemVO.GoalCount);

                // Setting ItemCount makes the list request its items through
                // RewardItemDataHandler. A single reward is shifted right, to 1325 instead of
                // 1240.
                list_reward.ItemCount = ItemVO.Rewards.Count;
                if (list_reward.ItemCount == 1)
                {
                    list_reward.X = 1325;
                }
                else
                {
                    list_reward.X = 1240;
                }

                // Completed and unclaimed shows claim at full opacity. Claimed hides both buttons
                // and fades the row to 0.2. An unfinished quest shows start unless its type is
                // WorldMap.
                if (ItemVO.IsCompleted)
                {
                    if (!ItemVO.IsClaimed)
                    {
                        btn_go.Visible = false;
                        btn_claim.Visible = true;
                        Alpha = 1;
                    }
                    else
                    {
                        btn_go.Visible = false;
                        btn_claim.Visible = false;
                        Alpha = 0.2f;
                    }
                }
                else
                {
                    btn_go.Visible = ItemVO.Type != QuestType.WorldMap;
                    btn_claim.Visible = false;
                    Alpha = 1;
                }
            }
        }
    }
}
