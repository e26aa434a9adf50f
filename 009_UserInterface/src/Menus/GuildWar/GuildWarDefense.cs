/*
 * Lets the player build two guild war defense teams of up to three champions each from a scrolling
 * champion inventory, by tapping list items, tapping team slots or dragging portraits onto slots,
 * and then saves both teams with their leaders through the player profile. Init builds the display
 * tree, the focus listener methods attach and detach every input handler, and OnFocusIn runs
 * RefreshData, which reloads the inventory and replays the saved loadouts as list selections. Each
 * DefenseTeam's Team_selectedIndexes maps a champion UniqueID to its data index in the champion
 * list and is kept in step with list_champions.SelectedIndexes by every add and remove path.
 * checkSetDefenseButtonEnable compares what is on screen with the saved loadouts to decide whether
 * the save button accepts input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Components;
using UserInterface.Utilities;
using static Game.UserInterfaceRequestResponse;

namespace UserInterface.Menus.GuildWar {
    [FastAccess]
    internal class GuildWarDefense : MenuBase, IFastAccess {
        private ListSettings listSettings;
        /// <summary>
        /// Inventory filtered by combatChampionFilter, rebuilt on each RefreshData. Its indexes are
        /// the data indexes used by list_champions.SelectedIndexes and stored as values in each
        /// team's Team_selectedIndexes.
        /// </summary>
        private List<ChampionVO> _championList;
        private InventoryBridge _inventoryBridge;
        /// <summary>
        /// Floating copy of a portrait while a drag is in progress. Non-null means a drag is
        /// active, so a second drag begin is ignored. It is cleared at drag end and on pop.
        /// </summary>
        private ChampionPortraitItem mc_draggingItem;
        /// <summary>
        /// Data index in _championList of the champion being dragged, recorded at drag begin and
        /// used when the drop lands on a team slot.
        /// </summary>
        private int _dragItemIndexOfChampionsList;
        private SimpleButton btn_setDefense;
        private bool showPlayerOnly;
        /// <summary>
        /// Set to true only while RefreshData replays the saved round 2 ids, so
        /// ChampionsItemSelectHandler puts those selections into round 2. It is null at all other
        /// times, so selections fill round 1 first.
        /// </summary>
        private bool? forceAddToR2List;
        private DragDropScrollList list_champions;
        private Sprite mc_Defense;
        private DefenseTeam list_defenseTeamR1;
        private DefenseTeam list_defenseTeamR2;
        private Sprite mc_championsHolder;
        private SimpleButton btn_hint;

        public int R1TotalLeaders { get; private set; }
        public int R2TotalLeaders { get; private set; }

        /// <summary>
        /// Passed to InventoryBridge.GetInventory on each RefreshData to produce _championList.
        /// </summary>
        private ChampionFilter combatChampionFilter = new ChampionFilter(-1, -1, null, true, true, true, null, -1, null, null, null, null, true, true, true, null);

        public GuildWarDefense() {
            this.Name = "menu_guild_warSelectDefense";
            TitleStrId = "guildwar.defense_title";
            ViewId = "menu_guild_war_defense";
        }

        /// <summary>
        /// Builds the left champion panel (a half-transparent background 563 wide, a 3 pixel border
        /// at x 563 and an arrow just past it), the masked champion list, the two round panels
        /// stacked at the same X, and the save and help buttons.
        /// </summary>
        protected override void Init() {
            base.Init();

            mc_Defense = new Sprite();
            mc_Defense.Name = "mc_Defense";
            AddChild(mc_Defense);

            mc_championsHolder = new Sprite();
            mc_championsHolder.Name = "mc_championsHolder";
            mc_Defense.AddChild(mc_championsHolder);

            var mc_bg = Draw.DrawRectangle(0, 0, 563, 1154, 0x202642, null);
            mc_bg.Name = "mc_bg";
            mc_bg.Alpha = 0.5f;
            mc_championsHolder.AddChild(mc_bg);

            var mc_border = Draw.DrawRectangle(0, 0, 3, 1154, 0x526EA9, null);
            mc_border.Name = "mc_border";
            mc_border.X = 563;
            mc_championsHolder.AddChild(mc_border);

            var mc_arrow = new BitmapBase(Assets.menuHeroInventory.tab_frame_selection);
            mc_arrow.Name = "mc_arrow";
            mc_arrow.Center(0.5f);
            mc_arrow.X = 563 + 10;
            mc_arrow.Y = 515;
            mc_championsHolder.AddChild(mc_arrow);

            var rectChampions = new Rectangle(0, 0, 450, 990);
            // The mask starts 25 left of and 20 above the 450 by 990 item area and is 515 by 1137,
            // so it shows a margin around the items.
            var rectMask = new Rectangle(-25, -20, 515, 1137);

            this.listSettings = new ListSettings(
                new TopAlignedList(),
                typeof (TeamSelectionChampionPortrait),
                rectChampions,
                rectChampions,
                0.800f,
                3, 16, 16, false,
                0.1f, 0.1f, 0.75f, 20);

            list_champions = new DragDropScrollList(listSettings);
            list_champions.Name = "list_champions";
            list_champions.X = 48;
            list_champions.Y = 140;
            list_champions.AddMask(rectMask);
            // With DeselectWhenSelected, tapping a selected champion deselects it, which reaches
            // ChampionsItemDeselectHandler. The cap of 6 selections equals the two teams of three
            // slots set in RefreshData.
            list_champions.DeselectWhenSelected = true;
            list_champions.DeselectOldest = false;
            // Sounds stay empty here so the selections replayed by the first RefreshData are
            // silent. RefreshData sets the real sound names at its end.
            list_champions.SfxItemSelect = string.Empty;
            list_champions.SfxItemDeselect = string.Empty;
            list_champions.MaxSelectableItems = 6;
            this.mc_championsHolder.AddChild(this.list_champions);

            this.list_defenseTeamR1 = new DefenseTeam();
            this.list_defenseTeamR1.Name = "list_defenseTeamR1";
            this.list_defenseTeamR1.X = 1183;
            this.list_defenseTeamR1.Y = 343;
            this.list_defenseTeamR1.LabelAsset.Text = LocalizationManager.ParseStringID("guildwar.defense_round", new object[] { "1" });
            // Both rounds share the same refresh callback, which re-evaluates whether the save
            // button is enabled.
            this.list_defenseTeamR1.RefreshMethod = checkSetDefenseButtonEnable;
            this.list_defenseTeamR1.ShowDefenseIcon = true;
            this.mc_Defense.AddChild(this.list_defenseTeamR1);
            this.list_defenseTeamR1.Show();

            this.list_defenseTeamR2 = new DefenseTeam();
            this.list_defenseTeamR2.Name = "list_defenseTeamR2";
            this.list_defenseTeamR2.X = 1183;
            this.list_defenseTeamR2.Y = 740;
            this.list_defenseTeamR2.LabelAsset.Text = LocalizationManager.ParseStringID("guildwar.defense_round", new object[] { "2" });
            this.list_defenseTeamR2.RefreshMethod = checkSetDefenseButtonEnable;
            this.list_defenseTeamR2.ShowDefenseIcon = true;
            this.mc_Defense.AddChild(this.list_defenseTeamR2);
            this.list_defenseTeamR2.Show();
            
            this.btn_setDefense = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
            this.btn_setDefense.Name = "btn_setDefense";
            this.btn_setDefense.X = 1528;
            this.btn_setDefense.Y = 980;
            this.btn_setDefense.Textfield.Y = 64;
            this.btn_setDefense.LabelID = "menu.arena_btn_set_defense";
            AddChild(btn_setDefense);
            
            this.btn_hint = new SimpleButton(Assets.commonButton.button_help, true);
            this.btn_hint.Name = "btn_hint";
            this.btn_hint.X = 1980;
            this.btn_hint.Y = 175;
            this.btn_hint.SfxTouchEnd = null;
            AddChild(btn_hint);

            // RefreshData depends on this bridge, so Init must run before the first focus.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
        }
        /// <summary>
        /// Handlers are attached only while the menu has focus. UnregisterFocusedListeners removes
        /// exactly the same set, so any handler added here needs a matching removal there.
        /// </summary>
        protected override void RegisterFocusedListeners() {
            base.RegisterFocusedListeners();

            this.list_champions.ItemData += this.ChampionsItemDataHandler;
            this.list_champions.ItemSelect += this.ChampionsItemSelectHandler;
            this.list_champions.ItemDeselect += this.ChampionsItemDeselectHandler;
            this.list_champions.ItemDragBegin += this.ChampionsItemDragBeginHandler;
            this.list_champions.ItemDragMove += this.ChampionsItemDragMoveHandler;
            this.list_champions.ItemDragEnd += this.ChampionsItemDragEndHandler;
            this.list_champions.ItemHold += this.ChampionsItemHoldHandler;

            this.list_defenseTeamR1.TeamLoadouot.ItemTouchEnd += this.TeamItemTouchEndHandler;
            this.list_defenseTeamR1.TeamLoadouot.ItemHold += this.TeamItemHoldHandler;
            this.list_defenseTeamR2.TeamLoadouot.ItemTouchEnd += this.TeamItemTouchEndHandler;
            this.list_defenseTeamR2.TeamLoadouot.ItemHold += this.TeamItemHoldHandler;

            this.btn_setDefense.TouchEnd += this.SetDefenseTouchEndHandler;

            this.btn_hint.TouchEnd += this.HelpTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners() {
            base.UnregisterFocusedListeners();

            this.list_champions.ItemData -= this.ChampionsItemDataHandler;
            this.list_champions.ItemSelect -= this.ChampionsItemSelectHandler;
            this.list_champions.ItemDeselect -= this.ChampionsItemDeselectHandler;
            this.list_champions.ItemDragBegin -= this.ChampionsItemDragBeginHandler;
            this.list_champions.ItemDragMove -= this.ChampionsItemDragMoveHandler;
            this.list_champions.ItemDragEnd -= this.ChampionsItemDragEndHandler;
            this.list_champions.ItemHold -= this.ChampionsItemHoldHandler;

            this.list_defenseTeamR1.TeamLoadouot.ItemTouchEnd -= this.TeamItemTouchEndHandler;
            this.list_defenseTeamR1.TeamLoadouot.ItemHold -= this.TeamItemHoldHandler;
            this.list_defenseTeamR2.TeamLoadouot.ItemTouchEnd -= this.TeamItemTouchEndHandler;
            this.list_defenseTeamR2.TeamLoadouot.ItemHold -= this.TeamItemHoldHandler;

            this.btn_setDefense.TouchEnd -= this.SetDefenseTouchEndHandler;

            this.btn_hint.TouchEnd -= this.HelpTouchEndHandler;
        }

        protected override void Destroy() {
            base.Destroy();
            _inventoryBridge = null;
            _championList?.Clear();
            _championList = null;
        }

        /// <summary>
        /// Data is reloaded only when IsDataUpToDate is false. The flag is set before the reload,
        /// and the button state is computed after the teams have been refilled.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e) {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate) {
                IsDataUpToDate = true;
                RefreshData();
                checkSetDefenseButtonEnable();
            }
        }

        protected override void OnPush(object sender, MenuEventArgs e) {
            base.OnPush(sender, e);
        }

        /// <summary>
        /// If the menu is popped in the middle of a drag, the floating portrait is removed and the
        /// reference cleared, so a later drag begin is not blocked. ClearInteractions drops any
        /// touch state the list still holds.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e) {
            base.OnPop(sender, e);
            if (mc_draggingItem != null) {
                if (mc_draggingItem.Parent != null) {
                    RemoveChild(this.mc_draggingItem);
                }
                this.mc_draggingItem = null;
            }
            list_champions.ClearInteractions();
        }

        /// <summary>
        /// Rebuilds the champion list and refills both rounds from the saved loadouts.
        /// </summary>
        private void RefreshData() {
            // clan stays null when Root or Stage is null. In that case loading goes ahead, and the
            // kicked popup appears only when a clan component exists and reports no clan.
            var clan = this.Root != null ? this.Stage?.World.Clan.GetUserComponent<GameClanComponent>(this.Root.Profile.FedId) : null;
            if (this.Root != null && clan != null && !clan.HasClan) {
                this.ShowKickedPopup();
                return;
            }

            this._championList = this._inventoryBridge.GetInventory(combatChampionFilter);
            // Selections are reset to empty before replaying, and each round gets a fixed 3 slots.
            this.list_champions.SelectedIndexes = new List<int>();
            this.list_champions.ItemCount = this._championList.Count;
            this.list_defenseTeamR1.TeamLoadouot.ItemCount = list_defenseTeamR2.TeamLoadouot.ItemCount = 3;

            var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            // Round 1 is the loadout named with "Defense" and round 2 the one named with
            // "Defense2". The same names are read in checkSetDefenseButtonEnable.
            Game.PlayerProfileComponent.Loadout team1 = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Defense"));
            Game.PlayerProfileComponent.Loadout team2 = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Defense2"));

            // Round 2 is replayed first while the flag is true. The flag is read only by
            // ChampionsItemSelectHandler, so any selection raised in this loop goes to round 2.
            // Ids below zero are empty slots and are skipped.
            forceAddToR2List = true;
            foreach(var id in team2.TeamIds) {
                if (id >= 0) {
                    this.list_champions.AddToSelectedIndexes(this._championList.FindIndex(y => { return y.UniqueID == id; }));
                }
            }
            // The leader index is applied after the round's slots are filled.
            list_defenseTeamR2.SetLeaderIndex(team2.LeaderTraitIdx);

            // With the flag back to null, the round 1 replay fills round 1, because
            // ChampionsItemSelectHandler checks round 1 before falling back to round 2.
            forceAddToR2List = null;
            foreach (var id in team1.TeamIds) {
                if (id >= 0) {
                    this.list_champions.AddToSelectedIndexes(this._championList.FindIndex(y => { return y.UniqueID == id; }));
                }
            }
            list_defenseTeamR1.SetLeaderIndex(team1.LeaderTraitIdx);
            // Real sounds are set only after the replay, so user selections from here on play
            // feedback.
            this.list_champions.SfxItemSelect = "sfx_ui_confirm";
            this.list_champions.SfxItemDeselect = "sfx_ui_item_deselect";
        }

        /// <summary>
        /// Runs only the clan membership check from RefreshData and loads nothing.
        /// </summary>
        private void RefreshTabDisplay() {
            var clan = this.Root != null ? this.Stage?.World.Clan.GetUserComponent<GameClanComponent>(this.Root.Profile.FedId) : null;
            if (this.Root != null && clan != null && !clan.HasClan) {
                this.ShowKickedPopup();
                return;
            }
        }

        private void RefreshBattleState() {
        }

        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            HintParams hp = new HintParams("guildwar_defense");
            MenuStack.Push(typeof(Hints), hp);
        }

        #region List_Defense handling

        /// <summary>
        /// Holding a team slot opens the champion preview. Empty slots and slots with hold disabled
        /// are ignored.
        /// </summary>
        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e) {
            var championPortraitItem = e.DisplayItem as ChampionPortraitItem;
            if (Root == null || championPortraitItem.ChampionVO == null || championPortraitItem.IsHoldDisabled || championPortraitItem.ChampionVO == null) {
                return;
            }

            Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(championPortraitItem.ChampionVO, false));
        }

        /// <summary>
        /// Tapping a filled team slot removes that champion from its round and deselects it in the
        /// champion list. Tapping an empty slot does nothing.
        /// </summary>
        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            var teamLoadoutList = sender as TeamLoadoutList;
            if (teamLoadoutList.Champions[e.ItemIndex] == null) {
                return;
            }
            var championPortrait = (TeamSelectionChampionPortrait) e.DisplayItem;
            var msg = championPortrait.ChampionVO;

            DefenseTeam pvpDefenseTeam;
            // Any sender other than round 1's loadout list is treated as round 2.
            if (teamLoadoutList == list_defenseTeamR1.TeamLoadouot)
                pvpDefenseTeam = list_defenseTeamR1;
            else
                pvpDefenseTeam = list_defenseTeamR2;

            // The list portrait and the SelectedIndexes entry are looked up through
            // Team_selectedIndexes before that entry is removed on the next lines. Reversing the
            // order would lose the index.
            var deselectedChampionPortrait = list_champions.GetItemByDataIndex(pvpDefenseTeam.Team_selectedIndexes[msg.UniqueID]) as TeamSelectionChampionPortrait;

            list_champions.SelectedIndexes.Remove(pvpDefenseTeam.Team_selectedIndexes[msg.UniqueID]);
            pvpDefenseTeam.Team_selectedIndexes.Remove(msg.UniqueID);

            pvpDefenseTeam.RemoveChampionFromTeam(msg, deselectedChampionPortrait);
            var sound = Root.GetBridge<SoundBridge>();
            sound.PlaySFX("sfx_ui_item_deselect");
        }
        #endregion List Defense Handling

        /// <summary>
        /// Sends both rounds to the profile. Each team is compacted to the UniqueIDs of its filled
        /// slots, and the leader is re-expressed as an index into that compacted list.
        /// </summary>
        private void SetDefenseTouchEndHandler(object sender, TouchEventArgs touchEvent) {

            var pvpDefenseTeam1 = list_defenseTeamR1.TeamLoadouot.Champions;
            var pvpDefenseTeam2 = list_defenseTeamR2.TeamLoadouot.Champions;

            // Leader id is 0 when DefenseTeamLeaderIndex is outside the slot list or points at an
            // empty slot.
            int leader1UniqueId = list_defenseTeamR1.TeamLoadouot.Champions.ElementAtOrDefault(list_defenseTeamR1.DefenseTeamLeaderIndex)?.UniqueID ?? 0;
            int leader2UniqueId = list_defenseTeamR2.TeamLoadouot.Champions.ElementAtOrDefault(list_defenseTeamR2.DefenseTeamLeaderIndex)?.UniqueID ?? 0;

            var team1 = new List<int>();
            foreach (var x in pvpDefenseTeam1) {
                if (x != null) {
                    team1.Add(x.UniqueID);
                }
            }

            var team2 = new List<int>();
            foreach (var x in pvpDefenseTeam2) {
                if (x != null) {
                    team2.Add(x.UniqueID);
                }
            }

            // For example, slots [A, empty, B] with leader slot 2 give leader id B, team1 = [A, B]
            // and leader1 = 1. A leader id of 0 finds nothing unless some champion has UniqueID 0,
            // and then gives -1.
            int leader1 = team1.FindIndex(x => { return x == leader1UniqueId; });
            int leader2 = team2.FindIndex(x => { return x == leader2UniqueId; });

            // The throbber transaction opened here is closed in SetDefenseCallback under the same
            // name.
            Root.GetControl<Throbber>().TransactionBegin("SetGuildwarDefense");
            // The task is not awaited. Its result reaches this menu only through
            // SetDefenseCallback.
            MoreAsync.FireAndForgetTask(Root.Profile.SetGuildwarDefenseTask(team1, leader1, team2, leader2, SetDefenseCallback));
        }

        /// <summary>
        /// Root is null once the menu is gone, and then the response is dropped without closing the
        /// throbber.
        /// </summary>
        private void SetDefenseCallback(Game.PlayerProfileComponent.GuildwarDefenseResponse response) {
            if (Root == null)
                return;

            Root.GetControl<Throbber>().TransactionEnd("SetGuildwarDefense");

            switch (response.Status) {
                case RequestStatus.OK:
                    // On success the button state is re-checked and the teams are reloaded from
                    // the saved loadouts, and the extra player profile is refreshed.
                    checkSetDefenseButtonEnable();
                    RefreshData();
                    Root.UpdateExtraPlayerProfile();
                    break;
                case RequestStatus.Timeout:
                    Root.TimeoutAlert(false, null, null, response.TimeoutHandled);
                    break;
                case RequestStatus.Failure:
                    Root.UnknownAlert(false, response.SubStatus.ToString());
                    break;
                default:
                    // Any status other than OK, Timeout or Failure shows a debug popup with the
                    // sub-status code.
                    base.Stage.World.ShowDebugPopup("SetGuildwarDefense", "Transaction failed!\nErrorCode: " + response.SubStatus);
                    break;
            }
        }

        /// <summary>
        /// Fills a list portrait from _championList each time the list requests data for an index.
        /// Selection state is derived from SelectedIndexes, so it stays correct whatever portrait
        /// instance shows the index.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e) {
            ChampionVO msg = this._championList[e.ItemIndex];
            TeamSelectionChampionPortrait teamSelectionChampionPortrait = (TeamSelectionChampionPortrait) e.DisplayItem;
            teamSelectionChampionPortrait.ShowLeaderSkillIcon = true;
            teamSelectionChampionPortrait.ShowGuildwarDefenseIcon = true;
            teamSelectionChampionPortrait.UseBitmapBase = true;
            teamSelectionChampionPortrait.ChampionVO = msg;
            teamSelectionChampionPortrait.IsSelected = this.list_champions.SelectedIndexes.Contains(e.ItemIndex);
            teamSelectionChampionPortrait.SfxTouchEnd = "";
        }

        /// <summary>
        /// Places a newly selected champion into a round and records its list index in that round's
        /// Team_selectedIndexes. In forced mode round 2 is used while it has fewer than 3
        /// champions. Otherwise round 1 is used while it has fewer than 3, and round 2 takes the
        /// rest. For example, round 1 with 3 and round 2 with 1 sends the pick to round 2. Round
        /// 2's count is not checked on that last path, and the list's limit of 6 selections caps
        /// the total.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e) {
            ChampionVO msg = this._championList[e.ItemIndex];
            TeamSelectionChampionPortrait teamSelectionChampionPortrait = e.DisplayItem as TeamSelectionChampionPortrait;

            if (forceAddToR2List == true) {
                if (list_defenseTeamR2.TeamLoadouot.Champions.Count((x) => x != null) < 3) {
                    this.list_defenseTeamR2.AddChampionToTeam(msg, teamSelectionChampionPortrait, -1, false);
                    this.list_defenseTeamR2.Team_selectedIndexes[msg.UniqueID] = e.ItemIndex;
                    return;
                }
            }

            if (list_defenseTeamR1.TeamLoadouot.Champions.Count((x) => x != null) < 3) {
                this.list_defenseTeamR1.AddChampionToTeam(msg, teamSelectionChampionPortrait, -1, false);
                this.list_defenseTeamR1.Team_selectedIndexes[msg.UniqueID] = e.ItemIndex;
                return;
            }

            this.list_defenseTeamR2.AddChampionToTeam(msg, teamSelectionChampionPortrait, -1, false);
            this.list_defenseTeamR2.Team_selectedIndexes[msg.UniqueID] = e.ItemIndex;
        }

        /// <summary>
        /// Enables the save button only when a round differs from its saved loadout and both rounds
        /// hold at least one champion.
        /// </summary>
        private void checkSetDefenseButtonEnable()
        {
            var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            Game.PlayerProfileComponent.Loadout l_Defense = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Defense"));
            Game.PlayerProfileComponent.Loadout l_Defense2 = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Defense2"));

            // The saved leader is the id at LeaderTraitIdx in the saved TeamIds, or 0 when that
            // index is out of range. The on-screen leader uses the same 0 default.
            int teamLeader1ID = l_Defense.TeamIds.ElementAtOrDefault(l_Defense.LeaderTraitIdx);
            int teamLeader2ID = l_Defense2.TeamIds.ElementAtOrDefault(l_Defense2.LeaderTraitIdx);

            int teamLeader1ID_New = list_defenseTeamR1.TeamLoadouot.Champions.ElementAtOrDefault(list_defenseTeamR1.DefenseTeamLeaderIndex)?.UniqueID ?? 0;
            int teamLeader2ID_New = list_defenseTeamR2.TeamLoadouot.Champions.ElementAtOrDefault(list_defenseTeamR2.DefenseTeamLeaderIndex)?.UniqueID ?? 0;

            bool isTeam1Modified = false;
            bool isTeam2Modified = false;
            if (teamLeader1ID != teamLeader1ID_New) {
                isTeam1Modified = true;
            }
            if (teamLeader2ID != teamLeader2ID_New) {
                isTeam2Modified = true;
            }

            // Filled slots are compared in order with the saved ids. Any count difference or any
            // position mismatch marks the round as modified, so reordering the same champions
            // counts as a change.
            var currentTeam1 = list_defenseTeamR1.TeamLoadouot.Champions.FindAll((x) => x != null);
            if (l_Defense.TeamIds.Count == currentTeam1.Count)
            {
                for (int i = 0; i < l_Defense.TeamIds.Count; i++)
                {
                    if (l_Defense.TeamIds[i] != currentTeam1[i].UniqueID)
                    {
                        isTeam1Modified = true;
                    }
                }
            }
            else {
                isTeam1Modified = true;
            }

            var currentTeam2 = list_defenseTeamR2.TeamLoadouot.Champions.FindAll((x) => x != null);
            if (l_Defense2.TeamIds.Count == currentTeam2.Count)
            {
                for (int i = 0; i < l_Defense2.TeamIds.Count; i++)
                {
                    if (l_Defense2.TeamIds[i] != currentTeam2[i].UniqueID)
                    {
                        isTeam2Modified = true;
                    }
                }
            }
            else {
                isTeam2Modified = true;
            }

            bool isR1Valid = list_defenseTeamR1.TeamLoadouot.Champions.FindAll((x) => x != null).Count > 0;
            bool isR2Valid = list_defenseTeamR2.TeamLoadouot.Champions.FindAll((x) => x != null).Count > 0;

            // MouseEnabled and MouseChildren are set together, so a disabled button ignores
            // touches on its label too.
            btn_setDefense.MouseChildren = btn_setDefense.MouseEnabled = (isTeam1Modified || isTeam2Modified) && isR1Valid && isR2Valid;
        }

        /// <summary>
        /// Removes a deselected champion from round 1 if round 1's map holds its UniqueID, and
        /// otherwise from round 2.
        /// </summary>
        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e) {
            ChampionVO champion = this._championList[e.ItemIndex];
            var teamSelectionChampionPortrait = e.DisplayItem as TeamSelectionChampionPortrait;
            if (list_defenseTeamR1.Team_selectedIndexes.Any(x => x.Key == champion.UniqueID))
            {
                list_defenseTeamR1.RemoveChampionFromTeam(champion, teamSelectionChampionPortrait);
                list_defenseTeamR1.Team_selectedIndexes.Remove(champion.UniqueID);
            }
            else
            {
                list_defenseTeamR2.RemoveChampionFromTeam(champion, teamSelectionChampionPortrait);
                list_defenseTeamR2.Team_selectedIndexes.Remove(champion.UniqueID);
            }
        }
        /// <summary>
        /// Starts dragging a copy of an unselected champion. Already selected champions and drags
        /// begun while another drag is active are ignored.
        /// </summary>
        private void ChampionsItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e) {
            if (mc_draggingItem != null) {
                return;
            }
            ChampionPortraitItem championPortraitItem = e.DisplayItem as ChampionPortraitItem;
            if (championPortraitItem.IsSelected) {
                return;
            }
            // The copy has hold disabled so a long press on it does not open the preview. It
            // starts at the source portrait's center offset by 5 and pops in from 0.8 scale.
            this.mc_draggingItem = new TeamSelectionChampionPortrait();
            this.mc_draggingItem.IsHoldDisabled = true;
            this.mc_draggingItem.UseBitmapBase = true;
            this.mc_draggingItem.ChampionVO = championPortraitItem.ChampionVO;
            Rectangle bounds = championPortraitItem.GetBounds(base.Stage);
            Vector2 vector = base.GlobalToLocal(bounds.Center);
            this.mc_draggingItem.X = vector.X - 5f;
            this.mc_draggingItem.Y = vector.Y - 5f;
            base.AddChild(this.mc_draggingItem);
            this._dragItemIndexOfChampionsList = e.ItemIndex;
            // Scrolling is turned off during the drag and turned back on in
            // ChampionsItemDragEndHandler.
            this.list_champions.IsScrollable = false;
            UserInterface.Utilities.TweenMax.From(this.mc_draggingItem, 100, new { scaleX = 0.8f, scaleY = 0.8f, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut) }, int.MinValue, null);
        }

        /// <summary>
        /// Moves the floating portrait with the touch, clamped to a box starting at (50, 190).
        /// </summary>
        private void ChampionsItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e) {
            if (this.mc_draggingItem != null) {
                Vector2 stagePos = e.StagePos;
                Vector2 vector = base.GlobalToLocal(stagePos);
                // Width Master.Right minus 50 and height Master.Bottom minus 265 put the right
                // edge at Master.Right and the bottom edge at Master.Bottom minus 75.
                Rectangle rectangle = new Rectangle(50f, 190f, (float) Global.Master.Right - 50f, (float) Global.Master.Bottom - 265f);
                if (!rectangle.ContainsPoint(vector)) {
                    if (vector.X < rectangle.X) {
                        vector.X = rectangle.X;
                    }
                    else if (vector.X > rectangle.Right) {
                        vector.X = rectangle.Right;
                    }
                    if (vector.Y < rectangle.Y) {
                        vector.Y = rectangle.Y;
                    }
                    else if (vector.Y > rectangle.Bottom) {
                        vector.Y = rectangle.Bottom;
                    }
                }
                this.mc_draggingItem.X = vector.X;
                this.mc_draggingItem.Y = vector.Y;
            }
        }

        /// <summary>
        /// Drops the dragged champion on the first slot whose center lies within 150 on both axes
        /// of the floating portrait's center, checking round 1 and then round 2.
        /// </summary>
        private void ChampionsItemDragEndHandler(object sender, EventArgs e) {
            if (this.mc_draggingItem != null) {
                Rectangle rectangleDragItemSelf = this.mc_draggingItem.GetBounds(base.Stage);

                Vector2 vectorDragItemSelf = base.GlobalToLocal(rectangleDragItemSelf.Center);
                foreach (ChampionPortraitItem championPortraitItem_Red in this.list_defenseTeamR1.TeamLoadouot.GetAllItems()) {
                    var rectangleTeamSelf = championPortraitItem_Red.GetBounds(base.Stage);
                    var vectorTeamSelf = base.GlobalToLocal(rectangleTeamSelf.Center);
                    
                    float hitDistance = 150f;
                    if (Math.Abs(vectorDragItemSelf.X - vectorTeamSelf.X) < hitDistance && Math.Abs(vectorDragItemSelf.Y - vectorTeamSelf.Y) < hitDistance)
                    {
                        // An occupied slot first has its champion evicted. The evicted champion's
                        // list index is taken from the map, removed from the map and from
                        // SelectedIndexes, and the champion is removed from the team.
                        if (championPortraitItem_Red.ChampionVO != null)
                        {
                            int index = list_defenseTeamR1.Team_selectedIndexes[championPortraitItem_Red.ChampionVO.UniqueID];
                            list_defenseTeamR1.Team_selectedIndexes.Remove(championPortraitItem_Red.ChampionVO.UniqueID);
                            list_champions.SelectedIndexes.Remove(index);
                            TeamSelectionChampionPortrait teamSelectionChampionPortrait = list_champions.GetItemByDataIndex(index) as TeamSelectionChampionPortrait;
                            list_defenseTeamR1.RemoveChampionFromTeam(championPortraitItem_Red.ChampionVO, teamSelectionChampionPortrait);
                        }

                        championPortraitItem_Red.ChampionVO = this.mc_draggingItem.ChampionVO;
                        UserInterface.Utilities.TweenMax.To(championPortraitItem_Red, 30, new { scaleX = 0.15f, scaleY = 0.15f, repeat = 1, yoyo = true, relative = true }, int.MinValue, null);
                        UserInterface.Utilities.TweenMax.From(championPortraitItem_Red, 60, new { scaleX = 0.8f, scaleY = 0.8f, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut) }, int.MinValue, null);
                        base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");
                        // The dropped champion is recorded in the map and in SelectedIndexes, and
                        // then AddChampionToTeam places it at the hit slot's index.
                        list_defenseTeamR1.Team_selectedIndexes[this.mc_draggingItem.ChampionVO.UniqueID] = this._dragItemIndexOfChampionsList;
                        list_champions.SelectedIndexes.Add(_dragItemIndexOfChampionsList);

                        TeamSelectionChampionPortrait portrait = list_champions.GetItemByDataIndex(_dragItemIndexOfChampionsList) as TeamSelectionChampionPortrait;
                        // The list portrait's IsStrongest flag is cleared when it is placed into a
                        // team.
                        if (portrait.IsStrongest)
                        {
                            portrait.IsStrongest = false;
                        }

                        list_defenseTeamR1.AddChampionToTeam(mc_draggingItem.ChampionVO, portrait, list_defenseTeamR1.TeamLoadouot.GetItemIndex(championPortraitItem_Red), false);
                        break;
                    }
                }

                foreach (ChampionPortraitItem championPortraitItem_Red in this.list_defenseTeamR2.TeamLoadouot.GetAllItems()) {
                    var rectangleTeamSelf = championPortraitItem_Red.GetBounds(base.Stage);
                    var vectorTeamSelf = base.GlobalToLocal(rectangleTeamSelf.Center);

                    float hitDistance = 150f;
                    if (Math.Abs(vectorDragItemSelf.X - vectorTeamSelf.X) < hitDistance && Math.Abs(vectorDragItemSelf.Y - vectorTeamSelf.Y) < hitDistance)
                    {
                        if (championPortraitItem_Red.ChampionVO != null)
                        {
                            int index = list_defenseTeamR2.Team_selectedIndexes[championPortraitItem_Red.ChampionVO.UniqueID];
                            list_defenseTeamR2.Team_selectedIndexes.Remove(championPortraitItem_Red.ChampionVO.UniqueID);
                            list_champions.SelectedIndexes.Remove(index);
                            TeamSelectionChampionPortrait teamSelectionChampionPortrait = list_champions.GetItemByDataIndex(index) as TeamSelectionChampionPortrait;
                            list_defenseTeamR2.RemoveChampionFromTeam(championPortraitItem_Red.ChampionVO, teamSelectionChampionPortrait);
                        }

                        championPortraitItem_Red.ChampionVO = this.mc_draggingItem.ChampionVO;
                        UserInterface.Utilities.TweenMax.To(championPortraitItem_Red, 30, new { scaleX = 0.15f, scaleY = 0.15f, repeat = 1, yoyo = true, relative = true }, int.MinValue, null);
                        UserInterface.Utilities.TweenMax.From(championPortraitItem_Red, 60, new { scaleX = 0.8f, scaleY = 0.8f, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut) }, int.MinValue, null);
                        base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");
                        list_defenseTeamR2.Team_selectedIndexes[this.mc_draggingItem.ChampionVO.UniqueID] = this._dragItemIndexOfChampionsList;
                        list_champions.SelectedIndexes.Add(_dragItemIndexOfChampionsList);

                        TeamSelectionChampionPortrait portrait = list_champions.GetItemByDataIndex(_dragItemIndexOfChampionsList) as TeamSelectionChampionPortrait;
                        if (portrait.IsStrongest)
                        {
                            portrait.IsStrongest = false;
                        }

                        list_defenseTeamR2.AddChampionToTeam(mc_draggingItem.ChampionVO, portrait, list_defenseTeamR2.TeamLoadouot.GetItemIndex(championPortraitItem_Red), false);
                        break;
                    }
                }

                // The floating portrait is removed whether or not a slot was hit, so a drop away
                // from the slots adds nothing.
                base.RemoveChild(this.mc_draggingItem);
                this.mc_draggingItem = null;
                
            }
            // Scrolling is restored here even when no drag was active, which also re-enables it
            // after ChampionsItemHoldHandler turned it off.
            if (!this.list_champions.IsScrollable) {
                this.list_champions.IsScrollable = true;
            }
        }

        /// <summary>
        /// Long press on a list champion turns off scrolling and opens its preview. In this class
        /// scrolling is turned back on only in ChampionsItemDragEndHandler.
        /// </summary>
        private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e) {
            this.list_champions.IsScrollable = false;
            TeamSelectionChampionPortrait teamSelectionChampionPortrait = e.DisplayItem as TeamSelectionChampionPortrait;
            if (teamSelectionChampionPortrait != null && base.Root != null) {
                base.Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(teamSelectionChampionPortrait.ChampionVO, false));
            }
        }

        /// <summary>
        /// Shown when the player has no clan. Closing it runs KickedFromGuildPopUpCloseHandler.
        /// </summary>
        private void ShowKickedPopup() {
            this.Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert(
                "guild.got_kicked_desc",
                "guild.got_kicked_title",
                "menu.common_btn_ok",
                "menu.common_btn_no",
                this.KickedFromGuildPopUpCloseHandler,
                false);
        }

        /// <summary>
        /// Pops every menu above the root menu class, leaving the guild war screens. It does
        /// nothing if the menu is already detached from Root.
        /// </summary>
        private void KickedFromGuildPopUpCloseHandler(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args) {
            if (this.Root == null)
                return;

            this.MenuStack.PopAllAbove(this.Root.RootClass);
        }
    }
}
