/*
 * Shows one roadmap goal as a tappable card, built on the ChallengeItem base. RefreshDisplay sets
 * the layout, labels, buttons, effects and reward icon from ItemVO and RawData. Tapping the card
 * or the start button raises OnStartBtnTouchEnd. A claim or cheat-complete request shows a
 * throbber transaction, waits for its callback, then refreshes and raises OnClaimed. Touch
 * handlers are attached only while the card is on stage. SetFastValue, GetFastValue and czu map
 * the fields in this class to integer tokens and pass deeper levels on to the base class.
 */
using Game;
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Challenge.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal
{
    internal class RoadmapGoalItem : ChallengeItem, IFastAccess
    {
        /// <summary>
        /// Full-card touch target; tapping it runs RoadmapGoalItemTouchEndHandler while the card is
        /// on stage.
        /// </summary>
        private Sprite mc_hitArea;
        /// <summary>
        /// Raised with this card when the card or the start button is tapped; a null value means
        /// nobody listens.
        /// </summary>
        public Action<RoadmapGoalItem> OnStartBtnTouchEnd;
        /// <summary>
        /// Raised after a successful claim and after a cheat completion comes back, once the card
        /// has been redrawn.
        /// </summary>
        public Action<RoadmapGoalItem> OnClaimed;
        
        /// <summary>
        /// Cheat button that completes the goal on the server; RefreshDisplay shows it only when
        /// the profile allows cheat menus and the goal is neither completed nor claimed.
        /// </summary>
        public UserInterface.Controls.CommonButtons.PlaceholderButton btn_debugComplete;

        /// <summary>
        /// Lazily built map from field keys to the tokens used by SetFastValue and GetFastValue;
        /// shared by every instance.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Effect played over a locked special goal; it is checked against list_vfxInstances so it
        /// is not started twice and is released once the goal stops being locked.
        /// </summary>
        private VFX _lockedVfx;

        /// <summary>
        /// Goal record that supplies the title and description extras and whose state is set to
        /// Claimed after a successful claim; RefreshDisplay reads it without a null check, so it
        /// must be set before the first refresh with an ItemVO.
        /// </summary>
        public GoalData RawData { get; set; }
        /// <summary>
        /// Builds the cheat button and the hit area, then hooks the stage events that attach and
        /// detach their touch handlers.
        /// </summary>
        public RoadmapGoalItem()
        {
            btn_debugComplete = new UserInterface.Controls.CommonButtons.PlaceholderButton(160, 115, 13853440, 40);
            btn_debugComplete.Name = "btn_debugComplete";
            btn_debugComplete.X = 15;
            btn_debugComplete.Y = 5;
            btn_debugComplete.Label = "Complete";
            btn_debugComplete.Visible = false;
            btn_debugComplete.ScaleX = 0.5f;
            btn_debugComplete.ScaleY = 0.5f;
            btn_debugComplete.Visible = false;
            AddChild(btn_debugComplete);

            // A 411 by 404 rectangle covering the card, with alpha kept just above zero so it is
            // near invisible.
            mc_hitArea = Draw.DrawRectangle(0, 0, 411, 404, 0);
            mc_hitArea.Name = "mc_hitArea";
            mc_hitArea.Alpha = 0.00001f;
            // Inserted at the reward holder's current index, so the reward holder and anything
            // above it stay over the hit area.
            this.mc_content.AddChildAt(mc_hitArea, this.mc_content.GetChildIndex(this.mc_rewardHolder));

            // Touch handlers are wired only between these two events, so a card taken off stage
            // holds no touch subscriptions and adding it again does not double them.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        /// <summary>
        /// Redraws the whole card from ItemVO; with a null ItemVO nothing changes except the stored
        /// root. Each call resets positions, visibility and alpha first, so one card can move
        /// between locked, ready, in progress, completed and claimed without leftovers.
        /// </summary>
        public override void RefreshDisplay(RootManager root = null)
        {
            // A null argument keeps the root from an earlier call, so callbacks can pass rootClass
            // back in.
            if (root != null)
            {
                rootClass = root;
            }

            if (ItemVO != null)
            {
                if (rootClass != null)
                {
                    // Without a root there is no profile to read the cheat flag from, so the
                    // button stays hidden.
                    btn_debugComplete.Visible = rootClass.Profile.ShowCheatMenus && this.ItemVO != null && !ItemVO.IsClaimed && !ItemVO.IsCompleted;
                }
                else
                {
                    btn_debugComplete.Visible = false;
                }
                
                
                if (mc_pulse != null)
                {
                    this.mc_pulse.Visible = false;
                }

                this.mc_content.Alpha = 1;
                mc_background.Bitmap.X = 0;
                mc_background.Bitmap.Y = 0;
                mc_background.X = 10;
                tf_desc.X = 20;
                tf_desc.Width = 395;
                tf_desc.Height = 250;
                tf_desc.Y = 132;
                this.mc_background.Img = menuPathToGlory.path_goals_frame_mission;
                this.mc_locked.LoadBitmap(menuMissions.mission_icon_locked_blue);
                this.mc_glow.LoadBitmap(menuMissions.mission_item_glow_blue);
                tf_desc.TextColor = 9869556;
                tf_count.TextColor = 15396086;
                tf_count.Y = 195;
                // The goal number is one-based: Index 0 shows as goal 1.
                tf_count.StringID = LocalizationManager.ParseStringID("achievements.common_goal_number", Index + 1);
                // The count is hidden for goals with no title string and for claimed goals.
                tf_count.Visible = !string.IsNullOrEmpty(RawData.StringIdTitle) && !ItemVO.IsClaimed;
                // Only the first and last description extras are passed in. With one extra, both
                // arguments are that same value; with none, both are the default value.
                var strDesc = LocalizationManager.ParseStringID(ItemVO.DescriptionStrId, RawData.StringIdDescExtras.FirstOrDefault(),
                    RawData.StringIdDescExtras.LastOrDefault());
                tf_desc.Text = strDesc;

                // Start is offered only for goals that are ready and not yet completed.
                btn_start.Visible = ItemVO.IsReady && !ItemVO.IsCompleted;
                btn_start.Y = 350;
                // Any language other than English gets smaller description text, tighter leading
                // and a raised count; Arabic also gets a larger start button label.
                if (LocalizationManager.CurrentLanguage.LanguageCode != LanguageInfo.English.LanguageCode)
                {
                    tf_desc.Leading = -8;
                    tf_desc.FontSize = 26;
                    tf_count.FontSize = 40;
                    tf_count.Y = 190;
                    if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
                    {
                        this.btn_start.Textfield.FontSize = 40;
                    }
                }

                // Claim is offered only between completion and claiming.
                btn_claim.Visible = this.ItemVO.IsCompleted && !this.ItemVO.IsClaimed;

                // Claimed rewards are dimmed to half alpha.
                this.mc_rewardHolder.Alpha = this.ItemVO.IsCompleted && this.ItemVO.IsClaimed ? 0.5f : 1f;

                // The claim effect needs rootClass's VFX manager, so this branch reads rootClass.
                if (btn_claim.Visible)
                {
                    btn_claim.VfxManager = rootClass.VfxManager;
                    btn_claim.PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_button_claim.bdae", 0, -20, 230, 0, 0, null);
                }
                else
                {
                    btn_claim.ReleaseVFX();
                }

                HasNews = false;
                // Both complete icons follow one rule, and the description is hidden whenever they
                // show.
                mc_completeIcon1.Visible = ItemVO.IsCompleted && ItemVO.IsClaimed;
                mc_completeIcon2.Visible = mc_completeIcon1.Visible;
                tf_desc.Visible = !mc_completeIcon1.Visible;

                // Filters and the lock and glow state are reset here because only some branches
                // below set them.
                tf_label.Filters = new Filter[] {};
                this.mc_locked.Visible = false;
                this.mc_glow.Visible = true;

                // Label state: in progress shows a fixed text unless claim is visible; claimed
                // shows the completed string with a glow and hides the item glow; locked hides the
                // label and dims the content; any other state hides the label.
                if (this.ItemVO.IsInProgress)
                {
                    this.tf_label.Visible = !btn_claim.Visible;
                    tf_label.Text = "!In Progress";
                }
                else if (ItemVO.IsCompleted && ItemVO.IsClaimed)
                {
                    this.tf_label.Visible = !btn_claim.Visible && !btn_start.Visible;
                    tf_label.StringID = "menu.missions_completed";
                    tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x6635AFE5), 25, 25, 3) };
                    this.mc_glow.Visible = false;
                }
                else if (!ItemVO.IsCompleted && !ItemVO.IsReady && !ItemVO.IsInProgress)
                {
                    this.tf_label.Visible = false;
                    tf_label.Text = "";
                    this.mc_content.Alpha = 0.25f;
                    this.mc_locked.Visible = true;

                    // Only special goals get the locked effect, and only when it is not already
                    // playing.
                    if (ItemVO.IsSpecial && !list_vfxInstances.Contains(_lockedVfx))
                    {
                        _lockedVfx = this.PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_final_locked.bdae", 214, 207, 117);
                    }
                }
                else
                {
                    this.tf_label.Visible = false;
                }

                // The locked effect is released once the goal is no longer a locked special goal.
                if (list_vfxInstances.Contains(_lockedVfx) && !(ItemVO.IsSpecial && this.mc_locked.Visible))
                {
                    this.ReleaseVFX(_lockedVfx);
                }

                // All reward visuals are hidden first; at most one of them is shown again below,
                // so a reward type change leaves no stale portrait or icon.
                this.mc_portrait.Visible = false;
                this.mc_gearItem.Visible = false;
                this.mc_rewardIcon.Visible = false;
                this.mc_championShardPortrait.Visible = false;
                this.tf_rewardAmount.Visible = true;
                // With no rewards the reward area stays empty, and Rewards[0] is never read.
                if (ItemVO.Rewards.Count > 0)
                {
                    // A non-empty RepresentIcon overrides the per-type icon chosen from the first
                    // reward.
                    if (ItemVO.RepresentIcon != null && ItemVO.RepresentIcon.Length > 0)
                    {
                        this.mc_rewardIcon.Img = ItemVO.RepresentIcon;
                        this.mc_rewardIcon.Visible = true;
                        this.mc_rewardIcon.Bitmap.Width = 160;
                        this.mc_rewardIcon.Bitmap.Height = 160;
                        this.mc_rewardIcon.Center();
                        this.mc_rewardIcon.Bitmap.Height = 162;
                    }
                    else
                    {
                        // Only the first reward picks the icon; each case sets its own image size
                        // and small offset after centring.
                        switch (ItemVO.Rewards[0].Type)
                        {
                            case RewardType.PvpCurrency:
                                mc_rewardIcon.Img = _loaded.Pvp;
                                mc_rewardIcon.Bitmap.Width = 145;
                                mc_rewardIcon.Bitmap.Height = 145;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Bitmap.Y += 2;
                                this.mc_rewardIcon.Visible = true;
                                break;
                            case RewardType.EnergyPVP:
                            case RewardType.Energy:
                                mc_rewardIcon.Img = ItemVO.Rewards[0].IconPath;
                                this.mc_rewardIcon.Visible = true;
                                this.mc_rewardIcon.Bitmap.Width = 120;
                                this.mc_rewardIcon.Bitmap.Height = 120;
                                this.mc_rewardIcon.Center();
                                break;
                            case RewardType.Hard:
                                mc_rewardIcon.Img = _loaded.icon_hard;
                                this.mc_rewardIcon.Visible = true;
                                this.mc_rewardIcon.Bitmap.Width = 160;
                                this.mc_rewardIcon.Bitmap.Height = 160;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Bitmap.Y -= 4;
                                break;
                            case RewardType.Soft:
                                mc_rewardIcon.Img = _loaded.icon_soft;
                                mc_rewardIcon.Bitmap.Width = 145;
                                mc_rewardIcon.Bitmap.Height = 145;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Bitmap.X -= 2;
                                this.mc_rewardIcon.Bitmap.Y -= 2;
                                this.mc_rewardIcon.Visible = true;
                                break;
                            case RewardType.GuildCurrency:
                                mc_rewardIcon.Img = _loaded.GuildCurrency_small;
                                mc_rewardIcon.Bitmap.Width = 145;
                                mc_rewardIcon.Bitmap.Height = 145;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Bitmap.X -= 2;
                                this.mc_rewardIcon.Bitmap.Y -= 2;
                                this.mc_rewardIcon.Visible = true;
                                break;
                            case RewardType.PlayerXP:
                                mc_rewardIcon.Img = _loaded.icon_doubleXP;
                                this.mc_rewardIcon.Visible = true;
                                this.mc_rewardIcon.Bitmap.Width = 160;
                                this.mc_rewardIcon.Bitmap.Height = 160;
                                this.mc_rewardIcon.Center();
                                break;
                            // All listed stone types share one path lookup by reward id and one
                            // 170 pixel size.
                            case RewardType.FireStone:
                            case RewardType.WaterStone:
                            case RewardType.LegendaryStone:
                            case RewardType.SummoningStone:
                            case RewardType.NatureStone:
                            case RewardType.RareStone:
                            case RewardType.LightDarkStone:
                                mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
                                mc_rewardIcon.Bitmap.Width = 170;
                                mc_rewardIcon.Bitmap.Height = 170;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Visible = true;
                                break;
                            case RewardType.Shard:
                                mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
                                mc_rewardIcon.Bitmap.Width = 150;
                                mc_rewardIcon.Bitmap.Height = 150;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Visible = true;
                                break;
                            case RewardType.Essence:
                                mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
                                mc_rewardIcon.Bitmap.Width = 132;
                                mc_rewardIcon.Bitmap.Height = 132;
                                this.mc_rewardIcon.Center();
                                this.mc_rewardIcon.Bitmap.Y += 3;
                                this.mc_rewardIcon.Visible = true;
                                break;
                            // Champion, champion shard and gear rewards use their own display
                            // objects instead of mc_rewardIcon.
                            case RewardType.Champion:
                                mc_portrait.ChampionVO = ItemVO.Rewards[0].ChampionVO;
                                mc_portrait.Visible = true;
                                break;
                            case RewardType.ChampionShards:
                                this.mc_championShardPortrait.HeroId = ItemVO.Rewards[0].Id;
                                this.mc_championShardPortrait.Visible = true;
                                this.mc_rewardIcon.Visible = false;
                                break;
                            case RewardType.Gear:
                                this.mc_gearItem.GearVO = ItemVO.Rewards[0].GearVO;
                                this.mc_gearItem.Visible = true;
                                break;
                            // Unknown types show mc_rewardIcon at 160 pixels without setting an
                            // image.
                            default:
                                this.mc_rewardIcon.Visible = true;
                                this.mc_rewardIcon.Bitmap.Width = 160;
                                this.mc_rewardIcon.Bitmap.Height = 160;
                                this.mc_rewardIcon.Center();
                                break;
                        }
                    }

                    // RepresentRewardAmount wins when positive; otherwise the first reward's
                    // amount is shown, both prefixed with a plus sign.
                    if (ItemVO.RepresentRewardAmount > 0)
                    {
                        this.tf_rewardAmount.Text = "+" + TextUtilities.FormatNumber(ItemVO.RepresentRewardAmount, 4, 2, 1);
                    }
                    else
                    {
                        this.tf_rewardAmount.Text = "+" + TextUtilities.FormatNumber(ItemVO.Rewards[0].Amount, 4, 2, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the same callback as tapping the card, then stops the touch event so it goes no
        /// further.
        /// </summary>
        protected override void StartBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (OnStartBtnTouchEnd != null)
            {
                OnStartBtnTouchEnd(this);
            }
            touchEvent.StopImmediatePropaggation();
        }

        /// <summary>
        /// Tapping anywhere on the card plays the confirm sound when a root is found, then raises
        /// OnStartBtnTouchEnd.
        /// </summary>
        void RoadmapGoalItemTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var root = this.GetRoot();
            if (root != null)
            {
                root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            }
            if (OnStartBtnTouchEnd != null)
            {
                OnStartBtnTouchEnd(this);
            }
        }

        /// <summary>
        /// Attaches the cheat button and hit area touch handlers; RemovedFromStageHandler detaches
        /// the same two.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            btn_debugComplete.TouchEnd += DebugCompleteTouchEndHandler;
            mc_hitArea.TouchEnd += RoadmapGoalItemTouchEndHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            btn_debugComplete.TouchEnd -= DebugCompleteTouchEndHandler;
            mc_hitArea.TouchEnd -= RoadmapGoalItemTouchEndHandler;
        }
        
        
        
        /// <summary>
        /// Opens a blocking throbber transaction and asks the challenge bridge to complete this
        /// goal; the callback must end the transaction under the same name.
        /// </summary>
        private void DebugCompleteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var root = this.GetRoot();
            if (root != null && ItemVO != null)
            {
                root.GetControl<Throbber>().TransactionBegin("DebugCompleteAchievement",null,true);
                root.GetBridge<ChallengeBridge>().DebugCompleteAchievement(AchievementType.Goal,
                    ItemVO.Id, DebugCompleteAchievementCallback);
            }
        }

        /// <summary>
        /// Ends the throbber transaction, then marks the goal completed on the local ItemVO without
        /// reading the response, redraws and raises OnClaimed; if no root is found, none of this
        /// runs.
        /// </summary>
        private void DebugCompleteAchievementCallback(UserInterfaceRequestResponse obj)
        {
            var root = this.GetRoot();
            if (root != null)
            {
                root.GetControl<Throbber>().TransactionEnd("DebugCompleteAchievement");
                ItemVO.IsCompleted = true;
                RefreshDisplay(rootClass);
                if (OnClaimed != null)
                {
                    OnClaimed(this);
                }
            }
        }

        /// <summary>
        /// Sends a claim only when the card is on stage and the goal is completed but not claimed;
        /// the root is looked up by name on the stage.
        /// </summary>
        protected override void ClaimRewardRequest()
        {
            if (ItemVO == null || this.Stage == null)
                return;
            if (ItemVO.IsCompleted && !ItemVO.IsClaimed)
            {
                RootManager root = (RootManager)Stage.GetChildByName(Global.RootName);
                // The transaction name here is the one the response path is expected to close.
                root.GetControl<Throbber>().TransactionBegin("ChallengeClaimReward", null, true);
                root.Profile.ClaimAchievement(AchievementType.Goal, ItemVO.Id, OnClaimHandler);
            }
        }

        /// <summary>
        /// Runs the base handling first; on success only, it marks RawData claimed, redraws and
        /// raises OnClaimed.
        /// </summary>
        protected override void OnClaimHandler(UserInterfaceRequestResponse response)
        {
            base.OnClaimHandler(response);
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                this.RawData.state = AchievementState.State.Claimed;
                RefreshDisplay(rootClass);
                if (OnClaimed != null)
                {
                    OnClaimed(this);
                }
            }
        }
        /// <summary>
        /// Writes one field chosen by token. A nonzero level is passed to the base class with level
        /// minus one, so level 0 always means this class.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            // Tokens 1 to 5 match the numbers in czu's map; each cast fails on a value of the
            // wrong type.
            switch (token)
            {
                case 1:
                    mc_hitArea = (Sprite)value;
                    break;
                case 2:
                    OnStartBtnTouchEnd = (Action<RoadmapGoalItem>)value;
                    break;
                case 3:
                    OnClaimed = (Action<RoadmapGoalItem>)value;
                    break;
                case 4:
                    btn_debugComplete = (UserInterface.Controls.CommonButtons.PlaceholderButton)value;
                    break;
                case 5:
                    RawData = (GoalData)value;
                    break;
                // Any other token at this level throws FastAccessException.
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads a field by token, using the same level forwarding and token numbers as
        /// SetFastValue.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return mc_hitArea;
                case 2:
                    return OnStartBtnTouchEnd;
                case 3:
                    return OnClaimed;
                case 4:
                    return btn_debugComplete;
                case 5:
                    return RawData;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized, so concurrent callers cannot both build the shared map.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int czu(FastTokenKey fastTokenKey, int level)
        {
            // The map is built once, on first call, with one entry for each of the five fields.
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(5)
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.RoadmapGoalItem", "mc_hitArea"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.RoadmapGoalItem", "OnStartBtnTouchEnd"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.RoadmapGoalItem", "OnClaimed"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.RoadmapGoalItem", "btn_debugComplete"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.RoadmapGoalItem", "RawData"), 5},
                };
            }

            int num;
            // A key not listed here is passed on through __FastMethod with level plus one.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out num))
            {
                num = __FastMethod(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes in the top byte: token 3 at level 2 gives 3 | (2 << 24) =
                // 33554435, while level 0 leaves the bare token.
                num |= (level << 24);
            }

            return num;
        }
    }
}
