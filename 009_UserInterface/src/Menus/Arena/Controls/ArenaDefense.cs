/*
 * Arena defense team editor: a scrolling grid of inventory champions filtered by Filter feeds a
 * four-slot team list, and the chosen team plus its leader-trait slot are sent to the arena
 * service. Selecting a grid tile adds its champion to the team and deselecting or tapping a team
 * slot removes it. The parallel _selectedIndexes/_selectedIDs lists, TeamLeaderIndex and
 * TotalLeaders tie the two lists together and must be updated together. InitData depends on the
 * bridges and lists created in Init, and it runs again after every server reply to reload the
 * saved loadout.
 */
using UserInterface.Managers;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;
using Game;
using static Game.PlayerProfileComponent;
using UserInterface.Controls.Throbber;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Arena.Controls
{
    public class ArenaDefense : ContainerBase
    {
        /// <summary>
        /// Assigned in Init and cleared in Destroy, so InitData only works between those two calls.
        /// </summary>
        private InventoryBridge _inventoryBridge;
        /// <summary>
        /// Grid data indexes of the champions now in the team, kept in the same order as
        /// _selectedIDs so that one list's position finds the matching entry in the other.
        /// </summary>
        private List<int> _selectedIndexes;
        /// <summary>
        /// Unique IDs matching _selectedIndexes position for position; TeamItemTouchEndHandler uses
        /// this to find a team champion's grid index.
        /// </summary>
        private List<int> _selectedIDs;

        // Filtered Champions List
        private ScrollableListBase list_champions;

        // Team List
        private TeamLoadoutList list_team;
        /// <summary>
        /// Container for the leader trait label, description and button, so they are positioned as
        /// one block.
        /// </summary>
        private Sprite mc_leaderHolder;
        private SimpleButton btn_leader;
        private TextBase tf_leaderSkillLabel;
        private TextBase tf_leaderSkillValue;
        private SimpleButton btn_setDefense;

        // Data
        public Loadout DefenseLoadout { get; set; }

        public ChampionFilter Filter { get; set; }

        public List<ChampionVO> Champions { get; private set; }
        /// <summary>
        /// Team slot of the champion whose leader trait is used; -1 means no leader, and
        /// ElementAtOrDefault then returns null, which RefreshLeaderSkill treats as having no
        /// leader.
        /// </summary>
        public int TeamLeaderIndex { get; private set; } = -1;
        /// <summary>
        /// Number of leader-capable champions in the team; the leader button can be clicked only
        /// when this is above one.
        /// </summary>
        public int TotalLeaders { get; private set; }

        public ArenaDefense()
        {
            
        }

        ///////////////
        // UIComponent
        ///////////////
        protected override void Init()
        {
            base.Init();

            // bg
            BitmapBase mc_leaderBg = new BitmapBase(menuArena.arena_defense_ornament);
            mc_leaderBg.Name = "mc_leaderBg";
            mc_leaderBg.X = 1058;
            mc_leaderBg.Y = 178;
            mc_leaderBg.Alpha = 0.1f;
            base.AddChild(mc_leaderBg);

            // Champions gradient
            Sprite mc_listSeparator = Draw.DrawRectangle(3, 940, 0x5869a1); // (88, 105, 161)
            mc_listSeparator.Name = "mc_listSeparator";
            mc_listSeparator.X = 574;
            mc_listSeparator.Y = 112;
            base.AddChild(mc_listSeparator);

            BitmapBase mc_listArrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
            mc_listArrow.Name = "mc_listArrow";
            mc_listArrow.X = 554;
            mc_listArrow.Y = 548;
            base.AddChild(mc_listArrow);

            mc_leaderHolder = new Sprite();
            mc_leaderHolder.Name = "mc_leaderHolder";
            mc_leaderHolder.X = 624;
            mc_leaderHolder.Y = 874;
            base.AddChild(mc_leaderHolder);

            tf_leaderSkillValue = new TextBase();
            tf_leaderSkillValue.Name = "tf_leaderSkillValue";
            tf_leaderSkillValue.Width = 750;
            tf_leaderSkillValue.Height = 100;
            tf_leaderSkillValue.X = 151;
            tf_leaderSkillValue.Y = 70;
            tf_leaderSkillValue.FontName = "Roboto";
            tf_leaderSkillValue.FontSize = 30;
            tf_leaderSkillValue.TextColor = 0xd0d6f5;
            tf_leaderSkillValue.Align = TextFormatAlign.Left;
            tf_leaderSkillValue.VAlign = TextFormatVAlign.Top;
            tf_leaderSkillValue.UseDefaultShadow = false;
            tf_leaderSkillValue.IsUpperCase = false;
            tf_leaderSkillValue.Multiline = true;
            tf_leaderSkillValue.StringID = "menu.common_no_leader_trait";
            mc_leaderHolder.AddChild(tf_leaderSkillValue);

            tf_leaderSkillLabel = new TextBase();
            tf_leaderSkillLabel.Name = "tf_leaderSkillLabel";
            tf_leaderSkillLabel.Width = 800;
            tf_leaderSkillLabel.X = 150;
            tf_leaderSkillLabel.Y = 42;
            tf_leaderSkillLabel.Align = TextFormatAlign.Left;
            tf_leaderSkillLabel.FontName = "BebasNeue";
            tf_leaderSkillLabel.FontSize = 50;
            tf_leaderSkillLabel.TextColor = 0xeaecf6;
            tf_leaderSkillLabel.UseDefaultShadow = false;
            tf_leaderSkillLabel.IsUpperCase = true;
            tf_leaderSkillLabel.StringID = "menu.common_leader_trait";
            mc_leaderHolder.AddChild(tf_leaderSkillLabel);

            btn_leader = new SimpleButton(commonButton.btn_square_small);
            btn_leader.Name = "btn_leader";
            mc_leaderHolder.AddChild(btn_leader);

            BitmapBase mc_icon = new BitmapBase(menuTeamSelection.icon_btn_leader);
            mc_icon.Name = "mc_icon";
            // The icon is scaled before it is centred on the button's midpoint, so Center works
            // from the scaled size.
            mc_icon.ScaleX = mc_icon.ScaleY = 1.5f;
            mc_icon.X = btn_leader.Width * 0.5f;
            mc_icon.Y = btn_leader.Height * 0.5f;
            mc_icon.Center();
            btn_leader.Content.AddChild(mc_icon);

            ///////////////////////
            // Set Defense Button
            ///////////////////////
            btn_setDefense = new SimpleButton(commonButton.btn_large_orange, false, 0.74f);
            btn_setDefense.Name = "btn_setDefense";
            btn_setDefense.X = 1505;
            btn_setDefense.Y = 875;
            btn_setDefense.Textfield.Y = 64;
            btn_setDefense.LabelID = "menu.arena_btn_set_defense";
            base.AddChild(btn_setDefense);

            ////////////////////////////
            // Team DropList of Heroes
            ////////////////////////////
            list_team = new TeamLoadoutList(typeof(TeamSelectionChampionPortrait));
            list_team.Name = "list_team";
            list_team.X = 1337;
            list_team.Y = 374;
            list_team.Type = LoadoutTypes.PlayerTeam;
            list_team.ItemDataMethod = TeamItemDataHandler;
            base.AddChild(list_team);

            // Four slots: slot 0 is the larger top portrait, and slots 1 to 3 sit in a row 260
            // below it at -286, 0 and 286.
            list_team.ItemCount = 4;
            ChampionPortraitItem item1 = list_team.GetItem(0);
            item1.X = 0;
            item1.Y = 0;
            item1.ShowArenaDefenseIcon = true;
            item1.ScaleX = item1.ScaleY = 1.175f;
            item1.IsMainSelected = false;

            ChampionPortraitItem item2 = list_team.GetItem(1);
            item2.X = -286;
            item2.Y = 260;
            item2.ShowArenaDefenseIcon = true;

            ChampionPortraitItem item3 = list_team.GetItem(2);
            item3.X = 0;
            item3.Y = 260;
            item3.ShowArenaDefenseIcon = true;

            ChampionPortraitItem item4 = list_team.GetItem(3);
            item4.X = 286;
            item4.Y = 260;
            item4.ShowArenaDefenseIcon = true;

            //////////////////////////
            // Filtered Champion List
            //////////////////////////
            ////////////
            // ListView
            Rectangle view = new Rectangle(0, -100, 536, 1065);

            Rectangle viewPort = new Rectangle(0, 0, 536, 865);

            Rectangle mask = new Rectangle(-38,  -75, 574, 935);
            // Tiles use the same portrait type as the team list; viewPort is the visible 865-high
            // area inside the taller view, and the mask crops the list.
            list_champions = new ScrollableListBase(ListStrategies.STRATEGY_TILE, typeof(TeamSelectionChampionPortrait), view, viewPort, 0.85f, 3, 19.0f, 19.0f, false, 0.1f, 0.1f, 0.75f, 20.0f);
            list_champions.Name = "list_champions";
            list_champions.X = 36;
            list_champions.Y = 187;
            list_champions.AddMask(mask);
            list_champions.DeselectWhenSelected = true;

            list_champions.DeselectOldest = false;
            // Limited to four so the grid cannot select more champions than the team list has
            // slots.
            list_champions.MaxSelectableItems = 4;
            base.AddChild(list_champions);

            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _selectedIndexes = new List<int>();
            _selectedIDs = new List<int>();
            // Starts with a default filter; a caller can replace Filter before InitData, which
            // reads it.
            Filter = new ChampionFilter(-1, -1, null, true, true, true, null, -1, null, null, null, null, true, true, true, null);

            {
                var tut = Root.GetBridge<TutorialBridge>();
                // Registered under the same key that Destroy unregisters; both must change
                // together.
                tut.RegisterTarget("arena_btn_defense", btn_setDefense, 0.0f, -20.0f);
            }
        }

        protected override void Destroy()
        {
            {
                var tut = Root.GetBridge<TutorialBridge>();
                tut.UnregisterTarget("arena_btn_defense");
            }

            _inventoryBridge = null;
            base.Destroy();
        }

        /// <summary>
        /// Each handler added here is removed in UnregisterEventListeners, so the two lists must
        /// stay in step.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_setDefense.TouchEnd += SetDefenseTouchEndHandler;
            btn_leader.TouchEnd += LeaderTouchEndHandler;
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;
            list_champions.ItemHold += ChampionsItemHoldHandler;
            list_team.ItemTouchEnd += TeamItemTouchEndHandler;
            list_team.ItemHold += TeamItemHoldHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_setDefense.TouchEnd -= SetDefenseTouchEndHandler;
            btn_leader.TouchEnd -= LeaderTouchEndHandler;
            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
            list_champions.ItemHold -= ChampionsItemHoldHandler;
            list_team.ItemTouchEnd -= TeamItemTouchEndHandler;
            list_team.ItemHold -= TeamItemHoldHandler;
        }

        /// <summary>
        /// Sends only filled slots, compacted in order, and turns the leader slot into a position
        /// in that compacted list. For example, slots [A, empty, B, C] with TeamLeaderIndex 2 give
        /// champs [A, B, C] and leaderIdx 1; with no leader, leaderIdx stays -1.
        /// </summary>
        private void SetDefenseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var throbber = Root.GetControl<Throbber>();
            // The transaction name must match the one ended in SetDefenseCallback, or the throbber
            // is not closed.
            throbber.TransactionBegin("SetDefense");

            int leaderIdx = -1;
            var champs = new List<int>();
            foreach (var i in list_team.GetAllItems())
            {
                if (i.ChampionVO == null)
                    continue;

                champs.Add(i.ChampionVO.UniqueID);
                // Compares display items, so the leader is matched by slot rather than by champion
                // ID.
                if (TeamLeaderIndex >= 0 && list_team.GetItemByDataIndex(TeamLeaderIndex) == i)
                    leaderIdx = champs.Count - 1;
            }

            var bridge = Root.GetBridge<AsyncPVPBridge>();
            bridge.SetDefense(champs, leaderIdx, SetDefenseCallback);
        }

        /// <summary>
        /// Ends the throbber for every status, then calls InitData in every case, so the screen
        /// always goes back to the saved loadout. After a rejected request the player's unsaved
        /// edits are therefore lost.
        /// </summary>
        private void SetDefenseCallback(ArenaDefenseResponse response)
        {
            var throbber = Root.GetControl<Throbber>();
            throbber.TransactionEnd("SetDefense");
            switch (response.Status)
            {
                case Game.UserInterfaceRequestResponse.RequestStatus.OK:
                    // On success the profile is refreshed so other screens see the new defense.
                    Root.UpdateExtraPlayerProfile();
                    break;
                case Game.UserInterfaceRequestResponse.RequestStatus.InvalidParameters:
                    // Only the cooldown status gets a popup; other InvalidParameters statuses show
                    // nothing before the reload.
                    switch (response.ArenaDefenseStatus)
                    {
                        case ArenaDefenseResponse.ArenaDefenseResponseStatus.ErrorTimerNotElapsed:
                            {
                                // Time left before the next allowed change is the profile's
                                // next-allowed time minus the current server time, passed to the
                                // popup as formatted milliseconds.
                                var restTime = Root.Profile.NextAvailableArenaDefenseSet - Root.Profile.GetServerTime();
                                var parseParams = new object[] { TextUtilities.FormatTime(restTime.TotalMilliseconds) };
                                var localized = LocalizationManager.ParseStringID("menu.arena_popup_set_defense_cooldown_body", parseParams);
                                var gal = Root.GetControl<GenericAlert>();
                                gal.Alert(localized, "menu.arena_popup_set_defense_cooldown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                            }
                            break;
                    }
                    break;
                case Game.UserInterfaceRequestResponse.RequestStatus.Error:
                    Root.TimeoutAlert(false);
                    break;
            }

            InitData();
        }

        /// <summary>
        /// Grid tiles are filled by data index. Their selected state comes from _selectedIndexes,
        /// not from the tile, so a tile reused for another index shows the right state.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var cvo = e.DisplayItem as TeamSelectionChampionPortrait;
            cvo.ShowArenaDefenseIcon = true;
            // ElementAtOrDefault gives null for an index past the end instead of throwing.
            cvo.ChampionVO = Champions.ElementAtOrDefault(e.ItemIndex);
            cvo.IsSelected = _selectedIndexes.Contains(e.ItemIndex);
            cvo.ShowLeaderSkillIcon = true;
        }

        private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            // Held grid tiles open a preview even when ChampionVO is null; the team handler below
            // checks for that first.
            if(e.DisplayItem is TeamSelectionChampionPortrait item && Root != null)
                Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(item.ChampionVO));
        }

        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            if (e.DisplayItem is TeamSelectionChampionPortrait item && item?.ChampionVO != null && Root != null)
                Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(item.ChampionVO));
        }

        /// <summary>
        /// Uses the tile's champion when it has one, otherwise the champion at that grid index,
        /// because the event may arrive without a filled display item. The champion is added to the
        /// team, and its grid index and ID are recorded as a pair.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as TeamSelectionChampionPortrait;
            ChampionVO cvo;
            if (item?.ChampionVO != null)
            {
                item.IsSelected = true;
                cvo = item.ChampionVO;
            }
            else
                cvo = Champions.ElementAtOrDefault(e.ItemIndex);

            if (cvo != null)
            {
                // AddChampion returns the team data index used for that champion, which may become
                // the leader slot.
                var itemAdded = list_team.AddChampion(cvo);
                _selectedIndexes.Add(e.ItemIndex);
                _selectedIDs.Add(cvo.UniqueID);

                if (cvo.HasLeaderSkill)
                {
                    // The first leader-capable champion added becomes leader automatically; later
                    // ones keep the current leader and only raise TotalLeaders.
                    if (TeamLeaderIndex < 0)
                    {
                        TeamLeaderIndex = itemAdded;
                        ((TeamSelectionChampionPortrait)list_team.GetItemByDataIndex(itemAdded)).IsLeader = true;
                    }

                    // TotalLeaders is only recounted when the added champion has a leader skill,
                    // since no other addition changes it.
                    TotalLeaders = list_team.Champions.Count(x => x?.HasLeaderSkill == true);
                }
            }

            RefreshButtonState();
            RefreshLeaderSkill();
        }

        /// <summary>
        /// Removes the deselected champion from the team and uses the slot it left to decide
        /// whether a new leader is needed. The refreshes run before the tracking lists shrink, but
        /// they read only the team list, so the order does not affect them.
        /// </summary>
        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as TeamSelectionChampionPortrait;
            ChampionVO cvo;
            if (item != null)
            {
                item.IsSelected = false;
                cvo = item.ChampionVO;
            }
            else
                cvo = Champions.ElementAtOrDefault(e.ItemIndex);

            // RemoveChampion by champion returns the team slot it was in, which
            // CheckReplaceLeaderSkill compares with TeamLeaderIndex.
            var teamIdx = list_team.RemoveChampion(cvo);
            CheckReplaceLeaderSkill(cvo, teamIdx);
            RefreshButtonState();
            RefreshLeaderSkill();

            _selectedIndexes.Remove(e.ItemIndex);
            _selectedIDs.Remove(cvo.UniqueID);
        }

        private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Team slots past the number of team champions get null and show empty.
            TeamSelectionChampionPortrait item = (TeamSelectionChampionPortrait)e.DisplayItem;
            ChampionVO cvo = e.ItemIndex < list_team.Champions.Count ? list_team.Champions[e.ItemIndex] : null;
            // IsLeader needs both the leader slot and a leader-capable champion, so a slot without
            // a leader trait is never marked.
            item.IsLeader = TeamLeaderIndex == e.ItemIndex && item.ChampionVO?.HasLeaderSkill == true;
            item.ShowLeaderSkillIcon = true;
            item.ChampionVO = cvo;
        }

        /// <summary>
        /// Tapping a filled team slot removes that champion and clears its grid selection as well,
        /// so both lists agree.
        /// </summary>
        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            if (list_team.Champions.ElementAtOrDefault(e.ItemIndex) == null)
                return;

            ChampionVO cvo = list_team.RemoveChampion(e.ItemIndex);
            // The champion's position in _selectedIDs gives its grid index: with IDs [7, 3] and
            // indexes [12, 5], removing ID 3 gives position 1 and grid index 5.
            int listIdx = _selectedIndexes[_selectedIDs.IndexOf(cvo.UniqueID)];
            var item = (ChampionPortraitItem)list_champions.GetItemByDataIndex(listIdx);
            // The grid tile for that index may not be displayed, so a null item is only skipped;
            // the stored selection below is still cleared.
            if(item != null)
                item.IsSelected = false;
            _selectedIndexes.Remove(listIdx);
            _selectedIDs.Remove(cvo.UniqueID);
            // Removing the index from the list's own selection frees a place under
            // MaxSelectableItems and stops the tile from looking selected when it is drawn again.
            list_champions.SelectedIndexes.Remove(listIdx);

            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
            CheckReplaceLeaderSkill(cvo, e.ItemIndex);
            RefreshButtonState();
            RefreshLeaderSkill();
        }
        
        /// <summary>
        /// Opens the leader chooser with the current team and leader slot; the answer comes back in
        /// ChooseLeaderCallback.
        /// </summary>
        private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var gameplayBridge = Root.GetBridge<GameplayBridge>();
            gameplayBridge.ChooseLeaderFromLoadout(list_team.Champions, TeamLeaderIndex, ChooseLeaderCallback);
        }

        private void ChooseLeaderCallback(int result)
        {
            // A negative result leaves the leader unchanged; otherwise DisplayList redraws the
            // team so TeamItemDataHandler moves the IsLeader mark.
            if (result >= 0)
            {
                TeamLeaderIndex = result;
                list_team.DisplayList();
                RefreshLeaderSkill();
            }
        }

        /// <summary>
        /// Reloads the saved arena defense loadout, sets the grid's champion count, and selects the
        /// saved members in the grid. It then sets the leader slot from the saved trait index and
        /// refreshes the leader panel and Set Defense button.
        /// </summary>
        public void InitData()
        {
            var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            // The arena loadout is looked up by a name built from LevelType.Arena, two
            // "unassigned" parts and "Defense".
            DefenseLoadout = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.Arena, "unassigned", "unassigned", "Defense"));

            Champions = _inventoryBridge.GetInventory(Filter);
            foreach (var champion in Champions)
                champion.IsArenaDefenseMember = DefenseLoadout.TeamIds.Any(x => x == champion.UniqueID);
            list_champions.ItemCount = Champions.Count;
            // The tracking lists are cleared before the new selection is set, so any selection
            // handling that follows starts from empty lists.
            _selectedIndexes.Clear();
            _selectedIDs.Clear();
            List<int> selection = new List<int>();
            for(int i = 0; i < DefenseLoadout.TeamIds.Count; ++i)
            {
                var uniqueID = DefenseLoadout.TeamIds[i];
                // A saved member not in the filtered inventory gives FindIndex -1, and that -1 is
                // passed into the selection as it is.
                selection.Add(Champions.FindIndex(x => x.UniqueID == uniqueID));
            }

            list_champions.SelectedIndexes = selection;

            // Reads list_team.Champions after the selection is set, so it sees whatever that
            // assignment put in the team. A saved index out of range gives null and leaves the
            // portraits' leader flags untouched.
            var item = list_team.Champions.ElementAtOrDefault(DefenseLoadout.LeaderTraitIdx);
            if(item?.HasLeaderSkill == true)
            {
                foreach(TeamSelectionChampionPortrait portrait in list_team.GetAllItems())
                {
                    portrait.IsLeader = portrait.UniqueID == item.UniqueID;
                }
            }
            // Set from the saved index even when that slot's champion has no leader skill;
            // RefreshLeaderSkill then shows whatever champion is in that slot.
            TeamLeaderIndex  =DefenseLoadout.LeaderTraitIdx;
            RefreshButtonState();
            RefreshLeaderSkill();
        }

        /// <summary>
        /// Set Defense can be clicked only with at least one champion in the team; empty slots
        /// count as null.
        /// </summary>
        private void RefreshButtonState()
        {
            var numChamps = list_team.Champions.Count(x => x != null);
            btn_setDefense.MouseEnabled = (numChamps > 0);
        }

        /// <summary>
        /// Dims the label and hides the description and button when the leader slot is empty or -1.
        /// Otherwise it shows the leader's trait text, and makes the button clickable only when
        /// TotalLeaders is above one, because with a single leader-capable champion there is
        /// nothing to choose.
        /// </summary>
        private void RefreshLeaderSkill()
        {
            var champ = list_team.Champions.ElementAtOrDefault(TeamLeaderIndex);
            if (champ == null)
            {
                tf_leaderSkillLabel.Alpha = 0.5f;
                tf_leaderSkillValue.Visible = false;
                btn_leader.MouseEnabled = false;

                btn_leader.AssetBackground.Visible = false;
                return;
            }

            tf_leaderSkillLabel.Alpha = 1f;
            tf_leaderSkillValue.Visible = true;
            tf_leaderSkillValue.Text = champ.GetLeaderSkillDescriptionText();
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

        /// <summary>
        /// Only removing a leader-capable champion can change the leader or TotalLeaders. If the
        /// removed champion was the leader, the first other leader-capable team champion takes
        /// over, or TeamLeaderIndex becomes -1 when there is none.
        /// </summary>
        private void CheckReplaceLeaderSkill(ChampionVO championVO, int teamIndex)
        {
            if (championVO.HasLeaderSkill)
            {
                if (TeamLeaderIndex == teamIndex)
                {
                    // The UniqueID check leaves out the removed champion, so a slot that still
                    // holds it is not picked as the new leader.
                    TeamLeaderIndex = list_team.Champions.FindIndex(x => x != null && x.HasLeaderSkill && x.UniqueID != championVO.UniqueID);
                    var portrait = list_team.GetItemByDataIndex(TeamLeaderIndex) as TeamSelectionChampionPortrait;
                    // A -1 index or an undisplayed slot gives no portrait, so only the index
                    // changes.
                    if (portrait != null)
                        portrait.IsLeader = true;
                }

                TotalLeaders = list_team.Champions.Count(x => x?.HasLeaderSkill == true);
            }
        }
    }
}
