/*
 * Builds the champion inventory menu's whole display tree in a single Init pass. It fetches two
 * bridges and the meta and gamepad components, then creates the controls: a drag zone for the
 * champion model, backgrounds, a column of six tab buttons, a hidden filter bar, view toggles, a
 * horizontally scrolling row of champion portraits, a holder for seven tab panels, and two hidden
 * message texts. Children are added in a deliberate order, because in this Flash-style display
 * list a later child draws above an earlier one. Tutorial targets are registered last, once every
 * control they point at exists.
 */
namespace UserInterface.Menus.Inventory
{
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Assets;
    using UserInterface.Bridges.Animation;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Menus.Inventory.Controls;
    using UserInterface.Utilities;

    public partial class ChampionInventory : MenuBase, IFastAccess
    {
        protected override void Init()
        {
            // Runs the base setup first, before this method reads Root or Stage.
            base.Init();

            // Both bridges are looked up by type from Root and kept in fields, so later code does
            // not repeat the lookup.
            this._inventoryBridge = this.Root.GetBridge<InventoryBridge>();

            this._animationBridge = this.Root.GetBridge<AnimationBridge>();

            // The zone is 800 by 900 and is placed at (1220, 150), so it covers stage x 1220 to
            // 2020 and y 150 to 1050, the right-hand area where the model is dragged.
            this.mc_modelHitzone = new SlideZone(800f, 900f);
            this.mc_modelHitzone.Name = "mc_championHitzone"; // hitzone for dragging champion

            this.mc_modelHitzone.X = 1220;
            this.mc_modelHitzone.Y = 150;

            // Touch moves inside the zone are routed to ModelTouchMoveHandler through this
            // delegate.
            this.mc_modelHitzone.MoveMethod = this.ModelTouchMoveHandler;

            // Added first, so every child added after it draws above it.
            this.AddChild(this.mc_modelHitzone);

            // background image, displayed behind champion
            this.mc_gradientBackground = new AssetBase(menuHeroInventory.bg_gradient);
            this.mc_gradientBackground.Name = "mc_gradientBackground";
            this.mc_gradientBackground.X = 0;
            this.mc_gradientBackground.Y = 0;
            // The gradient asset is enlarged by 10% horizontally and 15% vertically from the
            // origin, so it overruns the right and bottom edges of its native size.
            this.mc_gradientBackground.ScaleX = 1.1f;
            this.mc_gradientBackground.ScaleY = 1.15f;
            this.AddChild(this.mc_gradientBackground);

            // Creates a panel 707 wide and 1154 tall. At X 1340 it spans stage x 1340 to 2047. It
            // starts hidden and is 75% opaque whenever it is shown.
            this.mc_gridBackground = Draw.DrawRectangle(707, 1154, 1712452, null);
            this.mc_gridBackground.Name = "mc_gridBackground";
            this.mc_gridBackground.X = 1340;
            this.mc_gridBackground.Alpha = 0.75f;
            this.mc_gridBackground.Visible = false;
            this.AddChild(this.mc_gridBackground);

            // Created with no asset and kept hidden, so nothing appears at (1630, 600) until other
            // code gives it content and shows it.
            this.mc_speciaLogo = new AssetBase();
            this.mc_speciaLogo.Name = "mc_speciaLogo";
            this.mc_speciaLogo.X = 1630;
            this.mc_speciaLogo.Y = 600;
            this.mc_speciaLogo.Visible = false;
            this.AddChild(this.mc_speciaLogo);

            // The whole tab column is shifted down by this amount, so the button Y values below
            // are relative to it. For example, the stats button at Y 35 lands at stage Y 125.
            const float TAB_OFFSET_Y = 90;

            this.mc_tabButtonHolder = new Sprite();
            this.mc_tabButtonHolder.Name = "mc_tabButtonHolder";
            this.mc_tabButtonHolder.X = 0;
            this.mc_tabButtonHolder.Y = TAB_OFFSET_Y;

            // The background strip is 148 wide and 1065 tall. It is added to the holder before the
            // buttons so they draw on top of it.
            Sprite tabBg = Draw.DrawRectangleWithOutline(new Rectangle(0f, 0f, 148f, 1065), 3709871423u, 4282015643u, 2.5f, true);
            tabBg.Name = "mc_tabBackground";
            this.mc_tabButtonHolder.AddChild(tabBg);

            // Each tab button takes an off icon, an on icon and a localisation string ID. The six
            // buttons are stacked from stats at the top (Y 35) to outfits at the bottom (Y 735).
            // The gaps range from 130 to 150 rather than being uniform, so moving one button may
            // mean adjusting its neighbours.
            this.btn_outfits = new ChampionInventoryTabButton(menuHeroInventory.icon_outfit_off, menuHeroInventory.icon_outfit, "menu.champions_tab_outfits");
            this.btn_outfits.Name = "btn_outfits";
            // Every tab uses the same label offset of 105, which keeps the six labels in line with
            // each other.
            this.btn_outfits.AssetTabNameTF.Y = 105;
            this.btn_outfits.Y = 735;
            this.btn_outfits.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_tabButtonHolder.AddChild(this.btn_outfits);

            this.btn_rating = new ChampionInventoryTabButton(menuHeroInventory.icon_rating_off, menuHeroInventory.icon_rating, "menu.champions_tab_rating");
            this.btn_rating.Name = "btn_rating";
            this.btn_rating.AssetTabNameTF.Y = 105;
            this.btn_rating.Y = 595;
            this.btn_rating.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_tabButtonHolder.AddChild(this.btn_rating);

            this.btn_awaken = new ChampionInventoryTabButton(menuHeroInventory.icon_awaken_off, menuHeroInventory.icon_awaken, "menu.champions_tab_ascend");
            this.btn_awaken.Name = "btn_awaken";
            this.btn_awaken.AssetTabNameTF.Y = 105;

            this.btn_awaken.Y = 455;
            this.btn_awaken.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_tabButtonHolder.AddChild(this.btn_awaken);

            this.btn_gear = new ChampionInventoryTabButton(menuHeroInventory.icon_gear_off, menuHeroInventory.icon_gear, "menu.champions_tab_gear");
            this.btn_gear.Name = "btn_gear";
            this.btn_gear.AssetTabNameTF.Y = 105;
            this.btn_gear.Y = 325;
            this.btn_gear.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_tabButtonHolder.AddChild(this.btn_gear);

            this.btn_skills = new ChampionInventoryTabButton(menuHeroInventory.icon_skill_off, menuHeroInventory.icon_skill, "menu.champions_tab_skills");
            this.btn_skills.Name = "btn_skills";
            this.btn_skills.AssetTabNameTF.Y = 105;
            this.btn_skills.Y = 175;
            this.btn_skills.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_tabButtonHolder.AddChild(this.btn_skills);

            this.btn_stats = new ChampionInventoryTabButton(menuHeroInventory.icon_info_off, menuHeroInventory.icon_info, "menu.champions_tab_info");
            this.btn_stats.Name = "btn_stats";
            this.btn_stats.AssetTabNameTF.Y = 105;
            this.btn_stats.Y = 35;
            this.btn_stats.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_tabButtonHolder.AddChild(this.btn_stats);

            // Starts hidden. Its X of 70 is added to each child's X, so the element filter at 305
            // sits at stage x 375.
            this.mc_filterHolder = new Sprite();
            this.mc_filterHolder.Name = "mc_filtersHolder";
            this.mc_filterHolder.Visible = false;
            this.mc_filterHolder.X = 70;
            this.AddChild(this.mc_filterHolder);

            this.mc_filterSeparator = new AssetBase(menuHeroInventory.grid_separator);
            this.mc_filterSeparator.Name = "mc_filterSeparator";
            this.mc_filterSeparator.X = 20;
            this.mc_filterSeparator.Y = 948;
            this.mc_filterHolder.AddChild(this.mc_filterSeparator);

            // The button is built with empty text and then given a string ID. UpdateAlign is
            // called only after the font size, scale and string ID are set, so the layout reflects
            // the final text and size.
            this.btn_elementFilter = new IconTextButton(commonButton.btn_large_blue, uiThrobber.loader_all_on, string.Empty, 10f, true);
            this.btn_elementFilter.Name = "btn_elementFilter";
            this.btn_elementFilter.X = 305;
            this.btn_elementFilter.Y = 968;
            this.btn_elementFilter.Textfield.FontSize = 50;
            this.btn_elementFilter.Textfield.Filters = TextColors.BasicShadow;

            // A chained assignment that sets both scales to 0.75.
            this.btn_elementFilter.ScaleX = this.btn_elementFilter.ScaleY = 0.75f;
            this.btn_elementFilter.Textfield.StringID = "menu.common_element_all";
            this.btn_elementFilter.UpdateAlign();
            this.btn_elementFilter.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_filterHolder.AddChild(this.btn_elementFilter);

            this.btn_starFilter = new IconTextButton(commonButton.btn_large_blue, menuHeroInventory.icon_btn_starsDOWN, string.Empty, 10f, true);
            this.btn_starFilter.Name = "btn_starFilter";
            this.btn_starFilter.X = 615;
            this.btn_starFilter.Y = 968;
            this.btn_starFilter.Textfield.FontSize = 50;
            this.btn_starFilter.Textfield.Filters = TextColors.BasicShadow;

            this.btn_starFilter.ScaleX = 0.75f;
            this.btn_starFilter.ScaleY = 0.75f;
            this.btn_starFilter.Textfield.StringID = "menu.champions_grid_filter_stars";
            this.btn_starFilter.UpdateAlign();
            this.btn_starFilter.SfxTouchEnd = "sfx_ui_tabs";
            this.mc_filterHolder.AddChild(this.btn_starFilter);

            // The filter buttons form two rows, at Y 968 and Y 1056, across the columns X 305, 615
            // and 925. The level and class filters are SimpleButtons whose text comes only from
            // their string ID, with no UpdateAlign call.
            this.btn_levelFilter = new SimpleButton(commonButton.btn_large_blue);
            this.btn_levelFilter.Name = "btn_levelFilter";
            this.btn_levelFilter.X = 925;
            this.btn_levelFilter.Y = 968;
            this.btn_levelFilter.ScaleX = 0.75f;
            this.btn_levelFilter.ScaleY = 0.75f;
            this.btn_levelFilter.Textfield.Filters = TextColors.BasicShadow;
            this.btn_levelFilter.SfxTouchEnd = "sfx_ui_tabs";

            this.btn_levelFilter.Textfield.StringID = "menu.champions_grid_filter_level_all";
            this.mc_filterHolder.AddChild(this.btn_levelFilter);

            this.btn_mobaFilter = new SimpleButton(commonButton.btn_large_blue);
            this.btn_mobaFilter.Name = "btn_mobaFilter";
            this.btn_mobaFilter.X = 305;
            this.btn_mobaFilter.Y = 1056;
            this.btn_mobaFilter.ScaleX = 0.75f;
            this.btn_mobaFilter.ScaleY = 0.75f;
            this.btn_mobaFilter.Textfield.Filters = TextColors.BasicShadow;
            this.btn_mobaFilter.SfxTouchEnd = "sfx_ui_tabs";

            this.btn_mobaFilter.Textfield.StringID = "menu.champions_grid_filter_mode_all";
            this.mc_filterHolder.AddChild(this.btn_mobaFilter);

            this.btn_classFilter = new SimpleButton(commonButton.btn_large_blue);
            this.btn_classFilter.Name = "btn_classFilter";
            this.btn_classFilter.X = 615;
            this.btn_classFilter.Y = 1056;
            this.btn_classFilter.ScaleX = 0.75f;
            this.btn_classFilter.ScaleY = 0.75f;
            this.btn_classFilter.Textfield.Filters = TextColors.BasicShadow;
            this.btn_classFilter.SfxTouchEnd = "sfx_ui_tabs";

            this.btn_classFilter.Textfield.StringID = "menu.champions_grid_filter_class_all";
            this.mc_filterHolder.AddChild(this.btn_classFilter);

            // Unlike the other filter buttons, the reset button uses the plain large button asset
            // and is given no touch sound here.
            this.btn_filterReset = new SimpleButton(commonButton.btn_large);
            this.btn_filterReset.Name = "btn_filterReset";
            this.btn_filterReset.X = 925;
            this.btn_filterReset.Y = 1056;
            this.btn_filterReset.ScaleX = 0.75f;
            this.btn_filterReset.ScaleY = 0.75f;
            this.btn_filterReset.Textfield.Filters = TextColors.BasicShadow;

            this.btn_filterReset.Textfield.StringID = "menu.champions_grid_filter_reset";
            this.mc_filterHolder.AddChild(this.btn_filterReset);

            // The square drawn from -42 to 43 on both axes is centred on the button's origin. It
            // is inserted at index 0 of Content so it draws behind the settings icon.
            this.btn_option = new SimpleButton(uiFreemiumBar.icon_settings, true);
            this.btn_option.Name = "btn_option";
            Sprite btnbg = Draw.DrawRectangleWithOutline(-42, -42, 85, 85, 570425344u, 587202559u, 2f, true);
            btnbg.Name = "mc_btnBg";
            this.btn_option.Content.AddChildAt(btnbg, 0);
            this.btn_option.X = 1858;
            this.btn_option.Y = 69;
            this.AddChild(this.btn_option);

            // The grid and list toggles sit side by side at Y 20. Only the list toggle is marked
            // selected here, so the menu opens in list mode.
            this.btn_tabGrid = new CommonToggleButton(
                menuHeroInventory.icon_sorting_grid_off,
                menuHeroInventory.icon_sorting_grid_on);

            this.btn_tabGrid.Name = "btn_tabGrid";
            this.btn_tabGrid.X = 1685;
            this.btn_tabGrid.Y = 20;
            this.AddChild(this.btn_tabGrid);

            this.btn_tabList = new CommonToggleButton(
                menuHeroInventory.icon_sorting_default_off,
                menuHeroInventory.icon_sorting_default_on);

            this.btn_tabList.Name = "btn_tabList";
            this.btn_tabList.X = 1575;
            this.btn_tabList.Y = 20;
            this.btn_tabList.IsSelected = true;
            this.AddChild(this.btn_tabList);

            this.btn_hint = new SimpleButton(commonButton.button_help, true);
            this.btn_hint.Name = "btn_hint";
            this.btn_hint.X = 1970;
            this.btn_hint.Y = 70;
            this.AddChild(this.btn_hint);

            // The list is shifted right by 350. The small rect runs from 0 to 1700 in list space,
            // and the big rect runs from -350 to 1700. With the list at X 350, these cover stage x
            // 350 to 2050 and 0 to 2050 respectively.
            float leftoffset = 350;
            Rectangle smallrect = new Rectangle(0, 0, 2050 - leftoffset, 180);
            Rectangle bigrect = new Rectangle(-leftoffset, 0, 2050, 180);
            // Arguments are positional. The list lays out its items left-aligned and creates each
            // item as a ChampionInventoryChampionPortraitItem.
            ListSettings settings = new ListSettings(
                new LeftAlignedList(),
                typeof(ChampionInventoryChampionPortraitItem),
                bigrect,
                smallrect,
                0.75f,
                1,
                0f,
                16f,
                false,
                0.1f,
                0.1f,
                0.75f,
                20f);

            this.list_champions = new ScrollableListBase(settings);
            this.list_champions.Name = "list_champions";
            this.list_champions.X = leftoffset;
            this.list_champions.Y = 985;
            // All three list sound names are cleared, so item select, deselect and tap supply no
            // sound name from this list.
            this.list_champions.SfxItemSelect = null;
            this.list_champions.SfxItemDeselect = null;
            this.list_champions.SfxItemTap = null;

            // The mask spans list x -171 to 1829 and y -50 to 175. At the list's position that is
            // stage x 179 to 2179, which keeps portraits clear of the 148-wide tab column on the
            // left.
            this.list_champions.AddMask(new Rectangle(-171, -50f, 2000, 225));
            this.list_champions.ResetListOnItemSet = false;
            this.AddChild(this.list_champions);

            // The tab column is added only now, after the list, so it stacks above the list and
            // the backgrounds.
            this.AddChild(this.mc_tabButtonHolder);

            // The collection book button sits at (175, 968), between the tab column and the filter
            // bar.
            this.btn_collectionBook = new ButtonBase();
            this.btn_collectionBook.Name = "btn_collectionBook";
            this.btn_collectionBook.X = 175;
            this.btn_collectionBook.Y = 968;

            this.btn_collectionBook.LabelID = "menu.collection_book_btn_label";
            this.btn_collectionBook.SfxTouchEnd = "sfx_ui_tabs";
            this.AddChild(this.btn_collectionBook);

            // The background goes in at index 0 and the icon at index 1, so the icon draws on top
            // of the background.
            var bg = new BitmapBase(commonButton.btn_square_small);
            bg.Name = "mc_background";
            bg.Width = 172;
            bg.Height = 163;
            this.btn_collectionBook.Content.AddChildAt(bg, 0);

            var clickerCoins = new BitmapBase(menuCollectionBook.collectionBook_icon);
            clickerCoins.Name = "mc_icon";
            // The icon is centred on its own midpoint and then placed at (88, 66), close to the
            // horizontal middle of the 172-wide background.
            clickerCoins.Center(0.5f);
            clickerCoins.X = 88;
            clickerCoins.Y = 66;
            this.btn_collectionBook.Content.AddChildAt(clickerCoins, 1);

            this.btn_collectionBook.Textfield.Y = 126;
            // The label is sized to the background's width of 172, so it spans the full button.
            this.btn_collectionBook.Textfield.Width = bg.Width;

            // The count text is right-aligned in a 220-wide box starting at X 1340, so its right
            // edge is at 1560, just left of the list toggle at 1575.
            this.tf_championCount = new TextBase();
            this.tf_championCount.Name = "tf_championCount";
            this.tf_championCount.X = 1340;
            this.tf_championCount.Y = 30;
            this.tf_championCount.Width = 220;
            this.tf_championCount.Height = 80;
            this.tf_championCount.FontName = "BebasNeue";
            this.tf_championCount.FontSize = 35;
            this.tf_championCount.TextColor = 15396086u;
            this.tf_championCount.Filters = TextColors.BasicShadow;
            this.tf_championCount.Align = TextFormatAlign.RIGHT;
            this.tf_championCount.AntiSpillType = AntiSpillType.None;
            this.tf_championCount.Multiline = true;
            this.AddChild(this.tf_championCount);

            // The holder is added after the list, filters and buttons, so the tab panels it holds
            // draw above all of them.
            this.mc_mainHolder = new Sprite();
            this.mc_mainHolder.Name = "mc_mainHolder";
            this.AddChild(this.mc_mainHolder);

            this.mc_awakenTab = new ChampionInventoryTabAwaken();
            this.mc_awakenTab.Name = "mc_awakenTab";
            this.mc_mainHolder.AddChild(this.mc_awakenTab);

            this.mc_skillsTab = new ChampionInventoryTabSkills();
            this.mc_skillsTab.Name = "mc_skillsTab";
            this.mc_mainHolder.AddChild(this.mc_skillsTab);

            this.mc_statsTab = new ChampionInventoryTabStats();
            this.mc_statsTab.Name = "mc_statsTab";

            // The cheat buttons are shown only when the profile's flag is set. The flag is read
            // once, at this point.
            this.mc_statsTab.ButtonPowerUpCheat.Visible = this.Root.Profile.ShowCheatMenus;
            this.mc_statsTab.ButtonEvolveCheat.Visible = this.Root.Profile.ShowCheatMenus;

            this.mc_mainHolder.AddChild(this.mc_statsTab);

            this.mc_infosTab = new ChampionInventoryTabInfos();
            this.mc_infosTab.Name = "mc_infosTab";
            this.mc_mainHolder.AddChild(this.mc_infosTab);

            this.mc_ratingTab = new ChampionInventoryTabRating();
            this.mc_ratingTab.Name = "mc_ratingTab";
            this.mc_mainHolder.AddChild(this.mc_ratingTab);

            this.mc_gearTab = new ChampionInventoryTabGear();
            this.mc_gearTab.Name = "mc_gearTab";
            this.mc_mainHolder.AddChild(this.mc_gearTab);

            this.mc_outfitsTab = new ChampionInventoryTabOutfits();
            this.mc_outfitsTab.Name = "mc_outfitsTab";
            // The outfits panel is given this menu's UpdateOutfit method as a callback, so changes
            // made in that panel can reach the menu.
            this.mc_outfitsTab.UpdateOutfit = this.UpdateOutfit;
            this.mc_mainHolder.AddChild(this.mc_outfitsTab);

            // The two message texts are both hidden at start. This one sits on the right, at x
            // 1300 to 2040, and the other sits on the left, at x 80 to 1200.
            this.tf_noChampionAvailable = new TextBase();
            this.tf_noChampionAvailable.Name = "tf_noChampionAvailable";
            this.tf_noChampionAvailable.X = 1300;
            this.tf_noChampionAvailable.Y = 600;
            this.tf_noChampionAvailable.Width = 740;
            this.tf_noChampionAvailable.FontName = "Roboto";
            this.tf_noChampionAvailable.FontSize = 50;
            this.tf_noChampionAvailable.TextColor = 15396086u;
            this.tf_noChampionAvailable.Multiline = true;
            this.tf_noChampionAvailable.AntiSpillType = AntiSpillType.None;
            this.tf_noChampionAvailable.StringID = "menu.champions_grid_no_champion_selected";
            this.tf_noChampionAvailable.Visible = false;
            this.AddChild(this.tf_noChampionAvailable);

            this.tf_noChampionSelected = new TextBase();
            this.tf_noChampionSelected.Name = "tf_noChampionSelected";
            this.tf_noChampionSelected.X = 80;
            this.tf_noChampionSelected.Y = 500;
            this.tf_noChampionSelected.Width = 1120;
            this.tf_noChampionSelected.FontName = "Roboto";
            this.tf_noChampionSelected.FontSize = 50;
            this.tf_noChampionSelected.TextColor = 15396086u;
            this.tf_noChampionSelected.Multiline = true;
            this.tf_noChampionSelected.AntiSpillType = AntiSpillType.None;
            this.tf_noChampionSelected.StringID = "menu.champions_grid_no_champions_visible";
            this.tf_noChampionSelected.Visible = false;
            this.AddChild(this.tf_noChampionSelected);

            // The meta component comes from the world's global components. The gamepad component
            // is taken from the scene child named "UI".
            this.metaComponent = this.Stage.World.GetGlobalComponent<MetaComponent>();
            this._gamepadComponent = this.Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudGamepadComponent>();

            // Tutorial targets are registered after every control exists, because each one refers
            // to a field assigned above. Only the three tab buttons pass extra offsets. Panel
            // buttons such as ButtonPowerUp are reached through the panels created earlier.
            this.RegisterTutorialTarget("champion_btn_gear", this.btn_gear, 0, -19);
            this.RegisterTutorialTarget("champion_btn_stats", this.btn_stats, -27, -19);
            this.RegisterTutorialTarget("champion_btn_awaken", this.btn_awaken, -3, 5);

            this.RegisterTutorialTarget("champion_btn_powerup", this.mc_statsTab.ButtonPowerUp);
            this.RegisterTutorialTarget("champion_btn_evolve", this.mc_statsTab.ButtonEvolve);

            this.RegisterTutorialTarget("champion_awaken_btn_awaken", this.mc_awakenTab.ButtonAwaken);

            this.RegisterTutorialTarget("champion_list_champion", this.list_champions);

            this.RegisterTutorialTarget("champion_btn_collection", this.btn_collectionBook);
        }
    }
}
