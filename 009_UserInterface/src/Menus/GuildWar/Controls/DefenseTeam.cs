/*
 * Builds a guild-war defense team panel with a fixed layout: a frame, a title label, a portrait
 * list of the team, a battle rating and a leader-trait area. It then keeps the chosen leader, the
 * leader count and the rating in step as champions are added or removed. AddChampionToTeam and
 * RemoveChampionFromTeam change the list and adjust DefenseTeamLeaderIndex and TotalLeaders, then
 * call RefreshLeaderSkill. That method updates the trait text and the leader button, recomputes
 * the rating and invokes RefreshMethod. Portraits read DefenseTeamLeaderIndex only when the list
 * draws them, so code that changes the leader without touching a portrait directly redisplays the
 * list. Tapping the leader button hands the team to the gameplay bridge, whose callback sets the
 * new leader.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Managers;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation.Easing;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Gameplay;

namespace UserInterface.Menus.GuildWar.Controls
{
    internal class DefenseTeam : ContainerBase
    {
        /// <summary>
        /// Parameterless callback type that RefreshLeaderSkill invokes as its last step.
        /// </summary>
        public delegate void RefreshDelegate();

        protected BitmapBase mc_bg;

        protected BitmapBase mc_separator;

        private TeamLoadoutList list_Team;

        protected Sprite mc_leaderHolder;

        private SimpleButton btn_leader;

        private TextBase tf_leaderSkillLabel;

        private TextBase tf_leaderSkillValue;

        private TextBase tf_TeamLabel;

        protected BattleRating mc_BattleRating;

        /// <summary>
        /// Index into list_Team.Champions, not into the displayed items; -1 means the team has no
        /// leader.
        /// </summary>
        public int DefenseTeamLeaderIndex { get; set; } = -1;
        /// <summary>
        /// Reads and writes go straight to the BattleRating control, so no separate copy of the
        /// value is kept here.
        /// </summary>
        public int TeamBattleRating
        {
            get => mc_BattleRating.BattleRatingAmount;
            set => mc_BattleRating.BattleRatingAmount = value;
        }
        /// <summary>
        /// Set by the owner and cleared when the panel leaves the stage, so it may be null when
        /// RefreshLeaderSkill runs.
        /// </summary>
        public RefreshDelegate RefreshMethod { get; set; }
        public Dictionary<int, int> Team_selectedIndexes { get; set; }
        public TeamLoadoutList TeamLoadouot => list_Team;
        public TextBase LabelAsset => tf_TeamLabel;
        public SimpleButton LeaderButton => btn_leader;
        public bool ShowDefenseIcon { get; set; }
        public float TeamScale { get; set; } = 0.8f;
        /// <summary>
        /// Recounted only when the champion being added or removed has a leader skill, so other
        /// changes leave it as it was.
        /// </summary>
        public int TotalLeaders { get; private set; }

        /// <summary>
        /// All positions are relative to this container. The leader button, the trait label and the
        /// trait text sit inside mc_leaderHolder, so moving the holder moves all three together.
        /// </summary>
        public DefenseTeam()
        {
            mc_bg = new BitmapBase(Assets.menuGuildwars.guildwars_defense_defenseFrame)
            {
                Name = "mc_bg",
                X = -175f,
                Y = -125f
            };
            AddChild(mc_bg);
            tf_TeamLabel = new TextBase
            {
                Name = "tf_TeamLabel",
                Width = 400f,
                X = -655f,
                Y = 5f,
                Align = TextFormatAlign.Center,
                FontName = "BebasNeue",
                FontSize = 55,
                TextColor = 9869556u,
                UseDefaultShadow = false,
                IsUpperCase = true,
                StringID = "menu.common_leader_trait"
            };
            AddChild(tf_TeamLabel);
            // Every list slot is a TeamSelectionChampionPortrait that DefenseTeamItemDataHandler
            // fills, which is what makes the cast in that handler hold.
            list_Team = new TeamLoadoutList(typeof(TeamSelectionChampionPortrait))
            {
                Name = "list_Team",
                Type = LoadoutTypes.GuildwarDefense,
                X = -23f,
                Y = -27f,
                ItemDataMethod = DefenseTeamItemDataHandler
            };
            AddChild(list_Team);
            mc_BattleRating = new BattleRating
            {
                Name = "mc_BattleRating",
                ScaleY = 0.75f,
                ScaleX = 0.75f,
                X = 500f,
                Y = -125f
            };
            AddChild(mc_BattleRating);
            mc_leaderHolder = new Sprite
            {
                Name = "mc_leaderHolder",
                X = -130f,
                Y = 35f
            };
            AddChild(mc_leaderHolder);
            tf_leaderSkillValue = new TextBase
            {
                Name = "tf_leaderSkillValue",
                Width = 750f,
                Height = 100f,
                X = 151f,
                Y = 62f,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 13686517u,
                Align = TextFormatAlign.Left,
                VAlign = TextFormatVAlign.Middle,
                UseDefaultShadow = false,
                IsUpperCase = false,
                Multiline = true,
                StringID = "menu.common_no_leader_trait"
            };
            mc_leaderHolder.AddChild(tf_leaderSkillValue);
            tf_leaderSkillLabel = new TextBase
            {
                Name = "tf_leaderSkillLabel",
                Width = 800f,
                X = 140f,
                Y = 38f,
                Align = TextFormatAlign.Left,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 15396086u,
                UseDefaultShadow = false,
                IsUpperCase = true,
                StringID = "menu.common_leader_trait"
            };
            mc_leaderHolder.AddChild(tf_leaderSkillLabel);
            mc_separator = new BitmapBase(Assets.menuGuildwars.guildwars_defense_separator)
            {
                Name = "mc_separator",
                X = -600f,
                Y = 184f
            };
            AddChild(mc_separator);
            btn_leader = new SimpleButton(commonButton.btn_square_small)
            {
                Name = "btn_leader",
                ScaleY = 0.85f,
                ScaleX = 0.85f,
                X = 5f,
                Y = 3f
            };
            mc_leaderHolder.AddChild(btn_leader);
            BitmapBase bitmapBase = new BitmapBase(Assets.menuTeamSelection.icon_btn_leader)
            {
                Name = "mc_icon",
                ScaleY = 1.3f,
                ScaleX = 1.3f
            };
            bitmapBase.Center(0.5f);
            bitmapBase.X = 67f;
            bitmapBase.Y = 65f;
            btn_leader.Content.AddChild(bitmapBase);
            Team_selectedIndexes = new Dictionary<int, int>();
            TeamScale = 0.8f;
            // Each stage handler unsubscribes itself on its first call, so each runs at most once
            // for this instance.
            base.AddedToStage += AddedToStageHandler;
            base.RemovedFromStage += RemovedFromStageHandler;
        }

        /// <summary>
        /// Hooks the leader button tap only once the panel is on stage.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            base.AddedToStage -= AddedToStageHandler;
            btn_leader.TouchEnd += LeaderTouchEndHandler;
        }

        /// <summary>
        /// Detaches the tap and drops RefreshMethod so the owner is no longer called back after
        /// removal.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            base.RemovedFromStage -= RemovedFromStageHandler;
            btn_leader.TouchEnd -= LeaderTouchEndHandler;
            RefreshMethod = null;
        }

        /// <summary>
        /// Runs for each displayed slot. A slot past the end of Champions gets a null ChampionVO
        /// and shows as empty, and a slot is marked leader when its index equals
        /// DefenseTeamLeaderIndex.
        /// </summary>
        private void DefenseTeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            TeamSelectionChampionPortrait teamSelectionChampionPortrait = (TeamSelectionChampionPortrait)e.DisplayItem;
            ChampionVO championVO = ((e.ItemIndex < list_Team.Champions.Count) ? list_Team.Champions[e.ItemIndex] : null);
            teamSelectionChampionPortrait.IsLeader = DefenseTeamLeaderIndex == e.ItemIndex;
            teamSelectionChampionPortrait.ShowGuildwarDefenseIcon = ShowDefenseIcon;
            teamSelectionChampionPortrait.ShowLeaderSkillIcon = true;
            teamSelectionChampionPortrait.ChampionVO = championVO;
            teamSelectionChampionPortrait.ShowDebugName = list_Team.ShowDebugName;
        }

        /// <summary>
        /// With a negative idx the champion is appended and idx becomes the slot AddChampion
        /// returns; otherwise it is placed at idx. The resulting idx then drives the animation and
        /// the leader choice.
        /// </summary>
        public virtual void AddChampionToTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem, int idx = -1, bool playVo = false)
        {
            if (idx < 0)
                idx = list_Team.AddChampion(champion);
            else
                list_Team.AddChampionAt(champion, idx);
            if (playVo)
            {
                Root.GetBridge<SoundBridge>().StopVOSFX();
                // Builds the clip name from Group, lowercased with spaces removed: a group of
                // "Fire Mage" gives "vo_firemage_rt_select".
                Root.GetBridge<SoundBridge>().PlayVO($"vo_{champion.Group.ToLower().Replace(" ", string.Empty)}_rt_select", false);
            }
            // An index of -1 skips the pop animation.
            if (idx != -1)
            {
                ChampionPortraitItem item = list_Team.GetItem(idx);
                if (item != null)
                {
                    // Resetting the scale to TeamScale first gives both tweens a known base. The
                    // relative tween grows the item by 0.15 and back once (Repeat 1 with Yoyo),
                    // while the From tween eases it in from 0.6.
                    item.ScaleX = TeamScale;
                    item.ScaleY = TeamScale;
                    TweenMax.To(item, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, Repeat = 1, Yoyo = true, Relative = true }, int.MinValue, null);
                    TweenMax.From(item, 60, new { ScaleX = 0.6f, ScaleY = 0.6f, Ease = new EaseDelegate(Back.EaseOut) }, int.MinValue, null);
                }
            }
            if (originalItem != null)
                originalItem.IsSelected = true;
            // The first leader-capable champion becomes leader only while none is set, so an
            // existing leader is kept.
            if (champion.HasLeaderSkill)
            {
                if (DefenseTeamLeaderIndex < 0)
                {
                    DefenseTeamLeaderIndex = idx;
                    if (list_Team.GetItemByDataIndex(idx) is TeamSelectionChampionPortrait teamSelectionChampionPortrait)
                        teamSelectionChampionPortrait.IsLeader = true;
                }
                // Null slots are skipped, so empty places never count as leaders.
                TotalLeaders = list_Team.Champions.Count((ChampionVO x) => x != null && x.HasLeaderSkill);
            }
            RefreshLeaderSkill();
        }

        /// <summary>
        /// A negative idx is ignored. If the champion at idx has a leader skill it becomes leader;
        /// otherwise the first leader-capable champion does, or -1 if there is none, since
        /// FindIndex returns -1. Either way the list is redrawn so the portraits update their
        /// leader flag.
        /// </summary>
        public void SetLeaderIndex(int idx)
        {
            if (idx < 0)
                return;
            if (list_Team.Champions.ElementAtOrDefault(idx) is { } championVO && championVO.HasLeaderSkill)
            {
                DefenseTeamLeaderIndex = idx;
                list_Team.DisplayList();
            }
            else
            {
                DefenseTeamLeaderIndex = list_Team.Champions.FindIndex((ChampionVO x) => x != null && x.HasLeaderSkill);
                list_Team.DisplayList();
            }
            RefreshLeaderSkill();
        }

        /// <summary>
        /// Called after the champion has left the list, with the slot it occupied. If it was the
        /// leader, the first other leader-capable champion, matched by UniqueID, takes over, giving
        /// -1 when none remains.
        /// </summary>
        private void CheckForNewLeader(ChampionVO champion, int teamIndex)
        {
            if (champion.HasLeaderSkill)
            {
                if (DefenseTeamLeaderIndex == teamIndex)
                {
                    DefenseTeamLeaderIndex = list_Team.Champions.FindIndex((ChampionVO x) => x != null && x.HasLeaderSkill && x.UniqueID != champion.UniqueID);
                    if (list_Team.GetItemByDataIndex(DefenseTeamLeaderIndex) is TeamSelectionChampionPortrait teamSelectionChampionPortrait)
                        teamSelectionChampionPortrait.IsLeader = true;
                }
                TotalLeaders = list_Team.Champions.Count((ChampionVO x) => x != null && x.HasLeaderSkill);
            }
        }

        public virtual void RemoveChampionFromTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem)
        {
            int teamIndex = list_Team.RemoveChampion(champion);
            CheckForNewLeader(champion, teamIndex);
            if (originalItem != null)
                originalItem.IsSelected = false;
            RefreshLeaderSkill();
        }

        /// <summary>
        /// ElementAtOrDefault yields null for -1 or for an index past the end, which dims the label
        /// and hides the trait text and the button.
        /// </summary>
        public void RefreshLeaderSkill()
        {
            if (list_Team.Champions.ElementAtOrDefault(DefenseTeamLeaderIndex) is not { } championVO)
            {
                tf_leaderSkillLabel.Alpha = 0.5f;
                tf_leaderSkillValue.Visible = false;
                btn_leader.MouseEnabled = false;
                btn_leader.AssetBackground.Visible = false;
            }
            else
            {
                tf_leaderSkillLabel.Alpha = 1f;
                tf_leaderSkillValue.Visible = true;
                tf_leaderSkillValue.Text = championVO.GetLeaderSkillDescriptionText();
                // The button is only active with more than one leader-capable champion, because
                // with a single one there is nothing to choose between.
                if (TotalLeaders > 1)
                {
                    btn_leader.MouseEnabled = true;
                    btn_leader.AssetBackground.Visible = true;
                }
                else
                {
                    btn_leader.MouseEnabled = false;
                    btn_leader.AssetBackground.Visible = false;
                    btn_leader.Content.Alpha = 1f;
                }
            }
            // The rating is updated before RefreshMethod runs, so the owner sees the new total.
            RefreshBattleRating();
            RefreshMethod?.Invoke();
        }

        private void RefreshBattleRating()
        {
            // Null slots add 0: ratings 1200, null and 900 give 2100.
            TeamBattleRating = list_Team.Champions.Sum((ChampionVO x) => x?.BattleRating ?? 0);
        }

        /// <summary>
        /// Does nothing if the display root is not a RootManager or if no GameplayBridge is
        /// returned.
        /// </summary>
        private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (DisplayObjectUtilities.GetRoot(this) is RootManager { } rootManager)
                rootManager.GetBridge<GameplayBridge>()?.ChooseLeaderFromLoadout(list_Team.Champions, DefenseTeamLeaderIndex, ChooseLeaderCallback);
        }

        /// <summary>
        /// A negative result leaves the current leader unchanged.
        /// </summary>
        private void ChooseLeaderCallback(int result)
        {
            if (result >= 0)
            {
                DefenseTeamLeaderIndex = result;
                list_Team.DisplayList();
                RefreshLeaderSkill();
            }
        }
    }
}
