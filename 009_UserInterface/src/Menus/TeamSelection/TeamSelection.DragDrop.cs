/*
 * Drag-and-drop and tap handling for a team-selection menu, plus helpers that load and refresh its
 * state. Portraits can be dragged from the champion list into team slots, dragged between slots,
 * or dropped outside to leave the team, and tapping a slot removes its champion. A floating
 * portrait copy, mc_draggingItem, follows the pointer during every drag and is discarded when the
 * drag ends or focus returns. The dictionary map_selectedIndexes ties each team member's UniqueID
 * to its data index in the champion or friend-rep list, and every handler keeps it in step with
 * those lists' SelectedIndexes. RefreshData rebuilds all of this from the saved loadout.
 */
namespace UserInterface.Menus.TeamSelection
{
    using UserInterface.Bridges.Gameplay;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Animation.Easing;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using Game;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UserInterface.Bridges.Mission;
    using UserInterface.Bridges.Mission.VO;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Bridges.Sound;
    using UserInterface.Bridges.Social.VO;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Controls.ChampionPortraitItem;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Controls.TeamLoadoutList;
    using UserInterface.Menus.Inventory;
    using UserInterface.Menus.Main;
    using UserInterface.Menus.TeamSelection.Controls;
    using UserInterface.Utilities;
    using Flash = Ixtarex.Engine.UI.Flash;

    public partial class TeamSelection : MenuBase
    {
        /// <summary>
        /// Runs when a champion-list portrait is selected. It adds that champion to the team,
        /// records its data index under its UniqueID, and clears the recommendation highlight when
        /// the recommended portrait is picked.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var championVO = _championList[e.ItemIndex];
            var championDisplayItem = e.DisplayItem as TeamSelectionChampionPortrait;
            AddChampionToTeam(championVO, championDisplayItem);

            // Later handlers look the champion up by UniqueID to find which list row to deselect,
            // so the entry must exist while the champion is in the team.
            map_selectedIndexes[championVO.UniqueID] = e.ItemIndex;

            if (RecommendedChampionIndex == e.ItemIndex &&
                championDisplayItem != null)
            {
                championDisplayItem.IsStrongest = false;
            }
            // Once the selection count reaches the difficulty's capacity, no slot is left to fill,
            // so every remaining highlight is cleared. For example, with capacity 4 and four rows
            // selected, any IsStrongest portrait loses its flag.
            if (Difficulty.Capacity <= list_champions.SelectedIndexes.Count)
            {
                foreach (TeamSelectionChampionPortrait item in list_champions.GetAllDisplayItems())
                {
                    if (item.IsStrongest)
                    {
                        item.IsStrongest = false;
                    }
                }
            }

        }

        /// <summary>
        /// Reverses the select handler: the champion leaves the team and its UniqueID entry is
        /// dropped, so no stale data index is kept for it.
        /// </summary>
        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var championVO = _championList[e.ItemIndex];
            var championDisplayItem = e.DisplayItem as TeamSelectionChampionPortrait;
            RemoveChampionFromTeam(championVO, championDisplayItem);

