/*
 * Draws one tile of a bingo grid and runs its reward-claim flow. A mission tile shows its
 * description and progress until the mission is completed. A last-row or last-column tile shows
 * the reward for its column or row, and the corner tile shows the reward for the whole grid.
 * RefreshDisplay turns the Rewards state (Completed, Claimed) and the first entry of RewardVos
 * into frame colours, arrows, text and a reward icon. Tapping claim starts a throbber transaction
 * and a profile request. ClaimCallBack stores the returned rewards and starts
 * PlayCompleteAnimation, whose delayed calls play a VFX and then call CompleteAnimationFinished to
 * mark the tile claimed and show the rewards. Touch handlers are attached when the tile is added
 * to the stage and detached when it is removed, and removal also releases every VFX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inbox;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Animation.Tween;
namespace UserInterface.Menus.ActivityJournal.Controls
{
    internal class BingoMissionItem : Sprite
    {
        private BitmapBase mc_background;
        private BitmapBase mc_topArrow;
        private BitmapBase mc_leftArrow;
        private TextBase tf_desc;
        private TextBase tf_progress;
        private Sprite mc_claimHolder;
        private VFXButton btn_claim;
        private TextBase tf_missionClaimLabel;
        private Sprite mc_completeHolder;
        private TextBase tf_complete;
        private BitmapBase mc_completeIcon1;
        private BitmapBase mc_completeIcon2;
        private Sprite mc_rewardHolder;
        private ImageLoaderBase mc_rewardIcon;
        private ChampionPortraitItem mc_portrait;
        private ChampionShardsPortraitItem mc_championShardPortrait;
        private ChampionOutfitPortraitItem mc_championOutfitPortrait;
        private GearFullInfoItem mc_gearItem;
        private TextBase tf_rewardAmount;
        protected WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Holds every VFX created by PlayVFX so ReleaseVFXs can hand each one back to the
        /// VfxManager; ReleaseVFX removes single entries.
        /// </summary>
        protected List<VFX> list_vfxInstances = new List<VFX>();
        /// <summary>
        /// Released and reset to null at the start and at the end of PlayCompleteAnimation whenever
        /// it holds an instance.
        /// </summary>
        protected VFX vfx_completed;
        /// <summary>
        /// Touch area that covers the whole tile and sends the player to the mission;
        /// RefreshDisplay shows it only on mission tiles whose mission is neither completed nor
        /// claimed.
        /// </summary>
        private Sprite btn_go;
        protected PlaceholderButton btn_debugComplete;

        /// <summary>
        /// The mission behind a normal tile. RefreshDisplay falls back to 0 and an empty string id
        /// when it is null, but the claim and go handlers read it directly.
        /// </summary>
        public QuestVO ItemVO { get; set; }

        public Game.PlayerProfileComponent.BingoEventDataState.Task BingoMissioData { get; set; }

        public bool IsLastColumn { get; set; }

        public bool IsLastRow { get; set; }

        /// <summary>
        /// Completed and Claimed on this object decide what RefreshDisplay shows, so it must be set
        /// before RefreshDisplay runs. CompleteAnimationFinished sets Claimed to true on it.
        /// </summary>
        public Game.PlayerProfileComponent.BingoEventRewardState Rewards { get; set; }

        public string EventId { get; set; }

        public int RowIndex { get; set; }

        public int ColumnIndex { get; set; }

        /// <summary>
        /// Reward preview for the tile. Only the first entry is drawn or opened in details, and the
        /// whole list is passed to the Rewards menu on a fullscreen claim.
        /// </summary>
        public List<RewardVO> RewardVos { get; set; } = new List<RewardVO>();

        /// <summary>
        /// The setter ignores true on any last-row or last-column tile, so IsLastRow and
        /// IsLastColumn must be set before ShowCheat. For example, setting true on a last-column
        /// tile leaves the button hidden and the getter returns false.
        /// </summary>
        public bool ShowCheat
        {
            get => btn_debugComplete.Visible;
            set => btn_debugComplete.Visible = value && !IsLastColumn && !IsLastRow;
        }

        /// <summary>
        /// Filled by a successful claim response, then set back to null by
        /// CompleteAnimationFinished once the matching alert or animation has been started.
        /// </summary>
        public List<LevelRewardData> ClaimedMailedRewards { get; private set; }

        public List<LevelRewardData> ClaimedGivenRewards { get; private set; }

        /// <summary>
        /// Children are stacked in the order they are added: btn_go sits above the texts but below
        /// the claim, reward and complete holders, and mc_vfxHolder is added last so effects draw
        /// over everything.
        /// </summary>
        public BingoMissionItem()
        {
            mc_background = new BitmapBase(Assets.menuMonetization.bingo_frame_blue);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_topArrow = new BitmapBase(Assets.menuMonetization.bingo_arrow_purple);
            mc_topArrow.Name = "mc_topArrow";
            mc_topArrow.X = 263;
            mc_topArrow.Y = -25f;
            mc_topArrow.RotationX = 90f;
            mc_topArrow.Visible = false;
            AddChild(mc_topArrow);

            mc_leftArrow = new BitmapBase(Assets.menuMonetization.bingo_arrow_purple);
            mc_leftArrow.Name = "mc_leftArrow";
            mc_leftArrow.X = -25;
            mc_leftArrow.Y = 20;
            mc_leftArrow.Visible = false;
            AddChild(mc_leftArrow);

            tf_desc = new TextBase();
            tf_desc.Name = "tf_desc";
            tf_desc.MouseEnabled = false;
            tf_desc.X = 20;
            tf_desc.Y = 12;
            tf_desc.Width = 360;
            tf_desc.Height = 80;
            tf_desc.FontName = "Roboto";
            tf_desc.FontSize = 30;
            tf_desc.TextColor = 0xA1BFFE;
            tf_desc.UseDefaultShadow = false;
            tf_desc.IsUpperCase = false;
            tf_desc.Multiline = true;
            // Description text is centred for Modern Standard Arabic and left-aligned for every
            // other language, using the language active when the tile is built.
            tf_desc.Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Center : TextFormatAlign.Left;
            AddChild(tf_desc);

            tf_progress = new TextBase();
            tf_progress.Name = "tf_progress";
            tf_progress.MouseEnabled = false;
            tf_progress.X = 195;
            tf_progress.Y = 130;
            tf_progress.Width = 185;
            tf_progress.FontName = "BebasNeue";
            tf_progress.FontSize = 50;
            tf_progress.TextColor = 0xA1BFFE;
            tf_progress.UseDefaultShadow = false;
            tf_progress.Align = TextFormatAlign.Center;
            // This initial text only lasts until RefreshDisplay writes the real current/goal
            // count.
            tf_progress.Text = "!0/1";
            AddChild(tf_progress);

            btn_go = new Sprite();
            btn_go.Graphics.BeginFill(0x00ff00);
            // Sized from mc_background, so the background bitmap must already exist; the rectangle
            // matches the frame's width and height at construction time.
            btn_go.Graphics.DrawRect(0, 0, mc_background.Width, mc_background.Height);
            btn_go.Graphics.EndFill();
            // Near-zero alpha keeps the green fill effectively invisible while the sprite still
            // covers the tile.
            btn_go.Alpha = 0.001f;
            btn_go.Name = "btn_info";
            btn_go.X = 0;
            btn_go.Y = 0;
            AddChild(btn_go);

            // Hidden until RefreshDisplay finds the rewards completed but not yet claimed.
            mc_claimHolder = new Sprite();
            mc_claimHolder.Name = "mc_claimHolder";
            mc_claimHolder.Visible = false;
            AddChild(mc_claimHolder);

            tf_missionClaimLabel = new TextBase();
            tf_missionClaimLabel.Name = "tf_missionClaimLabel";
            tf_missionClaimLabel.MouseEnabled = false;
            tf_missionClaimLabel.X = 155;
            tf_missionClaimLabel.Y = 5;
            tf_missionClaimLabel.Width = 225;
            tf_missionClaimLabel.Height = 95;
            tf_missionClaimLabel.FontName = "BebasNeue";
            tf_missionClaimLabel.FontSize = 40;
            tf_missionClaimLabel.TextColor = 0xEAECF6;
            tf_missionClaimLabel.UseDefaultShadow = false;
            tf_missionClaimLabel.Align = TextFormatAlign.Right;
            tf_missionClaimLabel.Filters = TextColors.LightBlueShadowLarge;
            tf_missionClaimLabel.Text = "!Mission<br>Complete";
            mc_claimHolder.AddChild(tf_missionClaimLabel);

            btn_claim = new VFXButton(Assets.commonButton.btn_large_orange, true, 0.74f);
            btn_claim.Name = "btn_claim";
            btn_claim.Textfield.Y = -20;
            btn_claim.Textfield.FontSize = 70;
            // The button is built with a large orange asset and a 70pt label and then drawn at
            // half size, so its 265,140 position is in tile coordinates with the halved size.
            btn_claim.ScaleX = btn_claim.ScaleY = 0.5f;
            btn_claim.X = 265;
            btn_claim.Y = 140;
            btn_claim.LabelID = "menu.common_btn_claim";
            btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
            mc_claimHolder.AddChild(btn_claim);

            mc_rewardHolder = new Sprite();
            mc_rewardHolder.Name = "mc_rewardHolder";
            mc_rewardHolder.Visible = false;
            AddChild(mc_rewardHolder);

            // 155 by 155 image box. The relative paths that RefreshDisplay assigns, such as
            // "_loaded/..." for currencies, are resolved under BasePath.
            mc_rewardIcon = new ImageLoaderBase(155, 155);
            mc_rewardIcon.Name = "mc_rewardIcon";
            mc_rewardIcon.X = 0;
            mc_rewardIcon.Y = 10;
            mc_rewardIcon.BasePath = "./Menus/assets/png/";
            mc_rewardHolder.AddChild(mc_rewardIcon);

            mc_portrait = new ChampionPortraitItem();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.ScaleX = 0.7f;
            mc_portrait.ScaleY = 0.7f;
            mc_portrait.X = 100;
            mc_portrait.Y = 107f;
            mc_portrait.Visible = false;
            mc_portrait.UseTapEvent = true;
            mc_rewardHolder.AddChild(mc_portrait);

            mc_championShardPortrait = new ChampionShardsPortraitItem();
            mc_championShardPortrait.Name = "mc_championShardPortrait";
            mc_championShardPortrait.ScaleX = 0.75f;
            mc_championShardPortrait.ScaleY = 0.75f;
            mc_championShardPortrait.X = 5;
            mc_championShardPortrait.Y = 13f;
            mc_championShardPortrait.Visible = false;
            mc_rewardHolder.AddChild(mc_championShardPortrait);

            mc_championOutfitPortrait = new ChampionOutfitPortraitItem();
            mc_championOutfitPortrait.Name = "mc_championOutfitPortrait";
            mc_championOutfitPortrait.ScaleX = 0.6f;
            mc_championOutfitPortrait.ScaleY = 0.6f;
            mc_championOutfitPortrait.X = 10;
            mc_championOutfitPortrait.Y = 20;
            mc_championOutfitPortrait.Visible = false;
            mc_rewardHolder.AddChild(mc_championOutfitPortrait);

            mc_gearItem = new GearFullInfoItem();
            mc_gearItem.Name = "mc_gearItem";
            mc_gearItem.ScaleX = mc_gearItem.ScaleY = 0.75f;
            mc_gearItem.X = 20;
            mc_gearItem.Y = 23;
            mc_gearItem.Visible = false;
            mc_rewardHolder.AddChild(mc_gearItem);

            tf_rewardAmount = new TextBase();
            tf_rewardAmount.Name = "tf_rewardAmount";
            tf_rewardAmount.MouseEnabled = false;
            tf_rewardAmount.X = 0;
            tf_rewardAmount.Y = 135;
            tf_rewardAmount.FontName = "BebasNeue";
            tf_rewardAmount.FontSize = 50;
            tf_rewardAmount.Width = 140;
            tf_rewardAmount.Align = TextFormatAlign.Center;
            tf_rewardAmount.Text = "!10";
            mc_rewardHolder.AddChild(tf_rewardAmount);

            mc_completeHolder = new Sprite();
            mc_completeHolder.Name = "mc_completeHolder";
            mc_completeHolder.Visible = false;
            AddChild(mc_completeHolder);

            tf_complete = new TextBase();
            tf_complete.Name = "tf_label";
            tf_complete.MouseEnabled = false;
            tf_complete.X = 70;
            tf_complete.Y = 90;
            tf_complete.Width = 427;
            tf_complete.TextColor = 0xC4F6FF;
            tf_complete.FontName = "BebasNeue";
            tf_complete.FontSize = 50;
            tf_complete.Align = TextFormatAlign.Right;
            tf_complete.IsUpperCase = true;
            tf_complete.StringID = "menu.missions_completed";
            tf_complete.Filters = TextColors.LightBlueShadowLarge;
            mc_completeHolder.AddChild(tf_complete);

            // Both completion icons share one centred position; PlayCompleteAnimation fades them
            // in together, easing the second with Back.EaseOut.
            mc_completeIcon1 = new BitmapBase(Assets.menuMissions.mission_icon_completed);
            mc_completeIcon1.Name = "mc_completeIcon1";
            mc_completeIcon1.Center();
            mc_completeIcon1.X = 96;
            mc_completeIcon1.Y = 91;
            mc_completeHolder.AddChild(mc_completeIcon1);

            mc_completeIcon2 = new BitmapBase(Assets.menuMissions.mission_icon_completed_02);
            mc_completeIcon2.Name = "mc_completeIcon2";
            mc_completeIcon2.Center();
            mc_completeIcon2.X = 96;
            mc_completeIcon2.Y = 91;
            mc_completeHolder.AddChild(mc_completeIcon2);

            // Only reachable through ShowCheat, which keeps it hidden on reward tiles.
            btn_debugComplete = new PlaceholderButton(160, 115, 0xD36300, 40, false);
            btn_debugComplete.Name = "btn_debugComplete";
            btn_debugComplete.X = 200;
            btn_debugComplete.Y = 5;
            btn_debugComplete.Label = "Complete";
            btn_debugComplete.Visible = false;
            AddChild(btn_debugComplete);

            // Container for effects from PlayVFX. ReleaseVFXs empties it, so nothing else should
            // be parented here.
            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            AddChild(mc_vfxHolder);

            this.btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
            // Subscriptions are split by stage presence so touch handlers and VFX live only while
            // the tile is shown, and re-adding does not stack duplicate handlers.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        /// <summary>
        /// Attaches exactly the handlers that RemovedFromStageHandler detaches, keeping the two
        /// lists in step.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            btn_claim.TouchEnd += ClaimBtnTouchEndHandler;
            btn_go.TouchEnd += GoTouchEndHandler;
            mc_rewardIcon.TouchEnd += RewardIconTouchEndHandler;

            mc_championShardPortrait.TouchEnd += RewardIconTouchEndHandler;
            mc_championOutfitPortrait.TouchEnd += RewardIconTouchEndHandler;
            mc_gearItem.TouchEnd += RewardIconTouchEndHandler;
            btn_debugComplete.TouchEnd += DebugCompleteTouchEndHandler;
        }

        /// <summary>
        /// Releases the VFX first, while the tile can still reach the root manager through Stage,
        /// and then detaches each touch handler added in AddedToStageHandler.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            ReleaseVFXs();
            btn_claim.TouchEnd -= ClaimBtnTouchEndHandler;
            btn_go.TouchEnd -= GoTouchEndHandler;
            mc_rewardIcon.TouchEnd -= RewardIconTouchEndHandler;

            mc_championShardPortrait.TouchEnd -= RewardIconTouchEndHandler;
            mc_championOutfitPortrait.TouchEnd -= RewardIconTouchEndHandler;
            mc_gearItem.TouchEnd -= RewardIconTouchEndHandler;
            btn_debugComplete.TouchEnd -= DebugCompleteTouchEndHandler;
        }

        private void ClaimBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Without a root manager no request is sent and no throbber transaction is opened.
            var rootManager = Stage.GetChildByName(Global.RootName) as RootManager;
            if (null == rootManager)
            {
                return;
            }

            // Opens the "ClaimBingo" transaction tied to btn_claim; ClaimCallBack closes it under
            // the same key when the response arrives.
            rootManager.GetControl<Throbber>().TransactionBegin("ClaimBingo", btn_claim);

            // A tile in both the last row and the last column claims the whole-grid reward. A
            // last-row tile claims a column reward, and a last-column tile claims a row reward.
            // Any other tile claims its own mission by ItemVO.Id, so ItemVO must be set there.
            // BingoItem sets RowIndex to the tile's place in its row, which is its column, and
            // ColumnIndex to its row's place in the grid.
            if (IsLastRow && IsLastColumn)
            {
                // Last item
                rootManager.Profile.ClaimBingoEventGridReward(EventId, ClaimCallBack);
            }
            else if (IsLastRow)
            {
                // Last row
                rootManager.Profile.ClaimBingoEventColumnReward(EventId, RowIndex, ClaimCallBack);
            }
            else if (IsLastColumn)
            {
                // Last column
                rootManager.Profile.ClaimBingoEventRowReward(EventId, ColumnIndex, ClaimCallBack);
            }
            else
            {
                // Normal item
                rootManager.Profile.ClaimBingoEventTaskReward(EventId, ItemVO.Id, ClaimCallBack);
            }
        }

        /// <summary>
        /// Handles every claim request type. A null response, or a tile that has left the stage,
        /// returns before anything else happens.
        /// </summary>
        private void ClaimCallBack(ClaimedSpendingEventMilestoneRewards obj)
        {
            var rootManager = Stage?.GetChildByName(Global.RootName) as RootManager;
            if (null == rootManager || null == Stage || null == obj)
            {
                return;
            }

            rootManager.GetControl<Throbber>().TransactionEnd("ClaimBingo");
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    // Both reward lists are stored before the animation starts because
                    // CompleteAnimationFinished reads them only after the delayed calls finish.
                    ClaimedMailedRewards = obj.MailedRewards;
                    ClaimedGivenRewards = obj.GivenRewards;
                    // Clears the claim button's own effect before the claim holder is hidden by
                    // PlayCompleteAnimation.
                    btn_claim.ReleaseVFX();
                    PlayCompleteAnimation();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    rootManager.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
                    break;
                default:
                    rootManager.UnknownAlert(false, obj.ErrorMessage);
                    break;
            }
        }

        /// <summary>
        /// Opens details only for the first reward in RewardVos; an empty list makes the tap do
        /// nothing.
        /// </summary>
        private void RewardIconTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.RewardVos.Count > 0)
            {
                var bridge = ((RootManager)Stage.GetChildByName(Global.RootName)).GetBridge<PlayerProfileBridge>();
                bridge.ShowRewardDetails(this.RewardVos.ElementAtOrDefault(0));
            }
        }

        /// <summary>
        /// Switches the tile to its completed look, then schedules two delayed calls: one at 190
        /// plays the completion VFX and dims the background, and one at 1500 releases vfx_completed
        /// and calls CompleteAnimationFinished.
        /// </summary>
        private void PlayCompleteAnimation()
        {
            // Clears a completion effect left from an earlier run so a repeated claim does not
            // leave two instances.
            if (vfx_completed != null)
            {
                ReleaseVFX(vfx_completed);
                vfx_completed = null;
            }

            tf_complete.StringID = "menu.missions_completed";

            mc_claimHolder.Visible = false;
            mc_rewardHolder.Visible = false;

            // Off stage the holders are still hidden, but no tweens run and
            // CompleteAnimationFinished is never called, so Rewards.Claimed keeps its old value.
            if (Stage == null || Parent == null)
            {
                return;
            }

            mc_completeIcon2.Alpha = 0;
            mc_completeIcon1.Alpha = 0;

            // The label is lifted 35 above its resting Y and made transparent; the tween then
            // brings it back to label_y. For example, from 90 it jumps to 55 and slides back to
            // 90.
            float label_y = tf_complete.Y;
            tf_complete.Y -= 35;
            tf_complete.Alpha = 0;

            // Both icons start at alpha 0 and fade in after a delay of 200, while the label starts
            // sooner with a delay of 100.
            TweenMax.To(mc_completeIcon1, 100, new { delay = 200, Alpha = 1 });
            TweenMax.To(tf_complete, 100, new { delay = 100, y = label_y, Alpha = 1f });
            TweenMax.To(mc_completeIcon2, 100, new { delay = 200, Alpha = 1f, ease = new EaseDelegate(Back.EaseOut) });
            mc_completeHolder.Visible = true;
            mc_completeIcon2.Visible = true;
            mc_completeIcon1.Visible = true;
            tf_complete.Visible = true;

            // The effect from PlayVFX is tracked in list_vfxInstances, so ReleaseVFXs on stage
            // removal also frees it. The background fade uses overwrite so it replaces any running
            // tween on mc_background.
            TweenDelegate DelayFunc = delegate (ITween tween, object param)
            {
                PlayVFX("3d/VFX/menus/missions/vfx_menus_bingo_completed.bdae", 200, 85, 117, false);
                TweenMax.To(mc_background, 80, new { Alpha = 0.40f, delay = 1, overwrite = true });
            };
            // Runs last and hands control to CompleteAnimationFinished, which is where the tile
            // becomes claimed and the rewards are shown.
            TweenDelegate FadeVFXFunc = delegate (ITween tween, object param)
            {
                if (vfx_completed != null)
                {
                    ReleaseVFX(vfx_completed);
                    vfx_completed = null;
                }
                CompleteAnimationFinished();
            };

            // Tweens on the tile itself are used only as timers here; the delayedCall fires after
            // the given duration.
            TweenMax.To(this, 190, new { delayedCall = DelayFunc });
            TweenMax.To(this, 1500, new { delayedCall = FadeVFXFunc });
        }

        /// <summary>
        /// To play a VFX.  
        /// </summary>
        public VFX PlayVFX(string filename, float posX, float posY, float scale, bool loop = true, VFXManager.ReleaseMode releaseMode = VFXManager.ReleaseMode.DEFAULT)
        {
            // Returns null when the tile is not on a stage or no root manager is found, so callers
            // must allow for a null result.
            VFX vfx = null;
            RootManager rootManager = Stage?.GetChildByName(Global.RootName) as RootManager;

            if (rootManager != null)
            {
                // The instance comes from the shared VfxManager pool and must go back through
                // ReleaseInstance, which ReleaseVFX and ReleaseVFXs do.
                vfx = rootManager.VfxManager.GetInstance(filename, releaseMode);
                vfx.Name = "mc_instance";
                vfx.UniformScale = scale;
                vfx.Loop = loop;
                vfx.X = posX;
                vfx.Y = posY;
                mc_vfxHolder.AddChild(vfx);
                // Tracking the instance here is what lets ReleaseVFXs free it later.
                list_vfxInstances.Add(vfx);
            }

            return vfx;
        }

        /// <summary>
        /// Does nothing off stage, so the instance then stays in list_vfxInstances and in
        /// mc_vfxHolder.
        /// </summary>
        public void ReleaseVFX(VFX vfx)
        {
            if (Stage != null)
            {
                var rootManager = ((RootManager)Stage.GetChildByName(Global.RootName));
                rootManager.VfxManager.ReleaseInstance(vfx);
                list_vfxInstances.Remove(vfx);
                mc_vfxHolder.RemoveChild(vfx);
            }
        }

        /// <summary>
        /// Returns every tracked instance to the pool and empties both the list and the holder; off
        /// stage, or without a root manager, it leaves all of them in place.
        /// </summary>
        public void ReleaseVFXs()
        {
            if (Stage != null)
            {
                var rootManager = ((RootManager)Stage.GetChildByName(Global.RootName));
                if (rootManager != null)
                {
                    foreach (VFX vfx in list_vfxInstances)
                    {
                        rootManager.VfxManager.ReleaseInstance(vfx);
                    }
                    list_vfxInstances.Clear();
                    mc_vfxHolder.RemoveAllChildren();
                }
            }
        }

        /// <summary>
        /// Runs at the end of the completion animation. It marks the rewards claimed and redraws
        /// first, then shows given rewards if there are any, and otherwise offers the inbox for
        /// mailed rewards. Subclasses may override it.
        /// </summary>
        protected virtual void CompleteAnimationFinished()
        {
            var rootManager = (RootManager)Stage?.GetChildByName(Global.RootName);
            // Done before the root manager check, so the tile switches to its claimed look even if
            // the root manager cannot be found.
            this.Rewards.Claimed = true;
            this.RefreshDisplay();

            if (null == rootManager)
            {
                return;
            }

            // Turns stage input back on if something disabled it during the claim, and re-enables
            // input for child objects as well.
            if (!Stage.MouseEnabled)
            {
                Stage.MouseEnabled = true;
                Stage.MouseChildren = true;
            }

            InventoryBridge inventoryBridge = rootManager.GetBridge<InventoryBridge>();

            // Given rewards take priority: after they are shown the method returns, so the
            // mailed-reward alert is not shown in the same pass and ClaimedMailedRewards stays as
            // it is.
            if (ClaimedGivenRewards != null && ClaimedGivenRewards.Count > 0)
            {
                List<RewardVO> rewards = new List<RewardVO>();
                foreach (LevelRewardData reward in ClaimedGivenRewards)
                {
                    RewardVO rewardVo = new RewardVO(reward, inventoryBridge);
                    rewards.Add(rewardVo);
                }

                if (rewards.Count > 0)
                {
                    // The fullscreen Rewards menu receives this.RewardVos, the tile's preview
                    // list, rather than the converted response list; otherwise only the first
                    // converted reward is animated in place.
                    if (CheckIfFullscreenClaim(rewards))
                    {
                        rootManager.MenuStack.Push(typeof(Rewards), new RewardsParams(this.RewardVos));
                    }
                    else
                    {
                        PlayRewardAnimation(rewards);
                    }
                    ClaimedGivenRewards = null;
                    return;
                }
            }

            // The alert offers a jump to the inbox; InboxConfirmationHandler acts only on Confirm.
            if (ClaimedMailedRewards != null && ClaimedMailedRewards.Count > 0)
            {
                ClaimedMailedRewards = null;
                rootManager.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_transaction_success", "menu.main_btn_inbox", "menu.common_btn_cancel", InboxConfirmationHandler, true, false);
            }
        }

        /// <summary>
        /// Pushes the Inbox menu only when the player confirms and the root manager is found.
        /// </summary>
        private void InboxConfirmationHandler(object sender, PopUpAnswer args)
        {
            var rootManager = (RootManager)Stage.GetChildByName(Global.RootName);
            if (args.Action == PopUpAnswer.PopUpAction.Confirm && rootManager != null)
            {
                rootManager?.MenuStack.Push(typeof(Inbox.Inbox), null);
            }
        }

        /// <summary>
        /// The result depends only on RewardVos: true as soon as any entry is flagged
        /// IsFullScreenClaim, and false for an empty list.
        /// </summary>
        private bool CheckIfFullscreenClaim(List<RewardVO> rewards)
        {
            foreach (RewardVO reward in RewardVos)
            {
                if (reward.IsFullScreenClaim)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the whole tile from IsLastRow, IsLastColumn, Rewards and RewardVos, so it can
        /// be called again after any of them change; Rewards must not be null.
        /// </summary>
        internal void RefreshDisplay()
        {
            // Corner tile: orange frame with both arrows. A tile in only the last row or only the
            // last column gets a purple frame and a single arrow, and a normal tile keeps its
            // current frame with no arrows.
            if (this.IsLastRow && this.IsLastColumn)
            {
                mc_background.LoadBitmap(Assets.menuMonetization.bingo_frame_orange);
                mc_leftArrow.LoadBitmap(Assets.menuMonetization.bingo_arrow_orange);
                mc_topArrow.LoadBitmap(Assets.menuMonetization.bingo_arrow_orange);

                mc_leftArrow.Visible = true;
                mc_topArrow.Visible = true;
            }
            else if (this.IsLastRow)
            {
                mc_background.LoadBitmap(Assets.menuMonetization.bingo_frame_purple);
                mc_leftArrow.LoadBitmap(Assets.menuMonetization.bingo_arrow_purple);
                mc_topArrow.LoadBitmap(Assets.menuMonetization.bingo_arrow_purple);

                mc_leftArrow.Visible = false;
                mc_topArrow.Visible = true;
            }
            else if (this.IsLastColumn)
            {
                mc_background.LoadBitmap(Assets.menuMonetization.bingo_frame_purple);
                mc_leftArrow.LoadBitmap(Assets.menuMonetization.bingo_arrow_purple);
                mc_topArrow.LoadBitmap(Assets.menuMonetization.bingo_arrow_purple);

                mc_leftArrow.Visible = true;
                mc_topArrow.Visible = false;
            }
            else
            {
                mc_leftArrow.Visible = false;
                mc_topArrow.Visible = false;
            }

            // Reward tiles never show mission text or the go area; their reward stays visible
            // until claimed, even before it is completed.
            if (this.IsLastRow || this.IsLastColumn)
            {
                this.mc_rewardHolder.Visible = !this.Rewards.Claimed;
                this.tf_progress.Visible = false;
                this.tf_desc.Visible = false;
                this.btn_go.Visible = false;

                // An unfinished reward tile moves the icon 25 to the right and puts a large
                // left-aligned amount beside it at 150,87 in 70pt; once completed, the amount is
                // centred under the icon at 0,135 in 50pt.
                this.mc_rewardHolder.X = this.Rewards.Completed ? 0 : 25;
                this.tf_rewardAmount.Align = this.Rewards.Completed ? TextFormatAlign.Center : TextFormatAlign.Left;
                this.tf_rewardAmount.X = this.Rewards.Completed ? 0 : 150;
                this.tf_rewardAmount.Y = this.Rewards.Completed ? 135 : 87;
                this.tf_rewardAmount.FontSize = this.Rewards.Completed ? 50 : 70;
            }
            else
            {
                // A mission tile shows its reward only in the completed-but-unclaimed window;
                // before that it shows progress and the description.
                this.mc_rewardHolder.Visible = !this.Rewards.Claimed && this.Rewards.Completed;
                // Missing ItemVO counts fall back to 0, so a tile with no mission shows "0/0"; a
                // mission at 3 of 10 shows "3/10".
                this.tf_progress.Text = $"{this.ItemVO?.CurrentCount ?? 0}/{this.ItemVO?.GoalCount ?? 0}";
                this.tf_progress.Visible = !this.Rewards.Claimed && !this.Rewards.Completed;
                this.tf_desc.Visible = !this.Rewards.Completed && !this.Rewards.Claimed;
                this.tf_desc.Text = LocalizationManager.ParseStringID(this.ItemVO?.DescriptionStrId ?? "", this.ItemVO?.GoalCount ?? 0);
                this.btn_go.Visible = !this.Rewards.Completed && !this.Rewards.Claimed;

                this.mc_rewardHolder.X = 0;
                this.tf_rewardAmount.Align = TextFormatAlign.Center;
                this.tf_rewardAmount.X = 0;
                this.tf_rewardAmount.Y = 135;
                this.tf_rewardAmount.FontSize = 50;
            }

            // The amount text comes only from the first reward and is empty when RewardVos is
            // empty.
            this.tf_rewardAmount.Text = this.RewardVos.Count > 0 ? TextUtilities.FormatNumber(this.RewardVos.ElementAtOrDefault(0).Amount, 4, 2, 1) : "";

            // Chooses how the first reward is drawn: a fixed loaded image for common currencies
            // and XP, a currency icon path looked up by reward Id for stones, shards, essence and
            // unknown types, and dedicated portrait or gear views for champions, outfits, champion
            // shards and gear.
            if (this.RewardVos.Count > 0)
            {
                switch (this.RewardVos.ElementAtOrDefault(0).Type)
                {
                    case RewardType.PvpCurrency:
                        mc_rewardIcon.ImagePath = Assets._loaded.Pvp;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.Energy:
                        mc_rewardIcon.ImagePath = Assets._loaded.Energy;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.EnergyPVP:
                        mc_rewardIcon.ImagePath = Assets._loaded.EnergyPVP;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.Hard:
                        mc_rewardIcon.ImagePath = Assets._loaded.icon_hard;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.Soft:
                        mc_rewardIcon.ImagePath = Assets._loaded.icon_soft;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.GuildCurrency:
                        mc_rewardIcon.ImagePath = Assets._loaded.GuildCurrency_small;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.PlayerXP:
                    case RewardType.XpBoost:
                        mc_rewardIcon.ImagePath = Assets._loaded.icon_doubleXP;
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.SummoningStone:
                    case RewardType.RareStone:
                    case RewardType.LegendaryStone:
                    case RewardType.FireStone:
                    case RewardType.WaterStone:
                    case RewardType.NatureStone:
                    case RewardType.LightDarkStone:
                        // Each stone type builds its path from the reward Id, so the icon follows
                        // the exact currency rather than the type.
                        mc_rewardIcon.ImagePath = "_loaded/" + CurrencyData.GetCurrencyIconPath(this.RewardVos.ElementAtOrDefault(0).Id);
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.Shard:
                        mc_rewardIcon.ImagePath = "_loaded/" + CurrencyData.GetCurrencyIconPath(this.RewardVos.ElementAtOrDefault(0).Id);
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.Essence:
                        mc_rewardIcon.ImagePath = "_loaded/" + CurrencyData.GetCurrencyIconPath(this.RewardVos.ElementAtOrDefault(0).Id);
                        mc_rewardIcon.Visible = true;
                        break;
                    case RewardType.ChampionOutfit:
                        mc_championOutfitPortrait.HeroId = this.RewardVos.ElementAtOrDefault(0).ChampionVO.HeroID;
                        mc_championOutfitPortrait.Visible = true;
                        break;
                    // Champion rewards and gear hide the generic icon and show their own view.
                    case RewardType.Champion:
                        mc_portrait.ChampionVO = this.RewardVos.ElementAtOrDefault(0).ChampionVO;
                        mc_rewardIcon.Visible = false;
                        mc_portrait.Visible = true;
                        break;
                    case RewardType.ChampionShards:
                        mc_championShardPortrait.HeroId = this.RewardVos.ElementAtOrDefault(0).Id;
                        mc_championShardPortrait.Visible = true;
                        mc_rewardIcon.Visible = false;
                        break;
                    case RewardType.Gear:
                        mc_gearItem.GearVO = this.RewardVos.ElementAtOrDefault(0).GearVO;
                        mc_gearItem.Visible = true;
                        mc_rewardIcon.Visible = false;
                        break;
                    default:
                        mc_rewardIcon.Visible = true;
                        mc_rewardIcon.ImagePath = "_loaded/" + CurrencyData.GetCurrencyIconPath(this.RewardVos.ElementAtOrDefault(0).Id);
                        break;
                }
            }

            // Exactly one state shows here: the claim button while completed but unclaimed, and
            // the completed banner once claimed.
            this.mc_claimHolder.Visible = !this.Rewards.Claimed && this.Rewards.Completed;
            this.mc_completeHolder.Visible = this.Rewards.Claimed;
        }

        /// <summary>
        /// Animates only the first given reward, placed at 210,90 on the tile and left as a child
        /// of the tile after it plays.
        /// </summary>
        private void PlayRewardAnimation(List<RewardVO> rewards)
        {
            SimpleReward reward = new SimpleReward(rewards.ElementAtOrDefault(0), 1f, 50);

            reward.X = 210;
            reward.Y = 90;
            reward.AssetReward.AmountField.Width = 120;
            // The amount field is limited to 120 wide and squeezes horizontally to fit longer
            // numbers; its filters are removed.
            reward.AssetReward.AmountField.AntiSpillType = AntiSpillType.ScaleX;
            reward.AssetReward.AmountField.Filters = new Filter[0];

            AddChild(reward);
            reward.PlayAnimation();
        }

        /// <summary>
        /// Sends ItemVO to the quest bridge's mission redirection; only reachable while btn_go is
        /// visible, on active mission tiles.
        /// </summary>
        private void GoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var rootManager = (RootManager)Stage.GetChildByName(Global.RootName);
            rootManager.GetBridge<QuestBridge>().MissionRedirection(this.ItemVO, true);
        }

        /// <summary>
        /// Finds the root through DisplayObjectUtilities rather than the stage, and needs ItemVO
        /// for the achievement type and id.
        /// </summary>
        private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var root = DisplayObjectUtilities.GetRoot(this);
            if (root != null && ItemVO != null)
            {
                root.GetControl<Throbber>().TransactionBegin("DebugCompleteAchievement");
                root.GetBridge<ChallengeBridge>().DebugCompleteAchievement(ItemVO.AchievementType, ItemVO.Id, DebugCompleteAchievementCallback);
            }
        }

        /// <summary>
        /// Closes the debug transaction and asks quest listeners to refresh their data whatever the
        /// response status, so the grid reloads with the new progress.
        /// </summary>
        private void DebugCompleteAchievementCallback(UserInterfaceRequestResponse obj)
        {
            var root = DisplayObjectUtilities.GetRoot(this);
            if (root != null)
            {
                root.GetControl<Throbber>().TransactionEnd("DebugCompleteAchievement");
                root.GetBridge<QuestBridge>().DispatchEvent(this, QuestEventType.RefreshData);
            }
        }
    }
}
