/*
 * Builds a debug team-selection screen where the player picks up to four champions from the
 * inventory list, sees them in a four-slot team list next to a four-slot opponent list, and starts
 * a mock battle. Init creates the display objects and fetches the mission and inventory bridges.
 * OnFocusIn sizes the lists each time the menu gains focus. The champion list's SelectedIndexes is
 * the shared state: selection events, team-slot filling and team taps all read or change it.
 * RefreshDisplay redraws the team list and sets the battle button from it, and the event handlers
 * are attached only while the menu is focused.
 */
using System;
using Ixtarex.Aspects;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.AbilityList;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.DailyQuestsList;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Debug.Menus.MockActionPhaseDebug;
using UserInterface.Debug.Menus.Utils;
using UserInterface.Debug.Popups.TimeSkip;
using UserInterface.Menus.HeroOverview;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Shop;
using UserInterface.Popups.InformationPopUp;
using UserInterface.Popups.MissionIntel;
using UserInterface.Popups.PopUpBackgroundBehaviour;
using UserInterface.Popups.PopUpManager;
using UserInterface.Popups.RewardRequirementsPopUp;
using UserInterface.Utilities;
using UserInterface.Assets;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;



namespace UserInterface.Debug.Menus.TeamSelectionBoss
{
    internal class TeamSelectionBoss : MenuBase, IFastAccess
    {
        /// <summary>
        /// Set in Init and cleared in Destroy, so the handlers that use these bridges rely on Init
        /// having run first.
        /// </summary>
        public MissionBridge MissionBridge { get; private set; }
        public InventoryBridge InventoryBridge { get; private set; }

        #region display

        /// <summary>
        /// Slot i of this list shows the champion at SelectedIndexes[i], so slot order follows the
        /// order of that collection.
        /// </summary>
        private TeamLoadoutList list_team;
        private TextBase tf_vs;
        private TeamLoadoutList list_opponents;
        private ScrollableListBase list_champions;
        private PlaceholderButton btn_battle;
        
        #endregion

        public TeamSelectionBoss()
        {
            Name = "menu_teamSelection";
            TitleStrId = "Battle";
        }

        protected override void Init()
        {
            base.Init();

            var mc_loadoutBackground = new Sprite();
            mc_loadoutBackground.Name = "mc_loadoutBackground";
            mc_loadoutBackground.Graphics.BeginFill(0x544D47);
            mc_loadoutBackground.Graphics.DrawRoundRect(0, 0, 1952, 591, 15, 15);
            mc_loadoutBackground.Graphics.EndFill();
            mc_loadoutBackground.X = 47;
            mc_loadoutBackground.Y = 140;
            mc_loadoutBackground.Alpha = 0.75f;
            AddChild(mc_loadoutBackground);

            btn_battle = new PlaceholderButton(573, 358, 0xD36300, 52);
            btn_battle.Name = "btn_battle";
            btn_battle.X = 1424;
            btn_battle.Y = 761;
            btn_battle.LabelID = "menu.common_btn_battle";
            AddChild(btn_battle);
            
            // The same rectangle is both the list's view bounds and, below, the source of its
            // clipping mask.
            var rectangle = new Rectangle(0, 0, 1385, 430);

            // Champions list display.
            list_champions = new ScrollableListBase(new ListSettings(new LeftAlignedList(), typeof(ChampionPortraitItem), rectangle, rectangle, 1.1f, 2, -87f, -38f));

            list_champions.Name = "list_champions";
            list_champions.X = 37f;
            list_champions.Y = 718f;
            list_champions.ItemDistance = ChampionsDistanceHandler;
            // Keeps the selection within the four team slots set up in OnFocusIn.
            list_champions.MaxSelectableItems = 4;
            list_champions.Mask = Utilities.Draw.DrawRectangle(rectangle);
            list_champions.Mask.Name = "mask";
            // The mask is inserted at child index 0 so it sits beneath the list's items.
            list_champions.AddChildAt(list_champions.Mask, 0);
            // Lets a tap on an already selected portrait clear its selection.
            list_champions.DeselectWhenSelected = true;
            AddChild(list_champions);
            
            // Opponents list display.
            list_opponents = new TeamLoadoutList();
            list_opponents.Name = "list_opponents";
            list_opponents.X = 1592;
            list_opponents.Y = 434;
            // Opponent slots are display-only and take no touch input.
            list_opponents.MouseEnabled = list_opponents.MouseChildren = false;
            AddChild(list_opponents);

            tf_vs = new TextBase();
            tf_vs.Name = "tf_vs";
            tf_vs.X = 834;
            tf_vs.Y = 395;
            tf_vs.FontSize = 72;
            tf_vs.TextColor = 0xD5CCB2;
            tf_vs.Width = 300f;
            tf_vs.Text = "VS";
            AddChild(tf_vs);
            list_team = new TeamLoadoutList();
            list_team.Name = "list_team";
            list_team.X = 448;
            list_team.Y = 434;
            AddChild(list_team);

            MissionBridge = Root.GetBridge<MissionBridge>();
            InventoryBridge = Root.GetBridge<InventoryBridge>();


        }
        protected override void Destroy()
        {
            base.Destroy();

            MissionBridge = null;
            InventoryBridge = null;
        }
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Each handler added here is removed in UnregisterFocusedListeners; keep the two in
            // step so that focusing the menu again does not attach a handler twice.
            btn_battle.TouchEnd += BattleTouchEndHandler;
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += HeroesItemDeselectHandler;
            list_team.ItemData += TeamItemDataHandler;
            list_team.ItemTap += TeamItemTapHandler;
            list_opponents.ItemData += OpponentsItemDataHandler;
        }
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_battle.TouchEnd -= BattleTouchEndHandler;
            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= HeroesItemDeselectHandler;
            list_team.ItemData -= TeamItemDataHandler;
            list_team.ItemTap -= TeamItemTapHandler;
            list_opponents.ItemData -= OpponentsItemDataHandler;

        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The champion count is read again on every focus, so changes to the inventory show up
            // when the menu is reopened.
            list_champions.ItemCount = InventoryBridge.GetChampionInventoryCount();
            list_opponents.ItemCount = 4;
            list_team.ItemCount = 4;

