/*
 * Holds the state and tab-switching logic of the champion inventory menu: its on-screen controls
 * as fields, and the champion list, selection, filters and vote data as properties. The CurrentTab
 * setter is the central path. It tells the tutorial bridge that the old tab's view is exiting,
 * tidies up after the Gear or Outfits tab, and adjusts the grid/list toggles and the freemium bar
 * for the new tab. It then stores the tab, calls DisplayTab and signals entry into the new view.
 * The constructor sets the menu's identity, title, background and freemium bar type, and fixes the
 * ordered list of stats to show.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Bridges;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;
using System;
using System.Collections.Generic;
using CharClass = Game.CharacterComponent.CharClass;
using Ixtarex.Engine.Math;
using Ixtarex.Aspects.AspectDefinitions; 

namespace UserInterface.Menus.Inventory 
{ 
    public partial class ChampionInventory : MenuBase, IFastAccess
    {
        private ChampionInventoryParams _param;
        private InventoryBridge _inventoryBridge;
        private AnimationBridge _animationBridge;
        private OutfitData _previewSkinData;
        /// <summary>
        /// Filled once in the constructor with eight stat types; their order is the order they are
        /// added there.
        /// </summary>
        private List<Stats.Type> _shownStats;
        private MetaComponent metaComponent;
        protected HudGamepadComponent _gamepadComponent;
        private InventoryTab _currentTab;
        private UserInterface.Components.TextBase tf_noChampionSelected;
        private UserInterface.Components.TextBase tf_noChampionAvailable;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_tabButtonHolder;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabButton btn_stats;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabButton btn_skills;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabButton btn_gear;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabButton btn_awaken;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabButton btn_rating;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabButton btn_outfits;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_filterHolder;
        private UserInterface.Controls.CommonButtons.IconTextButton btn_elementFilter;
        private UserInterface.Controls.CommonButtons.IconTextButton btn_starFilter;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_levelFilter;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_mobaFilter;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_classFilter;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_filterReset;
        private UserInterface.Components.AssetBase mc_filterSeparator;
        private UserInterface.Controls.CommonButtons.CommonToggleButton btn_tabGrid;
        private UserInterface.Controls.CommonButtons.CommonToggleButton btn_tabList;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_gridBackground;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_mainHolder;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabRating mc_ratingTab;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabInfos mc_infosTab;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats mc_statsTab;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabSkills mc_skillsTab;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear mc_gearTab;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabAwaken mc_awakenTab;
        private UserInterface.Menus.Inventory.Controls.ChampionInventoryTabOutfits mc_outfitsTab;
        private UserInterface.Components.ButtonBase btn_collectionBook;
        private UserInterface.Components.ScrollableListBase list_champions;
        private UserInterface.Components.SlideZone mc_modelHitzone;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_option;
        private UserInterface.Components.AssetBase mc_gradientBackground;
        private UserInterface.Components.AssetBase mc_speciaLogo;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_hint;
        private UserInterface.Components.TextBase tf_championCount;

        /// <summary>
        /// Forwards both get and set to the base class member of the same name, so this class holds
        /// no separate copy of the flag.
        /// </summary>
        public bool IsDataUpToDate { get => base.IsDataUpToDate; set => base.IsDataUpToDate = value; }
        public ChampionFilter Filter { get; private set; }
        public ChampionFilter GridFilter { get; private set; }
        public List<ChampionVO> Champions { get; private set; } = null;
        public ChampionVO SelectedChampion { get; set; } = null;
        /// <summary>
        /// Starts at -1 alongside a null SelectedChampion.
        /// </summary>
        public int SelectedChampionUniqueID { get; set; } = -1;
        
        public HeroVote UserVote { get; set; }
        public Dictionary<HeroVote, float> Rating { get; set; }

        public InventoryTab CurrentTab
        {
            get => _currentTab;
            set
            {
                // Cleared on every assignment, even when the same tab is set again.
                _previewSkinData = null;

                // Runs before _currentTab is reassigned, so the name is the old tab's: leaving
                // Gear sends "menu_championInventory_tab_gear".
                TutorialBridgeRef.DispatchExitView($"menu_championInventory_tab_{_currentTab.ToString().ToLower()}");

                // True whenever Awaken is either the tab being left or the tab being entered; the
                // Outfits branch below can still override it.
                bool needToHideModel = _currentTab == InventoryTab.Awaken || value == InventoryTab.Awaken;

                if (_currentTab == InventoryTab.Gear)
                {
                    // Leaving Gear reuses the gear-set close handler directly, passing null for
                    // both handler arguments.
                    GearSetCloseTouchEndHandler(null, null);
                }
                else if (_currentTab == InventoryTab.Outfits)
                {
                    // Assigned early so that any read of the current tab during SwitchGridAndList
                    // below already returns the new tab; it is assigned again further down.
                    _currentTab = value;
                    needToHideModel = true;
                    btn_tabGrid.Visible = true;
                    btn_tabList.Visible = true;
                    // When leaving Outfits with the grid toggle selected, the grid/list switch is
                    // redone and the model is no longer hidden; otherwise the model is hidden.
                    if (btn_tabGrid.IsSelected)
                    {
                        SwitchGridAndList();
                        needToHideModel = false;
                    }
                }

                if (value == InventoryTab.Outfits)
                {
                    btn_tabGrid.Visible = false;
                    btn_tabList.Visible = false;
                    // The grid toggle is cleared only for the duration of SwitchGridAndList and
                    // then set back, so it is still selected when the user leaves Outfits and the
                    // branch above runs.
                    if (btn_tabGrid.IsSelected)
                    {
                        btn_tabGrid.IsSelected = false;
                        SwitchGridAndList();
                        btn_tabGrid.IsSelected = true;
                    }
                }
                else
                {
                    // Every tab except Outfits resets the bar to one energy and two currencies and
                    // redraws it; entering Outfits leaves the bar's lists as they were.
                    Energies = new List<string> { "Energy" };
                    Currencies = new List<string> { "Soft", "Hard" };
                    RefreshFreemiumBarDisplay();
                }
                _currentTab = value;

                // Display only happens after _currentTab holds the new value, so DisplayTab works
                // on the new tab.
                DisplayTab(needToHideModel);

                // Uses the reassigned field, so this names the new tab, unlike the exit call
                // above.
                TutorialBridgeRef.DispatchEnterView($"menu_championInventory_tab_{_currentTab.ToString().ToLower()}", true);
            }
        }

        public string BackgroundVFXPath { get; set; }

        public ChampionInventoryTabGear TabGear
        {
            get => mc_gearTab;
        }

        public ChampionInventoryTabButton GearTabButton
        {
            get => btn_gear;
        }

        public UserInterface.Components.ScrollableListBase ListChampions {
            get => list_champions;
        }

        /// <summary>
        /// Starts at -1.
        /// </summary>
        private int _reservedDisplayItemIndex = -1;
        /// <summary>
        /// Starts true for each new instance.
        /// </summary>
        private bool isFirstTime = true;

        /// <summary>
        /// Neutral is the first entry, which is the filter value before any element is chosen, and
        /// None, no element filter, is the last.
        /// </summary>
        private Element[] elementFilterDomain = {
            Element.Neutral,
            Element.Fire,
            Element.Nature,
            Element.Water,
            Element.Light,
            Element.Dark,
            Element.None
        };

        /// <summary>
        /// Eight entries in a fixed order, with MAX first and UNDEFINED last.
        /// </summary>
        private CharClass[] classFilterDomain = {
            CharClass.MAX,
            CharClass.TANK,
            CharClass.MAGE,
            CharClass.RANGED,
            CharClass.ASSASSIN,
            CharClass.MELEE,
            CharClass.SUPPORT,
            CharClass.UNDEFINED,
        };

        /// <summary>
        /// Defaults to true; being protected, derived menus can change it.
        /// </summary>
        protected bool PlayVo = true;

        #region Code 

        public ChampionInventory()
        {
            base.Name = "menu_championInventory";
            ViewId = "menu_championInventory";

            TitleStrId = "Hall of Champions";

            // At construction CurrentTab still returns the enum's default value, so the mockup
            // file name is built from that tab's name in lower case.
            Mockup = "dh6_heroes_select_" + CurrentTab.ToString().ToLower() + ".png";
            BackgroundType = BackgroundType.SeeThrough;

            FreemiumDisplayType = UserInterface.Controls.FreemiumBar.FreemiumDisplayType.Champion;

            // Eight stats are added in this order: attack, defense, crit damage, resistance, crit
            // rate, evasion, health and heal received multiplier.
            _shownStats = new List<Stats.Type>();
            _shownStats.Add(Stats.Type.Attack);
            _shownStats.Add(Stats.Type.Defense);
            _shownStats.Add(Stats.Type.CritDamage);
            _shownStats.Add(Stats.Type.Resistance);
            _shownStats.Add(Stats.Type.CritRate);
            _shownStats.Add(Stats.Type.Evasion);
            _shownStats.Add(Stats.Type.Health);
            _shownStats.Add(Stats.Type.HealReceivedMultiplier);
        }


        #endregion // END Code
        #region Switch 

        /// <summary>
        /// Static, so a single map keyed by FastTokenKey is shared by every instance of this menu.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion // END Switch
    } 
} 