            map_selectedIndexes.Remove(championVO.UniqueID);
        }

        /// <summary>
        /// A long press opens the champion preview. Scrolling is switched off here and switched
        /// back on at the end of ChampionsItemDragEndHandler, which runs even when no drag copy
        /// exists.
        /// </summary>
        private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            list_champions.IsScrollable = false;
            var displayItem = e.DisplayItem as TeamSelectionChampionPortrait;
            if (displayItem != null && Root != null)
                Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(displayItem.ChampionVO, false));
        }

        /// <summary>
        /// Moves the floating copy with the pointer, clamped to a fixed rectangle in this menu's
        /// local space. The team-drag move handler also delegates here.
        /// </summary>
        private void ChampionsItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
        {
            if (mc_draggingItem != null)
            {
                Vector2 pos = e.StagePos;
                Vector2 localpos = GlobalToLocal(pos);

                Flash.Geom.Rectangle bounds = new Flash.Geom.Rectangle(50, 190, Config.Global.Master.Right - 50, Config.Global.Master.Bottom - 65 - 200);

                // Each axis is clamped on its own. A point left of and above the rectangle snaps
                // to the corner (bounds.X, bounds.Y). A point only below it keeps its X and takes
                // bounds.Bottom as Y.
                if (!bounds.ContainsPoint(localpos))
                {
                    if (localpos.X < bounds.X)
                    {
                        localpos.X = bounds.X;
                    }
                    else if (localpos.X > bounds.Right)
                    {
                        localpos.X = bounds.Right;
                    }

                    if (localpos.Y < bounds.Y)
                    {
                        localpos.Y = bounds.Y;
                    }
                    else if (localpos.Y > bounds.Bottom)
                    {
                        localpos.Y = bounds.Bottom;
                    }
                }

                mc_draggingItem.X = localpos.X;
                mc_draggingItem.Y = localpos.Y;
            }
        }

        /// <summary>
        /// Starts a drag from the champion list. Portraits that are already selected cannot be
        /// dragged, because they are already in the team.
        /// </summary>
        private void ChampionsItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
        {
            if (mc_draggingItem == null)
            {
                var itemToMove = e.DisplayItem as ChampionPortraitItem;
                if (itemToMove.IsSelected)
                {
                    return;
                }
                // The copy is a new portrait that shows the same champion. Hold is disabled so
                // that a long press on it cannot open the preview.
                mc_draggingItem = new TeamSelectionChampionPortrait();

                mc_draggingItem.IsHoldDisabled = true;
                mc_draggingItem.UseBitmapBase = true;
                mc_draggingItem.ChampionVO = itemToMove.ChampionVO;

                Flash.Geom.Rectangle itemBounds = itemToMove.GetBounds(Stage);
                Vector2 itemCenter = GlobalToLocal(itemBounds.Center);

                // The copy is placed at the source portrait's center, converted from stage to
                // local coordinates, with a small fixed offset.
                mc_draggingItem.X = itemCenter.X - 5;
                mc_draggingItem.Y = itemCenter.Y - 5;

                AddChild(mc_draggingItem);

                // This data index is kept until the drop so that the matching row can be selected
                // and mapped if the copy lands on a slot.
                _dragItemIndexOfChampionsList = e.ItemIndex;

                list_champions.IsScrollable = false;

                // The copy pops in from 80% scale with a back ease-out.
                TweenMax.From(mc_draggingItem, 100, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Back.EaseOut) });
            }
        }

        /// <summary>
        /// Ends a drag from the champion list. The first team slot whose center is within the
        /// threshold of the copy's center on both axes receives the champion. If no slot is near
        /// enough, nothing in the team changes.
        /// </summary>
        private void ChampionsItemDragEndHandler(object sender, EventArgs e)
        {
            if (mc_draggingItem != null)
            {
                var refRect = mc_draggingItem.GetBounds(Stage);
                var refCenterPos = GlobalToLocal(refRect.Center);

                var championsInTeam = list_team.GetAllItems();

                foreach (var item in championsInTeam)
                {
                    var itemRect = item.GetBounds(Stage);
                    var itemCenterPos = GlobalToLocal(itemRect.Center);

                    //*** this is hardcoded since there is no way of hit testing the whole items
                    var threshold = 150f;
                    // For example, if the copy's center is 100 px right of and 40 px below a
                    // slot's center, both gaps are under 150 and that slot is taken. A 160 px
                    // horizontal gap misses it.
                    if (Math.Abs(refCenterPos.X - itemCenterPos.X) < threshold && Math.Abs(refCenterPos.Y - itemCenterPos.Y) < threshold)
                    {
                        // The friend-rep index is reset here and rebuilt by the scan after the
                        // loop, because the drop may have replaced the friend rep.
                        TeamFriendRepIndex = -1;
                        //not optimal way of resetting champion tags
                        if (item.ChampionVO != null)
                        {
                            // An occupied slot is emptied first. Its champion's data index is read
                            // before the map entry is removed, and is then used to deselect the
                            // right row and pass that row's portrait to RemoveChampionFromTeam.
                            var previouslySelectedListItemDataIndex = map_selectedIndexes[item.ChampionVO.UniqueID]; //index in the datasource
                            map_selectedIndexes.Remove(item.ChampionVO.UniqueID);

                            // A UniqueID of -2 routes to the friend-rep list. Every other ID
                            // routes to the champion list.
                            var relatedList = item.ChampionVO.UniqueID == -2 ? list_friendsRep : list_champions;

                            relatedList.SelectedIndexes.Remove(previouslySelectedListItemDataIndex);
                            var previouslySelectedListItem = relatedList.GetItemByDataIndex(previouslySelectedListItemDataIndex) as TeamSelectionChampionPortrait;
                            RemoveChampionFromTeam(item.ChampionVO, previouslySelectedListItem);
                        }

                        item.ChampionVO = mc_draggingItem.ChampionVO;
                        TweenMax.To(item, 30, new
                        {
                            scaleX = 0.15f,
                            scaleY = 0.15f,
                            frame = 1, //for some reason only works on frame 1
                            hideAfterTween = true,
                            removeAfterTween = true
                        });

                        TweenMax.From(item, 60, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Back.EaseOut) });
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");

                        // The dropped champion is recorded under the data index saved at drag
                        // begin, and that row is selected, so the list matches the team.
                        map_selectedIndexes[mc_draggingItem.ChampionVO.UniqueID] = _dragItemIndexOfChampionsList;
                        list_champions.SelectedIndexes.Add(_dragItemIndexOfChampionsList);

                        var championsListItem = list_champions.GetItemByDataIndex(_dragItemIndexOfChampionsList) as TeamSelectionChampionPortrait;
                        if (championsListItem.IsStrongest) //Remove that stater after user uses it.
                        {
                            championsListItem.IsStrongest = false;
                        }

                        // The slot index is passed so the champion lands in the slot it was
                        // dropped on.
                        AddChampionToTeam(mc_draggingItem.ChampionVO, championsListItem, list_team.GetItemIndex(item));

                        break;
                    }
                }

                //countercheck of if a friend rep was dragged to another team slot
                foreach (var item in championsInTeam)
                {
                    if (item.ChampionVO?.UniqueID == -2)
                    {
                        TeamFriendRepIndex = list_team.GetItemIndex(item);
                    }
                }

                RefreshContinuosPlay();

                // The copy is removed and the field is nulled, so the next drag-begin check
                // passes.
                RemoveChild(mc_draggingItem);
                mc_draggingItem = null;
            }

            if (!list_champions.IsScrollable)
            {
                list_champions.IsScrollable = true;
            }
        }

        /// <summary>
        /// Fills a team slot when the list asks for data. Indexes past the end of
        /// list_team.Champions get a null champion, so slots beyond the current team show as empty.
        /// The leader flag is set only on the slot at TeamLeaderIndex.
        /// </summary>
        private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (TeamSelectionChampionPortrait)e.DisplayItem;
            var championVO = e.ItemIndex < list_team.Champions.Count ? list_team.Champions[e.ItemIndex] : null;

            item.IsLeader = TeamLeaderIndex == e.ItemIndex;
            item.ShowLeaderSkillIcon = true;
            item.ChampionVO = championVO;
            item.ShowDebugName = list_team.ShowDebugName;
        }

        /// <summary>
        /// Tapping an occupied slot removes its champion from the team. Empty slots are ignored.
        /// </summary>
        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            if (list_team.Champions[e.ItemIndex] == null)
                return;

            TeamSelectionChampionPortrait listitem;
            var item = e.DisplayItem as TeamSelectionChampionPortrait;
            var championVO = item.ChampionVO;

            // The friend-rep slot is cleared through the friend-rep list's single SelectedIndex.
            // Any other slot finds its champion-list row through the map, which must still hold
            // the UniqueID at this point.
            if (e.ItemIndex == TeamFriendRepIndex)
            {
                listitem = list_friendsRep.GetItemByDataIndex(list_friendsRep.SelectedIndex) as TeamSelectionChampionPortrait;
                list_friendsRep.SelectedIndex = -1;
                TeamFriendRepIndex = -1;
            }
            else
            {
                listitem = list_champions.GetItemByDataIndex(map_selectedIndexes[championVO.UniqueID]) as TeamSelectionChampionPortrait;
                list_champions.SelectedIndexes.Remove(map_selectedIndexes[championVO.UniqueID]);
            }

            // The map entry is removed only after both branches have used it.
            map_selectedIndexes.Remove(championVO.UniqueID);
            RemoveChampionFromTeam(championVO, listitem);

            // A removed leader loses the flag on its slot.
            if (item.IsLeader)
            {
                item.IsLeader = false;
            }

            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
        }

        /// <summary>
        /// Starts a drag out of a team slot. The champion is lifted at once: its list row is
        /// deselected, its map entry is removed, it is taken out of list_team and the slot is
        /// marked empty. A drop elsewhere therefore only needs to put it back.
        /// </summary>
        private void TeamItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
        {
            if (mc_draggingItem == null)
            {
                var itemToMove = e.DisplayItem as ChampionPortraitItem;
                if (itemToMove.IsEmpty)
                {
                    return;
                }
                mc_draggingItem = new TeamSelectionChampionPortrait();

                mc_draggingItem.IsHoldDisabled = true;
                mc_draggingItem.UseBitmapBase = true;
                mc_draggingItem.ChampionVO = itemToMove.ChampionVO;

                Flash.Geom.Rectangle itemBounds = itemToMove.GetBounds(Stage);
                Vector2 itemCenter = GlobalToLocal(itemBounds.Center);

                mc_draggingItem.X = itemCenter.X - 5;
                mc_draggingItem.Y = itemCenter.Y - 5;

                AddChild(mc_draggingItem);

                ChampionPortraitItem otherCardRef = null;
                var list = itemToMove.ChampionVO.UniqueID == -2 ? list_friendsRep : list_champions;
                // The guarded lookup avoids a missing key when the list portrait is unselected.
                // The same map value is then read again below, before the removal.
                var itemindex = map_selectedIndexes.ContainsKey(itemToMove.ChampionVO.UniqueID) ? map_selectedIndexes[itemToMove.ChampionVO.UniqueID] : -1;
                otherCardRef = itemindex == -1 ? null : list.GetItemByDataIndex(itemindex) as ChampionPortraitItem;
                if (otherCardRef != null)
                    otherCardRef.IsSelected = false;

                // Both the list data index and the source slot index are saved, because the drop
                // handler needs the first to reselect the row and the second to swap contents or
                // tags.
                _dragItemIndexOfChampionsList = map_selectedIndexes[itemToMove.ChampionVO.UniqueID];
                _dragItemIndexOfTeamList = list_team.GetItemIndex(itemToMove);

                list.SelectedIndexes.Remove(map_selectedIndexes[itemToMove.ChampionVO.UniqueID]);
                map_selectedIndexes.Remove(itemToMove.ChampionVO.UniqueID);

                // The champion is removed from the team model before its slot is cleared, so the
                // data and the display agree during the drag.
                list_team.RemoveChampion(itemToMove.ChampionVO);

                itemToMove.ChampionVO = null;
                itemToMove.IsEmpty = true;

                TweenMax.From(mc_draggingItem, 100, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Back.EaseOut) });
            }
        }

        /// <summary>
        /// Team drags follow the pointer in the same way as champion-list drags.
        /// </summary>
        private void TeamItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
        {
            ChampionsItemDragMoveHandler(sender, e);
        }

        /// <summary>
        /// Ends a drag from a team slot. A drop near a slot puts the champion there and swaps with
        /// the occupant. A drop anywhere else leaves the champion out of the team, as it was lifted
        /// at drag begin.
        /// </summary>
        private void TeamItemDragEndHandler(object sender, DragDropListViewItemEventArgs e)
        {
            if (mc_draggingItem != null)
            {
                var refRect = mc_draggingItem.GetBounds(Stage);
                var refCenterPos = GlobalToLocal(refRect.Center);
                var isInActualSlot = true;

                for (var i = 0; i < list_team.ItemCount; ++i)
                {
                    var item = list_team.GetItem(i) as TeamSelectionChampionPortrait;

                    var itemRect = item.GetBounds(Stage);
                    var itemCenterPos = GlobalToLocal(itemRect.Center);

                    //*** this is hardcoded since there is no way of hit testing the whole items
                    var threshold = 150f;
                    if (Math.Abs(refCenterPos.X - itemCenterPos.X) < threshold && Math.Abs(refCenterPos.Y - itemCenterPos.Y) < threshold)
                    {
                        ChampionPortraitItem otherCardRef = null;
                        // originalItem is the slot the drag started from, which was emptied at
                        // drag begin.
                        var originalItem = list_team.GetItemByDataIndex(_dragItemIndexOfTeamList) as TeamSelectionChampionPortrait;

                        #region slot exchange and tag transfer
                        // The leader tag follows the champion. If the source slot was the leader,
                        // the target becomes the leader. If the target was the leader, the tag
                        // moves to the source slot, because the target's champion is about to move
                        // there.
                        if (originalItem.IsLeader)
                        {
                            originalItem.IsLeader = false;
                            item.IsLeader = true;
                            TeamLeaderIndex = list_team.GetItemIndex(item);
                        }
                        else if (item.IsLeader)
                        {
                            originalItem.IsLeader = true;
                            item.IsLeader = false;
                            TeamLeaderIndex = list_team.GetItemIndex(originalItem);
                        }

                        // An occupied target sends its champion back to the source slot, which
                        // completes the swap. That champion stays in the team, so its map entry
                        // and list selection are left alone. Dropping back on the source slot
                        // finds it empty and restores the champion without a swap.
                        if (item.ChampionVO != null)
                        {
                            list_team.Champions[_dragItemIndexOfTeamList] = item.ChampionVO;
                            originalItem.ChampionVO = item.ChampionVO;
                            TweenMax.To(originalItem, 30, new
                                {
                                    scaleX = 0.15f,
                                    scaleY = 0.15f,
                                    frame = 1, //for some reason only works on frame 1
                                    hideAfterTween = true,
                                    removeAfterTween = true
                                });

                            TweenMax.From(originalItem, 60, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Back.EaseOut) });
                        }
                        #endregion

                        item.ChampionVO = mc_draggingItem.ChampionVO;
                        TweenMax.To(item, 30, new
                        {
                            scaleX = 0.15f,
                            scaleY = 0.15f,
                            frame = 1, //for some reason only works on frame 1
                            hideAfterTween = true,
                            removeAfterTween = true
                        });
                        TweenMax.From(item, 60, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Back.EaseOut) });

                        // The team model is updated by the target's index, matching the display
                        // change above.
                        list_team.Champions[list_team.GetItemIndex(item)] = mc_draggingItem.ChampionVO;

                        // The map and selection that were removed at drag begin are restored with
                        // the saved data index, in whichever list the UniqueID routes to.
                        map_selectedIndexes[mc_draggingItem.ChampionVO.UniqueID] = _dragItemIndexOfChampionsList;

                        var relatedList = mc_draggingItem.ChampionVO.UniqueID == -2 ? list_friendsRep : list_champions;

                        relatedList.SelectedIndexes.Add(_dragItemIndexOfChampionsList);
                        otherCardRef = relatedList.GetItemByDataIndex(_dragItemIndexOfChampionsList) as ChampionPortraitItem;

                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");

                        if (otherCardRef != null)
                            otherCardRef.IsSelected = true;

                        // This marks that a slot took the drop, so the removal branch after the
                        // loop is skipped.
                        isInActualSlot = false;
                        break;
                    }
                }

                // The friend-rep slot is reset and rescanned after every team drag, because swaps
                // can move the friend rep to another slot.
                TeamFriendRepIndex = -1;
                foreach (var item in list_team.GetAllItems())
                {
                    if (item.ChampionVO?.UniqueID == -2)
                    {
                        TeamFriendRepIndex = list_team.GetItemIndex(item);
                    }
                }

                // A drop that missed every slot counts as a removal. CheckForNewLeader is given
                // the champion and its former slot, so the leader can be chosen again if needed.
                if (isInActualSlot) {
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");

                    CheckForNewLeader(mc_draggingItem.ChampionVO, _dragItemIndexOfTeamList);
                }

                RemoveChild(mc_draggingItem);
                mc_draggingItem = null;
            }

            // Battle state, leader skill and continuous play are refreshed even when no drag copy
            // existed.
            RefreshBattleState();
            RefreshLeaderSkill();
            RefreshContinuosPlay();
        }

        #region overrides ======================================================

        /// <summary>
        /// On returning to this menu, the friend refresh timer is set to the seconds left until the
        /// next server midnight. Any leftover drag copy is discarded, so a later drag begin is not
        /// blocked by the null check.
        /// </summary>
        public override void OnFocusRegained()
        {
            base.OnFocusRegained();

            var currentServerTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
            // The DateTime constructor drops the time of day. For example, at a server time of
            // 14:30:00, nextDayTime is 00:00 the next day and the timer gets 34200 seconds.
            var nextDayTime = new DateTime(currentServerTime.Year, currentServerTime.Month, currentServerTime.Day).AddDays(1);
            mc_friendRefreshTimer.Timer = Time.FromSeconds((float)(nextDayTime - currentServerTime).TotalSeconds);

            if (mc_draggingItem != null)
            {
                if (mc_draggingItem.Parent != null)
                {
                    RemoveChild(mc_draggingItem);
                }

                mc_draggingItem = null;
            }
        }
        #endregion //overrides ------------------------------------------------

        #region utils ==========================================================

        /// <summary>
        /// Rebuilds the menu from the bridges: inventory and friends, difficulty and layout,
        /// opponents, then the saved loadout, the leader, the selection and the map. The capacity
        /// and refresh helpers run last, after the lists and team are filled.
        /// </summary>
        private void RefreshData()
        {
            var socialBridge = Root.GetBridge<Bridges.Social.SocialBridge>();

            _championList = _inventoryBridge.GetInventory(combatChampionFilter);
            var playerIndex = 0;
            var count = socialBridge.GetSocialItemCount(playerIndex, false, true);
            _friendList = new List<FriendVO>();
            // The pre-decrement visits indexes count-1 down to 0. A count of 0 adds no friends.
            while (--count >= 0)
            {
                var social = socialBridge.GetItem(playerIndex, count, false, true) as FriendVO;
                social.RepChampion = social.LoadFullChampion(Root);
                _friendList.Add(social);
            }

            // Friends are ordered by their rep champion's star, then level, then battle rating,
            // each highest first.
            _friendList = _friendList.OrderByDescending(x => x.RepChampion.Star).ThenByDescending(x => x.RepChampion.Level).ThenByDescending(x => x.RepChampion.BattleRating).ToList();
            RefreshInventoryData();

            TitleStrId = _gameplayBridge.GetMenuTitleStrId();
            Difficulty = _gameplayBridge.GetDifficulty();

            list_team.ItemCount = Difficulty.Capacity;
            // The leader holder and battle button take one of two fixed heights, depending on
            // whether the capacity is 5. The auto-battle button shares the battle button's height.
            mc_leaderHolder.Y = Difficulty.Capacity == 5 ? 894 : 874;
            btn_battle.Y = Difficulty.Capacity == 5 ? 1003 : 990;
            btn_autoBattle.Y = btn_battle.Y;
            list_opponents.ItemCount = 4;

            #region set team lock slots
            list_team.ClearChampions();
            #endregion

            SetOpponent();

            var loadoutName = _playerProfileBridge.GetLoadoutName();
            var loadout = _playerProfileBridge.GetTeamLoadout(loadoutName);

            // LeaderTraitIdx indexes the saved TeamIds. ElementAtOrDefault returns the type's
            // default when that index is out of range.
            TeamLeaderIndex = loadout.LeaderTraitIdx;
            var leaderUniqueId = loadout.TeamIds.ElementAtOrDefault(TeamLeaderIndex);

            var itemIndexes = new List<int>();
            var battleTeam = _playerProfileBridge.GetTeamLoadoutVO(loadoutName, false, Difficulty.Capacity);

            // The leader is found again by UniqueID in the team built for the current capacity,
            // because positions can differ. FindIndex returns -1 when the leader is not in that
            // team.
            TeamLeaderIndex = battleTeam.FindIndex(x => x != null && x.UniqueID == leaderUniqueId);

            // With index -1, ElementAtOrDefault yields null and the check fails. The leader then
            // falls back to the first member with a leader skill, or -1 if none has one.
            if (battleTeam.ElementAtOrDefault(TeamLeaderIndex)?.HasLeaderSkill != true)
            {
                TeamLeaderIndex = battleTeam.FindIndex(x => x != null && x.HasLeaderSkill);
            }

            foreach (var team in battleTeam)
            {
                if (team != null)
                {
                    // For each non-null member, its data index in the filtered inventory is added.
                    // The result is -1 if that champion is absent from the inventory.
                    itemIndexes.Add(_championList.FindIndex(x => x.UniqueID == team.UniqueID));
                }
            }

            list_champions.IsMute = true;
            // The map is cleared and refilled for the loaded team, so later lookups by UniqueID
            // for these champions find their data index.
            map_selectedIndexes.Clear();
            foreach (var team in battleTeam)
            {
                if (team != null)
                {
                    map_selectedIndexes[team.UniqueID] = _championList.FindIndex(x => x.UniqueID == team.UniqueID);
                }
            }
            // The restored selection is assigned while the champion list is muted, together with
            // the map refill above.
            list_champions.SelectedIndexes = itemIndexes;
            list_champions.IsMute = false;

            list_team.SetLoadout(battleTeam, Difficulty.Capacity);
            RefreshBattleState();
            RefreshLeaderSkill();

            RefreshCapacities();
            RefreshContinuosPlay();
        }

        private void RefreshInventoryData()
        {
            list_champions.ItemCount = _championList.Count;
            list_friendsRep.ItemCount = _friendList.Count;
        }

        /// <summary>
        /// Shares capacity between the two lists. With capacity 5 and a friend rep selected, at
        /// most 4 champions can be picked. Once 5 champions are selected, the friend-rep list
        /// allows 0 picks, and otherwise it allows 1.
        /// </summary>
        private void RefreshCapacities()
        {
            var hasSelectedFriendRep = list_friendsRep.SelectedIndexes.Count > 0 ? 1 : 0;
            var hasFullTeam = list_champions.SelectedIndexes.Count == Difficulty.Capacity;

            list_champions.MaxSelectableItems = Difficulty.Capacity - hasSelectedFriendRep;
            list_friendsRep.MaxSelectableItems = hasFullTeam ? 0 : 1;
        }

        /// <summary>
        /// The two tabs are exclusive: each list and its tab button follow IsFriendReps, and the
        /// friend refresh time is shown only with the friend-rep list.
        /// </summary>
        private void RefreshTabs()
        {
            btn_tabChampions.IsSelected = !IsFriendReps;
            btn_tabFriends.IsSelected = IsFriendReps;
            list_champions.Visible = !IsFriendReps;
            list_friendsRep.Visible = mc_friendRefreshTimeHolder.Visible = IsFriendReps;
        }

        /// <summary>
        /// Sets HasNewSlot only when previous and next missions exist, the next mission is still
        /// locked, and both difficulty records are present. In every other case the flag keeps its
        /// current value.
        /// </summary>
        private void CheckHasNewSlot()
        {
            var thisMission = _missionBridge.GetMission();
            var prevMission = _missionBridge.GetPrevMission();
            var nextMission = _missionBridge.GetNextMission();

            //this would only be true if this was the mission where a capacity was added and it had not been viewed by the player yet
            if (prevMission != null && nextMission != null) //has next and prev
            {
                var thisDifficultyVO = _missionBridge.GetDifficulty(thisMission, GameplayBridge.Difficulty);
                var prevDifficultyVO = _missionBridge.GetDifficulty(prevMission, GameplayBridge.Difficulty);

                if (!_missionBridge.CheckScenarioMissionUnlock(nextMission.Scenario, nextMission.Mission, GameplayBridge.Difficulty))
                {
                    if (thisDifficultyVO != null && prevDifficultyVO != null)
                    {
                        // For example, a capacity of 4 here against 3 in the previous mission,
                        // with a 3-member mission loadout, gives true.
                        var missionCapacityUnlock = thisDifficultyVO.Capacity > prevDifficultyVO.Capacity;
                        var countNewSlots  = thisDifficultyVO.Capacity > _missionBridge.GetMissionLoadout().Count;
                        HasNewSlot = missionCapacityUnlock && countNewSlots;
                    }
                }
            }
        }

        /// <summary>
        /// When there is a new slot, the first unselected row of the champion list is chosen once
        /// and highlighted. The select handlers clear the highlight when it is used or when the
        /// team fills.
        /// </summary>
        private void SetRecommendedChampion()
        {
            if (HasNewSlot)
            {
                if (RecommendedChampionIndex == -1) //set only the first time
                {
                    for (var i = 0; i < list_champions.ItemCount; ++i)
                    {
                        if (!list_champions.SelectedIndexes.Contains(i))
                        {
                            RecommendedChampionIndex = i;
                            break;
                        }
                    }
                }

                // If every row was selected, the index stays -1 and nothing is highlighted.
                if (RecommendedChampionIndex != -1)
                {
                    var item = list_champions.GetItemByDataIndex(RecommendedChampionIndex) as TeamSelectionChampionPortrait;
                    item.IsStrongest = true;
                }
            } 
        }
        #endregion
    }
}