            // The selection survives focus changes, so the button state is set here as well as in
            // RefreshDisplay.
            btn_battle.MouseEnabled = list_champions.SelectedIndexes.Count > 0;
        }

        #region Front Button Handlers

        private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The mock action phase starts with placeholder IDs in place of a real scenario and
            // mission.
            GameplayBridge.ScenarioID = "unassigned";
            GameplayBridge.MissionID = "unassigned";
            MenuStack.Push(typeof(MockActionPhaseDebug.MockActionPhaseDebug));
        }
        
        #endregion
        #region CHAMPION LIST
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var listItem = (ChampionPortraitItem)e.DisplayItem;
            listItem.ChampionVO = InventoryBridge.GetChampionFromSortedList(e.ItemIndex);
            // The highlight is taken from SelectedIndexes each time data is bound, so it follows
            // the selection rather than the display item.
            listItem.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
        }

        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var listItem = (ChampionPortraitItem)e.DisplayItem;
            // The display item may be null, but the selection has still changed, so the team list
            // is refreshed either way.
            if (listItem != null)
            {
                listItem.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
            }

            RefreshDisplay();
        }

        private void HeroesItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var listItem = (ChampionPortraitItem)e.DisplayItem;
            if (listItem != null)
            {
                listItem.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
            }

            RefreshDisplay();
        }

        private void ChampionsDistanceHandler(DisplayObject item, float distance)
        {
            var listItem = (ChampionPortraitItem)item;
            var offset = 0f;
            // Odd indexes are shifted by 90 and even ones are not: index 3 gives 3 % 2 = 1 and an
            // offset of 90, while index 4 gives 0.
            if (list_champions.GetItemIndex(item) % 2 > 0)
                offset = 90f;

            listItem.OffsetContent(offset);
        }
        #endregion
        #region TEAM LIST
        private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var listItem = (ChampionPortraitItem)e.DisplayItem;
            // Slots past the selection are blank: with two champions selected, slots 0 and 1 show
            // them and slots 2 and 3 are empty.
            if (e.ItemIndex >= list_champions.SelectedIndexes.Count)
            {
                listItem.IsEmpty = true;
                return;
            }

            listItem.IsEmpty = false;
            // The slot index picks a champion-list index out of the selection, and that index then
            // picks the champion from the sorted inventory.
            listItem.ChampionVO = InventoryBridge.GetChampionFromSortedList(list_champions.SelectedIndexes[e.ItemIndex]);
        }

        private void TeamItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // Taps on empty slots are ignored, and the check also keeps RemoveAt within range.
            if (e.ItemIndex < 0 || e.ItemIndex >= list_champions.SelectedIndexes.Count)
                return;

            list_champions.SelectedIndexes.RemoveAt(e.ItemIndex);
            // Redraws the champion list so the removed champion's portrait loses its highlight
            // through ChampionsItemDataHandler.
            list_champions.DisplayList();

            // Later slots move up after the removal: removing slot 1 out of three champions moves
            // the third champion into slot 1.
            RefreshDisplay();
        }
        #endregion
        #region OPPONENTS LIST
        /// <summary>
        /// No opponent data is read, so every opponent slot shows the default portrait.
        /// </summary>
        private void OpponentsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((ChampionPortraitItem)e.DisplayItem).Portrait = _loaded.portrait_default;
        }
        #endregion

        /// <summary>
        /// Runs after every selection change and enables battle only when at least one champion is
        /// picked.
        /// </summary>
        private void RefreshDisplay()
        {
            //Display team champions.
            list_team.DisplayList();

            btn_battle.MouseEnabled = list_champions.SelectedIndexes.Count > 0;
        }
    }
}
