/*
 * Runs the research menu: a row of type tabs on top and a scrolling column of ResearchBuildingItem
 * cards below, both filled lazily through list events. The selected BuildingType drives the
 * screen. Changing it moves the tab highlight and resets the building list's item count from
 * ResearchBridge, and each card then gets its building from the bridge by index. Tapping a card
 * asks the bridge to level that building up, refreshing the list on success or showing a
 * GenericAlert otherwise. List handlers are attached only while the menu has focus, and the
 * fast-access members expose fields by token.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using UserInterface.Bridges.Research;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Research.Controls;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace UserInterface.Menus.Research
{
    /// <summary>
    /// Init must run before focus, because every handler below uses the lists and the bridge that
    /// Init creates.
    /// </summary>
    public class Research : MenuBase, IFastAccess
    {
        // Bridge
        private ResearchBridge _researchBridge;

        // Local vars
        private BuildingType _selectedType = 0;

        // components
        private ListBase list_types      = null;
        private ScrollableListBase list_buildings = null;
        private TextBase tf_debug = null;

        /// <summary>
        /// Setting the property, unlike writing _selectedType, updates the tab highlights and
        /// reloads the building count; setting the current value again still reloads.
        /// </summary>
        public BuildingType SelectedType
        {
            get
            {
                return _selectedType;
            }
            set
            {
                // 'self removing/adding'
                SetSelectedType(value);

                RefreshBuildingData();
            }
        }
        public Research()
        {
            Name = "menu_research";
            TitleStrId = "Research";
        }


        protected override void Init()
        {
            base.Init();

            // The list creates ResearchBuildingItem cards itself; their content arrives later
            // through BuildingItemDataHandler.
            list_buildings = new ScrollableListBase(ListStrategies.FIXED_COLUMN, typeof(ResearchBuildingItem), new Rectangle(0, 0, 2048, 840), new Rectangle(0,0,2048,840), 1.0f, 1, 0);
            list_buildings.Name = "list_buildings";
            list_buildings.X = 48;
            list_buildings.Y = 330;
            AddChild(list_buildings);

            list_types = new ListBase();
            list_types.Name = "list_types";
            list_types.X = 48;
            list_types.Y = 158;
            // Tabs are created by TypeItemCreationHandler, while their labels are applied later by
            // TypeItemDataHandler.
            list_types.CreateItemFunction = TypeItemCreationHandler;
            AddChild(list_types);

            tf_debug = new TextBase();
            tf_debug.Name = "tf_debug";
            tf_debug.X = 200;
            tf_debug.Y = 400;
            tf_debug.Width = 600;
            tf_debug.FontName = "Roboto";
            tf_debug.FontSize = 50;
            tf_debug.TextColor = 0xeaecf6;
            tf_debug.Filters = new Filter[]{new GlowFilter(Ixtarex.Engine.Color32.FromARGB(0x3e3e3e), 6, 6, 4)};
            tf_debug.Text = "1234567890 12 34 56 78 90";
            AddChild(tf_debug);

            // The bridge is fetched after the children exist; the handlers that call it run only
            // once the focused listeners are registered.
            _researchBridge = Root.GetBridge<ResearchBridge>();
        }
        
        protected override void Destroy()
        {
            base.Destroy();

            // Cleared after base.Destroy so this menu no longer references the bridge.
            _researchBridge = null;
        }
        
        /// <summary>
        /// Attached on each focus-in and removed in UnregisterFocusedListeners, so an unfocused
        /// menu ignores list events. Each += needs its matching -=, or the handlers would run twice
        /// after the menu regains focus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_types.ItemData += TypeItemDataHandler;
            list_types.ItemTouchEnd += TypeItemTouchEndHandler;
            list_buildings.ItemData += BuildingItemDataHandler;
            list_buildings.ItemTap += BuildingItemTapHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_types.ItemData -= TypeItemDataHandler;
            list_types.ItemTouchEnd -= TypeItemTouchEndHandler;
            list_buildings.ItemData -= BuildingItemDataHandler;
            list_buildings.ItemTap -= BuildingItemTapHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Only when data is stale: two tabs are created, one for each of the first two
            // BuildingType values, and selecting Player loads the building list.
            if (!IsDataUpToDate)
            {
                list_types.ItemCount = 2;
                SelectedType = BuildingType.Player;

            }
        }

        /// <summary>
        /// Lays tabs out left to right with a 12 px gap: if a tab is 300 wide, tab 1 sits at X 312
        /// and tab 2 at X 624.
        /// </summary>
        private DisplayObject TypeItemCreationHandler(int itemIndex, object[] args)
        {
            var item = new CommonTabButton();
            item.Name = "item_" + itemIndex;
            item.X = itemIndex * (item.Width + 12);
            item.Y = 0;
            return item;
        }

        private void TypeItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as CommonTabButton;
            // Tab index and BuildingType value are the same number, so tab 0 is labeled with the
            // enum name of value 0.
            item.Label = ((BuildingType)e.ItemIndex).ToString();
        }

        private void TypeItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            // Goes through the property, so the highlight and the building list both update.
            SelectedType = (BuildingType)e.ItemIndex;
        }

        private void BuildingItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ResearchBuildingItem;
            // The index is relative to the currently selected type, so items refilled after a type
            // change show buildings of the new type.
            item.BuildingVO = _researchBridge.GetBuildingByIndex(SelectedType, e.ItemIndex);
        }

        private void BuildingItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ResearchBuildingItem;
            // The outcome of the level-up request is handled in BuildingLevelUpCallback.
            _researchBridge.LevelUpBuilding(item.BuildingVO.Id, BuildingLevelUpCallback);
        }

        private void BuildingLevelUpCallback(ResearchLevelUpResponse obj)
        {
            if (obj.SubStatus == ResearchLevelUpResult.Success)
            {
                // Reassigns ItemCount from the bridge so the list can rebuild its items with the
                // updated level and next cost.
                RefreshBuildingData();
            }
            else
            {
                var popup = Root.GetControl<GenericAlert>();
                // ErrorMessage is preferred; when it is null or empty, the name of SubStatus is
                // shown instead.
                popup.Alert(string.IsNullOrEmpty(obj.ErrorMessage)? obj.SubStatus.ToString(): obj.ErrorMessage, "", "menu.common_btn_ok", "menu.common_btn_cancel");

            }
        }

        /// <summary>
        /// The old highlight is found with the type stored before the change, so _selectedType must
        /// be updated between the two lookups. Either button may be null when the tab does not
        /// exist yet.
        /// </summary>
        private void SetSelectedType(BuildingType type)
        {
            // remove previous tab
            var previousButton = list_types.GetItemByDataIndex((int)_selectedType) as CommonTabButton;
            if (previousButton!=null)
            {
                previousButton.IsSelected = false;
            } 
            _selectedType = type;

            // Set new button 
            var newButton = list_types.GetItemByDataIndex((int)_selectedType) as CommonTabButton;
            if (newButton != null)
            {
                newButton.IsSelected = true;
            }
        }

        private void RefreshBuildingData()
        {
            // Only the count is set here; card contents are filled item by item through
            // BuildingItemDataHandler.
            list_buildings.ItemCount = _researchBridge.GetBuildingCount(SelectedType);
        }

        /// <summary>
        /// Level 0 tokens are members declared here. Token 6 runs SelectedType with its highlight
        /// and reload, while token 2 only writes the field. Nonzero levels go to MenuBase with the
        /// level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                {
                    this._researchBridge = ((ResearchBridge)(value));
                    break;
                }
                case 2:
                {
                    this._selectedType = ((Game.BuildingType)(value));
                    break;
                }
                case 3:
                {
                    this.list_types = ((UserInterface.Components.ListBase)(value));
                    break;
                }
                case 4:
                {
                    this.list_buildings = ((UserInterface.Components.ScrollableListBase)(value));
                    break;
                }
                case 5:
                {
                    this.tf_debug = ((UserInterface.Components.TextBase)(value));
                    break;
                }
                case 6:
                {
                    this.SelectedType = ((Game.BuildingType)(value));
                    break;
                }
                default:
                {
                    throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Uses the same numbering as SetFastValue; unknown level-0 tokens throw
        /// FastAccessException.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.GetFastValue(token, level - 1);
            }
            switch (token)
            {
                case 1:
                {
                    return this._researchBridge;
                }
                case 2:
                {
                    return this._selectedType;
                }
                case 3:
                {
                    return this.list_types;
                }
                case 4:
                {
                    return this.list_buildings;
                }
                case 5:
                {
                    return this.tf_debug;
                }
                case 6:
                {
                    return this.SelectedType;
                }
                default:
                {
                    throw new FastAccessException(token);
                }
            }
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap = null;

        /// <summary>
        /// Synchronized locks on the type, so the map is built once even when first calls overlap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int FastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(6) {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Research", "_researchBridge"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Research", "_selectedType"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Research", "list_types"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Research", "list_buildings"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Research", "tf_debug"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Research", "SelectedType"), 6 }
                };
            }
            int _token;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out _token))
            {
                // The level goes in bits 24 and up: list_types at level 2 gives 3 | (2 << 24) =
                // 33554435.
                _token |= (level << 24);
            }
            else
            {
                // Names not declared here are resolved by MenuBase, one level further up.
                _token = MenuBase.__FastMethod(fastTokenKey, level + 1);
            }
            return _token;
        }
    }
}
