/*
 * A pop-up menu for selling many pieces of gear at once: the player picks items in a scrollable
 * inventory list, can narrow it by slot buttons and a gear-set grid, and sees the running count
 * and sell value beside a sell button. The chosen items live in SelectedGearIDs and
 * SelectedGearValue, while GearFilter decides which items InventoryBridge returns for the list,
 * for the per-set counts and for the selection kept after each refresh. OnFocusIn rebuilds the
 * data when it is stale, calling InitData before any refresh because the refreshes read GearFilter
 * and MaxInventory. A sale goes through a confirm alert and an awaited bridge call, then clears
 * the selection, refreshes the lists and labels and flags ChampionInventory's data as stale.
 * PendingOperation is raised during refreshes and resets so that tap and slot handlers leave the
 * filter and selection alone while they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Assets;
using UserInterface.Config;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;

using Game;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Init builds the whole display tree, and handlers are attached and detached through the
    /// focused-listener overrides.
    /// </summary>
    public class GearSell : PopUpMenu
    {
        /// <summary>
        /// Fetched at the end of Init; every gear query and the sell request go through it, so no
        /// handler may run before Init.
        /// </summary>
        private InventoryBridge InventoryBridge;

        /// Indicates if a pending operation is running to avoid spamming user interaction
        private bool PendingOperation = false;

        #region Displays
        private TextBase tf_title = null;
        private CloseButton btn_close = null;
        private Sprite mc_inventory = null;
        private TextBase tf_emptyList = null;
        /// <summary>
        /// The inventory list and the gear-set grid share one position, view size and mask, and
        /// RefreshFilterDisplay shows only one of them at a time.
        /// </summary>
        private ScrollableListBase list_inventory = null;
        private ScrollableListBase list_gearSets = null;
        private ListBase list_slots = null;
        /// <summary>
        /// Placed at the same spot as btn_noFilter; RefreshFilterDisplay keeps exactly one of the
        /// two visible.
        /// </summary>
        private SimpleButton btn_filter = null;
        private SimpleButton btn_noFilter = null;
        private ChampionInventoryGearDetail mc_gearDetails = null;
        private Sprite mc_sellDetails = null;
        private ImageLoaderBase mc_currencyIcon = null;
        private TextBase tf_currencyAmount = null;
        private TextBase tf_inventoryCount = null;
        private TextBase tf_selectedCount = null;
        private SimpleButton btn_sell = null;
        #endregion

        #region Selection
        /// <summary>
        /// Replaced by a new instance in InitData and on reset, but changed in place by the
        /// gear-set tap and the slot handlers.
        /// </summary>
        public GearFilter GearFilter { get; set; }
        /// <summary>
        /// Gear unique IDs in the order they were picked; the last entry is what the detail panel
        /// falls back to on a deselect. RefreshInventoryData replaces the whole list with the
        /// bridge's filtered result.
        /// </summary>
        public List<int> SelectedGearIDs { get; set; } = new List<int>();
        public int MaxInventory { get; set; }
        /// <summary>
        /// Summed sell price of the selection, kept up to date by taps: picking items worth 120 and
        /// 80 gives 200, dropping the 80 one gives 120. Each inventory refresh overwrites it with
        /// the bridge's total.
        /// </summary>
        public int SelectedGearValue { get; set; }
        #endregion

        public GearSell()
        {
            Name = "menu_gearSell";
            Mockup = "dh6_gear_sell.png";
        }

        protected override void Init()
        {
            base.Init();

            #region Background
            // Its 1865 by 1040 size is used at the end of Init to center mc_content on the stage.
            NineSliceBase bg = new NineSliceBase(menuPopup.popup_strechable, 1865, 1040, 2);
            bg.Name = "mc_background";
            mc_content.AddChild(bg);
            #endregion

            #region Sell details
            mc_sellDetails = new Sprite();
            mc_sellDetails.Name = "mc_sellDetails";
            mc_sellDetails.X = 1142;
            mc_sellDetails.Y = 676;
            mc_content.AddChild(mc_sellDetails);

            BitmapBase mc_sellBg = new BitmapBase(menuGearSell.gearSell_bg_sellItems);
            mc_sellBg.Name = "mc_sellBg";
            mc_sellDetails.AddChild(mc_sellBg);

            btn_sell = new SimpleButton(commonButton.btn_large_orange);
            btn_sell.Name = "btn_sell";
            btn_sell.X = 246;
            btn_sell.Y = 178;
            btn_sell.AssetBackground.Width = 420;
            btn_sell.AssetBackground.Height = 130;
            btn_sell.RefreshTextDisplay();
            btn_sell.Textfield.Y = 48;
            btn_sell.LabelID = "menu.champions_gear_mass_sell_btn_sell";
            mc_sellDetails.AddChild(btn_sell);

            tf_selectedCount = new TextBase();
            tf_selectedCount.Name = "tf_selectedCount";
            tf_selectedCount.X = 278;
            tf_selectedCount.Y = 120;
            tf_selectedCount.Width = 372;
            tf_selectedCount.FontName = "BebasNeue";
            tf_selectedCount.FontSize = 40;
            tf_selectedCount.TextColor = 9869556u;
            mc_sellDetails.AddChild(tf_selectedCount);

            tf_inventoryCount = new TextBase();
            tf_inventoryCount.Name = "tf_inventoryCount";
            tf_inventoryCount.X = 276;
            tf_inventoryCount.Y = 68;
            tf_inventoryCount.Width = 372;
            tf_inventoryCount.FontName = "BebasNeue";
            tf_inventoryCount.FontSize = 40;
            tf_inventoryCount.TextColor = 9869556u;
            mc_sellDetails.AddChild(tf_inventoryCount);

            tf_currencyAmount = new TextBase();
            tf_currencyAmount.Name = "tf_currencyAmount";
            tf_currencyAmount.X = 10;
            tf_currencyAmount.Y = 238;
            tf_currencyAmount.Width = 260;
            tf_currencyAmount.FontName = "BebasNeue";
            tf_currencyAmount.FontSize = 70;
            tf_currencyAmount.TextColor = 15396086u;
            mc_sellDetails.AddChild(tf_currencyAmount);

            // The loader region starts at minus half its 250 size, so X and Y mark the icon's
            // center; tapping the icon opens the soft currency's reward details.
            mc_currencyIcon = new ImageLoaderBase(-125, -125, 250, 250);
            mc_currencyIcon.Name = "mc_currencyIcon";
            mc_currencyIcon.X = 146;
            mc_currencyIcon.Y = 110;
            mc_currencyIcon.ImagePath = CurrencyData.GetShopCurrencyIconPath("Soft");
            mc_sellDetails.AddChild(mc_currencyIcon);
            #endregion

            #region ChampionGear details
            mc_gearDetails = new ChampionInventoryGearDetail();
            mc_gearDetails.Name = "mc_gearDetails";
            mc_gearDetails.X = 1142;
            mc_gearDetails.Y = 180;
            mc_gearDetails.Content.X = 0;
            mc_gearDetails.Content.Y = 0;
            mc_gearDetails.AssetBackground.Visible = false;
            // The detail panel here only shows the gear picked last, so its buttons are removed.
            mc_gearDetails.RemoveAllButtons();
            mc_content.AddChild(mc_gearDetails);
            BitmapBase mc_detailBg = new BitmapBase(menuGearSell.gearSell_bg_items_description);
            mc_detailBg.Name = "mc_detailBg";
            // Inserted at index 0 so the background sits behind the panel's content.
            mc_gearDetails.AddChildAt(mc_detailBg, 0);
            #endregion

            #region Inventory
            mc_inventory = new Sprite();
            mc_inventory.Name = "mc_inventory";
            mc_inventory.X = 60;
            mc_inventory.Y = 180;
            mc_content.AddChild(mc_inventory);

            BitmapBase mc_inventoryBg = new BitmapBase(menuGearSell.gearSell_bg_items);
            mc_inventoryBg.Name = "mc_inventoryBg";
            mc_inventory.AddChild(mc_inventoryBg);

            btn_noFilter = new SimpleButton(commonButton.btn_large_red);
            btn_noFilter.Name = "btn_noFilter";
            btn_noFilter.X = 752;
            btn_noFilter.Y = 715;
            btn_noFilter.Textfield.FontSize = 40;
            btn_noFilter.AssetBackground.Width = 278;
            btn_noFilter.AssetBackground.Height = 72;
            btn_noFilter.RefreshTextDisplay();
            btn_noFilter.LabelID = "menu.champions_grid_filter_reset";
            mc_inventory.AddChild(btn_noFilter);

            btn_filter = new SimpleButton(commonButton.btn_large);
            btn_filter.Name = "btn_filter";
            btn_filter.X = 752;
            btn_filter.Y = 715;
            btn_filter.Textfield.FontSize = 40;
            btn_filter.AssetBackground.Width = 278;
            btn_filter.AssetBackground.Height = 72;
            btn_filter.RefreshTextDisplay();
            btn_filter.LabelID = "menu.common_filters";
            mc_inventory.AddChild(btn_filter);

            // Holds one toggle per gear slot; InitData sets ItemCount and MaxSelectableItems to
            // HeroDef.MaxGear, so any number of slots can be on together, and a second tap
            // deselects a slot.
            list_slots = new ListBase();
            list_slots.Name = "list_slots";
            list_slots.X = 4;
            list_slots.Y = 696;
            list_slots.DeselectOldest = false;
            list_slots.DeselectWhenSelected = true;
            list_slots.CreateItemFunction = SlotsItemCreationHandler;
            mc_inventory.AddChild(list_slots);

            // Both lists use the first rectangle as their view area; the mask reaches 14 further
            // left and 23 further up, giving 1047 by 692 so rows are not clipped at the edges.
            Rectangle listmasksize = new Rectangle(0, 0, 1033, 645);
            Rectangle listmaskRect = new Rectangle(-14, -23, 1047, 692);

            list_gearSets = new ScrollableListBase(ListStrategies.STRATEGY_VERTICAL_LINE, typeof(GearTypeItem), listmasksize, null, 1f, 6, 65, 22, false, 0.1f, 0.1f, 0.75f, 20f);
            list_gearSets.Name = "list_gearSets";
            list_gearSets.X = 18;
            list_gearSets.Y = 28;
            list_gearSets.AddMask(listmaskRect);
            list_gearSets.DeselectWhenSelected = true;
            list_gearSets.DeselectOldest = false;
            list_gearSets.SfxItemTap = "sfx_ui_item_select";
            mc_inventory.AddChild(list_gearSets);

            list_inventory = new ScrollableListBase(ListStrategies.STRATEGY_VERTICAL_LINE, typeof(GearFullInfoItem), listmasksize, null, 0.95f, 6, 40, 24, false, 0.1f, 0.1f, 0.75f, 20f);
            list_inventory.Name = "list_inventory";
            list_inventory.X = 18;
            list_inventory.Y = 28;
            list_inventory.AddMask(listmaskRect);
            list_inventory.DeselectWhenSelected = true;
            list_inventory.DeselectOldest = false;
            mc_inventory.AddChild(list_inventory);

            // RefreshInventoryData shows this only when the inventory list has no rows and the
            // gear-set grid is hidden.
            tf_emptyList = new TextBase();
            tf_emptyList.Name = "tf_emptyList";
            tf_emptyList.X = 15;
            tf_emptyList.Y = 350;
            tf_emptyList.Width = 1025;
            tf_emptyList.FontName = "BebasNeue";
            tf_emptyList.FontSize = 50;
            tf_emptyList.TextColor = 9869556u;
            tf_emptyList.UseDefaultShadow = false;
            tf_emptyList.StringID = "menu.champions_gear_empty";
            mc_inventory.AddChild(tf_emptyList);
            #endregion

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.X = 1790;
            btn_close.Y = 76;
            mc_content.AddChild(btn_close);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 130;
            tf_title.Y = 76;
            tf_title.Width = 1610;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 15396086u;
            tf_title.Filters = TextColors.GetShadowByColor(5589488u, 3);
            tf_title.StringID = "menu.champions_gear_mass_sell_title";
            mc_content.AddChild(tf_title);

            // Centers the content: with a stage 1920 wide, X = (1920 - 1865) * 0.5 = 27.5.
            mc_content.X = (Global.Master.Width - bg.Width) * 0.5f;
            mc_content.Y = (Global.Master.Height - bg.Height) * 0.5f;

            InventoryBridge = Root.GetBridge<InventoryBridge>();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Each handler attached here has a matching removal in UnregisterFocusedListeners; a
        /// handler added without its removal would run twice after the next refocus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_filter.TouchEnd += FilterTouchEndHandler;
            btn_noFilter.TouchEnd += NoFilterTouchEndHandler;
            btn_sell.TouchEnd += SellTouchEndHandler;

            list_inventory.ItemData += InventoryItemDataHandler;
            list_inventory.ItemTap += InventoryItemTapHandler;
            list_gearSets.ItemData += GearSetsItemDataHandler;
            list_gearSets.ItemTap += GearSetsItemTapHandler;
            list_slots.ItemSelect += SlotsItemSelectHandler;
            list_slots.ItemDeselect += SlotsItemDeselectHandler;

            mc_currencyIcon.TouchEnd += currencyIconTouchEnd;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

			btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_filter.TouchEnd -= FilterTouchEndHandler;
            btn_noFilter.TouchEnd -= NoFilterTouchEndHandler;
            btn_sell.TouchEnd -= SellTouchEndHandler;

            list_inventory.ItemData -= InventoryItemDataHandler;
            list_inventory.ItemTap -= InventoryItemTapHandler;
            list_gearSets.ItemData -= GearSetsItemDataHandler;
            list_gearSets.ItemTap -= GearSetsItemTapHandler;
            list_slots.ItemSelect -= SlotsItemSelectHandler;
            list_slots.ItemDeselect -= SlotsItemDeselectHandler;

            mc_currencyIcon.TouchEnd -= currencyIconTouchEnd;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // InitData comes first because it creates GearFilter, sizes the lists and reads
            // MaxInventory, all of which RefreshInventoryData uses; the detail content stays
            // hidden until an item is tapped.
            if (!IsDataUpToDate)
            {
                InitData();
                RefreshFilterDisplay(false);
                RefreshInventoryData();
                mc_gearDetails.Content.Visible = false;
                mc_gearDetails.Visible = true;

                IsDataUpToDate = true;
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

        /// <summary>
        /// Only swaps to the gear-set grid; inventory data is refreshed once a set is tapped.
        /// </summary>
        private void FilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RefreshFilterDisplay(true);
        }

        private void NoFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The previous flag is restored at the end instead of being set to false, so a caller
            // that was already pending stays pending. While it is raised, the slot handlers do not
            // touch the new filter if clearing SelectedIndexes fires deselect events.
            bool tmpPendingOperation = PendingOperation;
            PendingOperation = true;

            // Same arguments as InitData: no slot indexes and set type NONE.
            GearFilter = new GearFilter(false, -1, -1, null, GearSetData.Type.NONE, null, true);
            list_slots.SelectedIndexes = new int[0];
            RefreshFilterDisplay(false);
            RefreshInventoryData();

            PendingOperation = tmpPendingOperation;
        }

        private void SellTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The alert body is filled with the selection count and total value; the answer goes
            // to SellGearConfirmation.
            Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.champions_gear_mass_popup_confirm_body", SelectedGearIDs.Count, SelectedGearValue), "menu.champions_gear_popup_sell_title", "menu.common_btn_ok", "menu.common_btn_cancel", SellGearConfirmation, true, false);
        }

        private void currencyIconTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            RewardVO details = new RewardVO();
            details.Id = "Soft";
            details.Type = RewardType.Soft;
            Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(details);
        }

        /// <summary>
        /// Only a Confirm answer sells. The throbber transaction opened before the await is closed
        /// with the same "SellManyGear" key after it.
        /// </summary>
        private async void SellGearConfirmation(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root.GetControl<Throbber>().TransactionBegin("SellManyGear", null, true);
                await InventoryBridge.Profile.SellMultipleGearTask(Stage.World.CancellationToken, SelectedGearIDs);
                
                // Root may be null by the time the await returns; all UI work below runs only
                // while it is set.
                if (Root != null)
                {
                    Root.GetControl<Throbber>().TransactionEnd("SellManyGear");

                    // The reward is built before RefreshInventoryData, which overwrites
                    // SelectedGearValue with the bridge's total for the new selection.
                    SimpleReward reward = new SimpleReward(new RewardVO { Type = RewardType.Soft, Amount = SelectedGearValue }, 1.4f, 80);
                    Rectangle bounds = btn_sell.GetBounds(mc_content);
                    reward.X = bounds.X;
                    reward.Y = bounds.Y;
                    mc_content.AddChild(reward);
                    reward.PlayAnimation();
                    
                    // Cleared before the refresh so the bridge receives an empty prior selection
                    // for the sold items.
                    SelectedGearIDs.Clear();
                    RefreshInventoryData();
                    RefreshGearSetData();
                    RefreshSellData();
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_button_claim_reward");

                    // Flags the inventory menu's data as stale after the sale.
                    MenuStack.GetMenuByType<ChampionInventory>().IsDataUpToDate = false;
                }
            }
        }

        /// <summary>
        /// Fills the row for ItemIndex in the filtered, sorted gear list; the highlight is set from
        /// SelectedGearIDs each time, so it follows the gear ID rather than the row.
        /// </summary>
        private void InventoryItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            GearFullInfoItem item = (GearFullInfoItem)e.DisplayItem;
            item.SfxTouchEnd = null;
            item.GearVO = InventoryBridge.GetGearFromSortedList(e.ItemIndex, GearFilter);
            item.IsSelected = SelectedGearIDs.Contains(item.GearVO.UniqueID);
        }

        /// <summary>
        /// Toggles one item and ignored while an operation is pending. Example: pick A (50), B
        /// (30), C (20): value 100 and the panel shows C; dropping C gives 80 and the panel
        /// switches to B, the last ID left, while dropping A instead leaves the panel on C.
        /// </summary>
        private void InventoryItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            GearFullInfoItem item = (GearFullInfoItem)e.DisplayItem;

            if (!PendingOperation)
            {
                if (!SelectedGearIDs.Contains(item.GearVO.UniqueID))
                {
                    item.IsSelected = true;
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
                    SelectedGearIDs.Add(item.GearVO.UniqueID);
                    SelectedGearValue += InventoryBridge.GetGearSellPrice(item.GearVO).Value;
                    mc_gearDetails.GearVO = item.GearVO;
                    mc_gearDetails.Content.Visible = true;
                }
                else
                {
                    item.IsSelected = false;
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
                    SelectedGearIDs.Remove(item.GearVO.UniqueID);
                    SelectedGearValue -= InventoryBridge.GetGearSellPrice(item.GearVO).Value;
                    
                    if (SelectedGearIDs.Count == 0)
                    {
                        mc_gearDetails.Content.Visible = false;
                    }
                    else if (mc_gearDetails.GearVO.UniqueID != SelectedGearIDs.LastOrDefault())
                    {
                        // The panel gets a new GearVO built from the profile's gear for the last
                        // selected ID.
                        mc_gearDetails.GearVO = new GearVO(InventoryBridge.Profile.GetGear(SelectedGearIDs.LastOrDefault()));
                    }
                }

                RefreshSellData();
            }
        }

        /// <summary>
        /// The item index is used directly as the GearSetData.Type value. Its count uses the slots
        /// selected in list_slots, not GearFilter.SlotIndexes, combined with this item's set type.
        /// </summary>
        private void GearSetsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var geartype = e.DisplayItem as GearTypeItem;

            if (geartype != null)
            {
                geartype.GearType = (GearSetData.Type)e.ItemIndex;
                geartype.HasNewItems = false;
                geartype.SfxTouchEnd = null;

                geartype.Amount = InventoryBridge.GetGearInventoryCount(new GearFilter(false, -1, -1, list_slots.SelectedIndexes.ToList(), geartype.GearType, null, true));
            }
        }

        /// <summary>
        /// Writes the set type into the current filter and goes back to the inventory list; the
        /// button pair is left as is, so the reset button stays shown while a set filter applies.
        /// </summary>
        private void GearSetsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            GearFilter.GearSetType = (GearSetData.Type)e.ItemIndex;
            list_inventory.Visible = true;
            list_gearSets.Visible = false;
            RefreshInventoryData();
        }

        /// <summary>
        /// Icons use a 1-based number, so index 2 loads "gearSell_icon_slot_03.png"; items are
        /// spaced 122 apart and every item but the last shows a separator.
        /// </summary>
        private DisplayObject SlotsItemCreationHandler(int itemIndex, object[] args)
        {
            return new GearSellSlotItem(string.Format("menuGearSell/gearSell_icon_slot_0{0}.png", itemIndex + 1))
            {
                Name = "item_" + itemIndex,
                X = 122 * itemIndex,
                IsSelected = false,
                ShowSeparator = itemIndex < list_slots.ItemCount - 1
            };
        }

        private void SlotsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            ((GearSellSlotItem)(e.DisplayItem)).IsSelected = true;

			// The slot's look always follows the event, but the filter changes only when no
			// operation is pending; the Contains check keeps a slot index from being added twice.
			if (!PendingOperation)
			{
				if (!GearFilter.SlotIndexes.Contains(e.ItemIndex))
					GearFilter.SlotIndexes.Add(e.ItemIndex);

				RefreshInventoryData();
			}
        }

        private void SlotsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            ((GearSellSlotItem)(e.DisplayItem)).IsSelected = false;

			// Mirrors the select handler: the slot index leaves the filter and the list is
			// refiltered, unless an operation is pending.
			if (!PendingOperation)
			{
				if (GearFilter.SlotIndexes.Contains(e.ItemIndex))
					GearFilter.SlotIndexes.Remove(e.ItemIndex);

				RefreshInventoryData();
			}
        }

        private void InitData()
        {
            GearFilter = new GearFilter(false, -1, -1, null, GearSetData.Type.NONE, null, true);
            // One slot toggle per gear slot, all of them selectable together.
            list_slots.ItemCount = list_slots.MaxSelectableItems = HeroDef.MaxGear;
            list_gearSets.ItemCount = Enum.GetNames(typeof(GearSetData.Type)).Length - 1; // disregard "None" type
            MaxInventory = InventoryBridge.GetGearMaxInventory();
        }

        /// <summary>
        /// True shows the gear-set grid with the reset button and hides the empty-list text; false
        /// shows the inventory list with the filter button. The grid is redrawn from index 0 in
        /// both cases.
        /// </summary>
        private void RefreshFilterDisplay(bool showFilters)
        {
            if (showFilters) tf_emptyList.Visible = false;

            list_inventory.Visible = !showFilters;
            list_gearSets.Visible = showFilters;

            list_gearSets.DisplayList(0);

            btn_filter.Visible = !showFilters;
            btn_noFilter.Visible = showFilters;
        }

        private void RefreshInventoryData()
        {
			// Raised for the whole refresh and then restored to its previous value, so taps and
			// slot events arriving meanwhile make no changes.
			bool tmpPendingOperation = PendingOperation;
			PendingOperation = true;

            int totalValue = 0;
            // The bridge gets the filter and the current selection and returns the selection to
            // keep plus its total value through the out parameter.
            SelectedGearIDs = InventoryBridge.GetFilteredGearSellIDs(GearFilter, SelectedGearIDs, out totalValue);
            SelectedGearValue = totalValue;
            // Hides the detail content when its gear has left the selection; -1 stands in when the
            // panel has no gear yet.
            if (!SelectedGearIDs.Contains(mc_gearDetails.GearVO?.UniqueID ?? -1)) mc_gearDetails.Content.Visible = false;
            list_inventory.ItemCount = InventoryBridge.GetGearCount(GearFilter);
            RefreshGearSetData();
            RefreshSellData();

            tf_emptyList.Visible = list_inventory.ItemCount == 0 && !list_gearSets.Visible;
			PendingOperation = tmpPendingOperation;
        }

        private void RefreshGearSetData()
        {
            // Refreshes only the grid items on screen, starting at data index Value: with Value 3
            // and 6 visible items it recounts data indices 3 to 8 through the same data handler.
            for (int i = 0, count = list_gearSets.VisibleItems; i < count; ++i)
            {
                DisplayObject item = list_gearSets.GetItemByDataIndex(list_gearSets.Value + i);
                GearSetsItemDataHandler(list_gearSets, new ListViewItemEventArgs(list_gearSets.Value + i) { DisplayItem = item });
            }
        }

        private void RefreshSellData()
        {
            // Counts the whole inventory, unfiltered. At 199 of 200 the number uses colour
            // 15396086; at 200 of 200 or more it switches to 16135477.
            int totalCount = InventoryBridge.GetGearInventoryCount(null);
			uint inventoryColor = totalCount < MaxInventory ? 15396086u : 16135477u;
            tf_inventoryCount.Text = LocalizationManager.FromStringID("menu.champions_gear_mass_sell_inventory") + " <font color='" + inventoryColor.ToString() + "'>" + totalCount + "/" + MaxInventory + "</font>";
            tf_selectedCount.Text = LocalizationManager.FromStringID("menu.champions_gear_mass_sell_gear_selected") + " <font color='" + 15396086u + "'>" + SelectedGearIDs.Count + "</font>";
            tf_currencyAmount.Text = "+" + SelectedGearValue;

            // Selling is possible only with at least one item selected.
            btn_sell.MouseEnabled = SelectedGearIDs.Count > 0;
        }
    }
}
