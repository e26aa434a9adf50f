/*
 * Builds the display tree of the collection book menu, which has two tab pages: one for champions
 * and one for outfits. Init creates a drag zone for the model, a tab-button column, and a sprite
 * for each tab. Each tab gets its own list panel, with a scrollable list, filter buttons and count
 * labels. The champions tab also gets action buttons and a champion info block. The outfits tab
 * also gets an info block with purchase buttons and paging arrows. Siblings are positioned against
 * each other and some copy values from controls made earlier, so the construction order matters.
 * Bridge references are fetched last.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory
{
    public partial class CollectionBook : MenuBase, IFastAccess
    {
        /// <summary>
        /// Creates every child control and keeps references in fields for the rest of the partial
        /// class, which calls it through the base menu's initialization.
        /// </summary>
        protected override void Init()
        {
            // Runs the base setup first, so the menu is initialized before any children are
            // attached.
            base.Init();

            // Drag area of 1122 by 1042 starting at X 926, level with the list panels at Y 112;
            // drag moves are routed to ModelTouchMoveHandler.
            mc_modelHitzone = new SlideZone(1122, 1042)
            {
                Name = "mc_modelHitzone",
                X = 926,
                Y = 112,
                MoveMethod = ModelTouchMoveHandler
            };

            // Added first, so the hit zone sits under the tab sprites that are added after it.
            AddChild(mc_modelHitzone);

            // Parent for everything on the champions page: action buttons, champion info and the
            // list panel.
            mc_championsTab = new Sprite
            {
                Name = "mc_championsTab",
            };
            AddChild(mc_championsTab);

            // Parent for the outfits page: its list panel, info block and hint button.
            mc_outfitsTab = new Sprite
            {
                Name = "mc_outfitsTab"
            };
            AddChild(mc_outfitsTab);

            // Vertical tab column starting at Y 90, which holds the background strip and both tab
            // buttons.
            mc_tabButtonHolder = new Sprite
            {
                Name = "mc_tabButtonHolder",
                MouseEnabled = false,
                X = 0,
                Y = 90,
            };

            // The strip is 148 wide, which matches the X of 148 where both list panels begin, so
            // the column and the panels meet edge to edge.
            Sprite bg = Utilities.Draw.DrawRectangleWithOutline(new Rectangle(0, 0, 148, 1065), 0xDD20253F, 0xFF3A5F9B, 2.5f);
            bg.Name = "mc_tabBackground";
            mc_tabButtonHolder.AddChild(bg);

            // Tab buttons take an off icon, an on icon and a localization key; the two tabs sit
            // 150 apart, at Y 40 and Y 190.
            btn_champions = new ChampionInventoryTabButton(Assets.menuHeroInventory.icon_info_off, Assets.menuHeroInventory.icon_info, "menu.collection_book_tab_champions")
            {
                Name = "btn_stats",
                Y = 40,
                SfxTouchEnd = "sfx_ui_tabs",
            };
            mc_tabButtonHolder.AddChild(btn_champions);

            btn_outfits = new ChampionInventoryTabButton(Assets.menuHeroInventory.icon_outfit_off, Assets.menuHeroInventory.icon_outfit, "menu.collection_book_tab_outfits")
            {
                Name = "btn_outfits",
                Y = 190,
                SfxTouchEnd = "sfx_ui_tabs",
            };
            mc_tabButtonHolder.AddChild(btn_outfits);

            // Holds the right-hand action column of the champions page.
            mc_buttonsHolder = new Sprite
            {
                Name = "mc_buttonsHolder",
                X = 0,
                Y = 0,
                MouseEnabled = false
            };
            mc_championsTab.AddChild(mc_buttonsHolder);
            // Vertical step for the action column: the column is built bottom-up from btn_location
            // at Y 1020, giving 890, 760 and 630 for the next three buttons.
            float spaceBetweenButtons = 130;

            btn_location = new SimpleButton(Assets.menuCollectionBook.collectionBook_btn_location)
            {
                Name = "btn_location",
                X = 1914,
                Y = 1020
            };
            mc_buttonsHolder.AddChild(btn_location);

            // Each later button takes its Y from the button made just before it, so these blocks
            // must stay in this order.
            btn_scroll = new SimpleButton(Assets.menuCollectionBook.collectionBook_btn_lore)
            {
                Name = "btn_scroll",
                X = 1914,
                Y = btn_location.Y - spaceBetweenButtons
            };
            mc_buttonsHolder.AddChild(btn_scroll);

            btn_stats = new SimpleButton(Assets.menuCollectionBook.collectionBook_btn_infos)
            {
                Name = "btn_stats",
                X = 1914,
                Y = btn_scroll.Y - spaceBetweenButtons
            };
            mc_buttonsHolder.AddChild(btn_stats);

            btn_rating = new SimpleButton(Assets.menuCollectionBook.collectionBook_btn_rating)
            {
                Name = "btn_rating",
                X = 1914,
                Y = btn_stats.Y - spaceBetweenButtons
            };
            mc_buttonsHolder.AddChild(btn_rating);

            // Every champion info element below is positioned relative to this point at (1100,
            // 795); pointer input is switched off for the holder and its children.
            mc_championHolder = new Sprite()
            {
                Name = "mc_championHolder",
                X = 1100f,
                Y = 795f,
                MouseChildren = false,
                MouseEnabled = false
            };

            mc_championsTab.AddChild(mc_championHolder);

            // Y is written as 1110 minus the holder's Y, so the text lands at absolute Y 1110
            // (1110 - 795 = 315 locally); it reads the holder's Y, so it must come after the
            // holder is set up.
            tf_obtained = new TextBase()
            {
                Name = "tf_obtained",
                X = 6,
                Y = 1110 - mc_championHolder.Y,
                Width = 1000,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.Left,
            };
            mc_championHolder.AddChild(tf_obtained);

            // Groups the tier, element and class visuals, shifted 30 below the holder's origin.
            mc_starElementHolder = new Sprite()
            {
                Name = "mc_starElementHolder",
                Y = 30
            };
            mc_championHolder.AddChild(mc_starElementHolder);

            BitmapBase mc_levelBackground = new BitmapBase(Assets.menuHeroInventory.infos_bg)
            {
                Name = "mc_levelBackground",
                X = 0,
                Y = 85
            };
            mc_starElementHolder.AddChild(mc_levelBackground);

            // Star row built with 61 as its constructor argument, shown at 85% scale, with at most
            // 5 tiers.
            list_tier = new LinearStarComponent(61)
            {
                Name = "list_tier",
                X = 320,
                Y = 166,
                ScaleX = 0.85f,
                ScaleY = 0.85f,
                TierMax = 5
            };
            mc_starElementHolder.AddChild(list_tier);

            mc_championElement = new ElementIcon
            {
                Name = "mc_element",
                X = 245,
                Y = 162,
                ScaleX = 0.65f,
                ScaleY = 0.65f
            };
            mc_starElementHolder.AddChild(mc_championElement);

            // Starts with a fixed class icon path, so the bitmap has content from the moment it is
            // created.
            mc_typeIcon = new BitmapBase("commonIcons/icon_class_Assassin.png")
            {
                Name = "mc_typeIcon",
                X = 50f,
                Y = 97
            };
            mc_starElementHolder.AddChild(mc_typeIcon);

            tf_championType = new TextBase()
            {
                Name = "tf_championType",
                X = 0f,
                Y = 205f,
                Width = 192f,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x9698F4,
                IsUpperCase = true
            };
            mc_starElementHolder.AddChild(tf_championType);

            BitmapBase mc_roleSeparator = new BitmapBase(Assets.menuHeroInventory.infos_separator)
            {
                Name = "mc_roleSeparator",
                X = 191f,
                Y = 95
            };
            mc_starElementHolder.AddChild(mc_roleSeparator);

            // Created with no image and placed at the holder's top.
            mc_role = new BitmapBase()
            {
                Name = "mc_role",
                X = 440,
                Y = 0
            };
            mc_championHolder.AddChild(mc_role);

            // Thin 4 by 84 bar set 45 above the holder's origin, at X 380.
            mc_separator = Draw.DrawRectangle(4, 84, 0x315282);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 380f;
            mc_separator.Y = -45f;
            mc_championHolder.AddChild(mc_separator);

            // For Modern Standard Arabic the name is raised by 60 and right-aligned; every other
            // language keeps Y 0 and left alignment.
            tf_championName = new TextBase()
            {
                Name = "tf_championName",
                X = 0f,
                Y = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? -60 : 0,
                Width = 830f,
                FontName = "BebasNeue",
                FontSize = 100,
                TextColor = 0xEAECF6,
                Filters = TextColors.LightBlueShadowLarge,
                Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left,
                VAlign = TextFormatVAlign.Bottom
            };
            mc_championHolder.AddChild(tf_championName);

            // Left list panel of the champions page, placed at X 148 so it starts at the right
            // edge of the tab column.
            Sprite mc_listHolder = new Sprite();
            mc_listHolder.Name = "mc_listHolder";
            mc_listHolder.X = 148;
            mc_listHolder.Y = 112;
            mc_listHolder.MouseEnabled = false;
            mc_championsTab.AddChild(mc_listHolder);

            // Added to the menu after both tab sprites, so the tab column stacks above their
            // content.
            AddChild(mc_tabButtonHolder);

            // Panel background 926 wide; the border drawn at X 926 below marks its right edge.
            Sprite mc_background = Utilities.Draw.DrawRectangle(926, 1044, 0x202642);
            mc_background.Name = "mc_background";
            mc_background.X = 0;
            mc_background.Y = 0;
            mc_listHolder.AddChild(mc_background);

            // Footer strip at Y 933, just above the filter buttons, which sit at Y 946.
            BitmapBase filterBackground = new BitmapBase(Assets.menuCollectionBook.collectionBook_bg_filter)
            {
                Name = "filterBackground",
                X = 1,
                Y = 933
            };
            mc_listHolder.AddChild(filterBackground);

            Sprite mc_border = Utilities.Draw.DrawRectangle(0, 0, 3, 1042, 0x526EA9);
            mc_border.Name = "mc_border";
            mc_border.X = 926;
            mc_listHolder.AddChild(mc_border);

            BitmapBase mc_listSeparator = new BitmapBase(Assets.menuCollectionBook.collectionBook_leftFrame_separator)
            {
                Name = "mc_separator",
                X = 34,
                Y = 94
            };
            mc_listHolder.AddChild(mc_listSeparator);

            // Hidden at first; it covers the middle of the panel, 485 down, for when the champion
            // list has nothing to show.
            tf_collectionBookEmptyList = new TextBase()
            {
                Name = "tf_emptyList",
                X = 35f,
                Y = 485,
                Width = 856,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                StringID = "menu.collection_book_empty",
                Visible = false
            };
            mc_listHolder.AddChild(tf_collectionBookEmptyList);

            // The mask starts 24 above the list's origin and is 3 taller than the list's own area,
            // so that top strip of the content stays visible.
            Rectangle dimensions = new Rectangle(0, 0, 901, 828);
            Rectangle dimensionsMask = new Rectangle(0, -24, 901, 831);
            // Vertical scrolling list of CollectionBookChampionPortraitItem entries; the select,
            // tap and deselect sounds are all set to null.
            list_champions = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(CollectionBookChampionPortraitItem),
                dimensions, dimensions, 0.85f, 5, 18, 18, false, 0.1f, 0.1f, 0.75f, 20f)
            {
                Name = "list_champions",
                SfxItemSelect = null,
                SfxItemTap = null,
                SfxItemDeselect = null,
                X = 35f,
                Y = 125f,
            };
            // The mask is added before the list is attached to the panel.
            list_champions.AddMask(dimensionsMask);
            mc_listHolder.AddChild(list_champions);

            // The three filter buttons sit in one row at X 10, 315 and 620, each scaled to 0.8.
            btn_tierFilter = new SimpleButton(Assets.commonButton.btn_large_blue)
            {
                Name = "btn_tierFilter",
                X = 10f,
                Y = 946f
            };
            btn_tierFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_tierFilter.LabelID = "menu.collection_book_filter_all_tier";
            btn_tierFilter.ScaleX = btn_tierFilter.ScaleY = 0.8f;
            btn_tierFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_tierFilter);

            // Unlike the tier filter, this button gets no label key here.
            btn_ascentionFilter = new SimpleButton(Assets.commonButton.btn_large_blue)
            {
                Name = "btn_ascentionFilter",
                X = 315f,
                Y = 946f
            };
            btn_ascentionFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_ascentionFilter.ScaleX = btn_ascentionFilter.ScaleY = 0.8f;
            btn_ascentionFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_ascentionFilter);

            // Element filter that shows an icon plus text; it is created with an empty string as
            // its text.
            btn_championElementFilter = new IconTextButton(Assets.commonButton.btn_large_blue, Assets.uiThrobber.loader_all_on, "", 10f)
            {
                Name = "btn_elementFilter",
                X = 620f,
                Y = 946f
            };
            btn_championElementFilter.Textfield.Filters = TextColors.BasicShadow;
            // Copies the font size from btn_ascentionFilter, so that button must be built before
            // this line.
            btn_championElementFilter.Textfield.FontSize = btn_ascentionFilter.Textfield.FontSize;
            btn_championElementFilter.ScaleX = btn_championElementFilter.ScaleY = 0.8f;
            btn_championElementFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_championElementFilter);

            // Star row drawn inside the tier filter's content; its 1 by 1 hit rectangle leaves
            // almost none of its area to take input over the button.
            list_tierFilter = new LinearStarComponent(61)
            {
                Name = "list_tierFilter",
                X = 64f,
                Y = 50f,
                TierMax = 5,
                HitRect = new Rectangle(0, 0, 1, 1)
            };
            btn_tierFilter.Content.AddChild(list_tierFilter);

            tf_tierFilterAll = new TextBase()
            {
                Name = "tf_tierFilterAll",
                X = 60f,
                Y = 122f,
                Width = 180f,
                FontName = "Roboto",
                FontSize = 26,
                TextColor = 0xEAECF6,
                StringID = "menu.collection_book_filter_all_tier"
            };

            // Right-aligned count spanning X 500 to 902; the label below spans X 27 to 502, so the
            // two share one line without overlapping.
            tf_championsCount = new TextBase()
            {
                Name = "tf_championsCount",
                X = 500f,
                Y = 50f,
                Width = 402f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0x9698F4,
                Align = TextFormatAlign.Right
            };
            mc_listHolder.AddChild(tf_championsCount);

            tf_championsLable = new TextBase()
            {
                Name = "tf_championsLable",
                X = 27f,
                Y = 50f,
                Width = 475f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.Left,
                StringID = "menu.collection_book_champions"
            };
            mc_listHolder.AddChild(tf_championsLable);

            // The same local variables are reused to build the matching left panel of the outfits
            // page; the champions panel stays reachable through mc_championsTab.
            mc_listHolder = new Sprite();
            mc_listHolder.Name = "mc_listHolder";
            mc_listHolder.X = 148;
            mc_listHolder.Y = 112;
            mc_listHolder.MouseEnabled = false;
            mc_outfitsTab.AddChild(mc_listHolder);

            // Holds the right-hand detail view of the outfits page; pointer input is disabled on
            // the holder itself.
            mc_infoHolder = new Sprite()
            {
                Name = "mc_infoHolder",
                MouseEnabled = false,
            };
            mc_outfitsTab.AddChild(mc_infoHolder);

            AddChild(mc_tabButtonHolder);

            mc_background = Utilities.Draw.DrawRectangle(926, 1044, 0x202642);
            mc_background.Name = "mc_background";
            mc_background.X = 0;
            mc_background.Y = 0;
            mc_listHolder.AddChild(mc_background);

            filterBackground = new BitmapBase(Assets.menuCollectionBook.collectionBook_bg_filter)
            {
                Name = "filterBackground",
                X = 1,
                Y = 933
            };
            mc_listHolder.AddChild(filterBackground);

            mc_border = Utilities.Draw.DrawRectangle(0, 0, 3, 1042, 0x526EA9);
            mc_border.Name = "mc_border";
            mc_border.X = 926;
            mc_listHolder.AddChild(mc_border);

            mc_listSeparator = new BitmapBase(Assets.menuCollectionBook.collectionBook_leftFrame_separator)
            {
                Name = "mc_separator",
                X = 34,
                Y = 94
            };
            mc_listHolder.AddChild(mc_listSeparator);

            tf_outfitEmptyList = new TextBase()
            {
                Name = "tf_emptyList",
                X = 35f,
                Y = 485,
                Width = 856,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                StringID = "menu.collection_book_outfits_empty",
                Visible = false
            };
            mc_listHolder.AddChild(tf_outfitEmptyList);

            dimensions = new Rectangle(0, 0, 901, 828);
            // This mask reaches 36 left of the list's origin; with the list at X 35, its left edge
            // lands at X -1 in panel space, just past the panel's edge.
            dimensionsMask = new Rectangle(-36, -24, 925, 831);
            // Same setup as the champion list but with CollectionBookOutfitItem entries, and with
            // 80 instead of 18 as the seventh constructor argument.
            list_outfits = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(CollectionBookOutfitItem),
                dimensions, dimensions, 0.85f, 5, 80, 18, false, 0.1f, 0.1f, 0.75f, 20f)
            {
                Name = "list_champions",
                SfxItemSelect = null,
                SfxItemTap = null,
                SfxItemDeselect = null,
                X = 35f,
                Y = 125f,
            };
            list_outfits.AddMask(dimensionsMask);
            mc_listHolder.AddChild(list_outfits);

            // Built like the champions page element filter and placed in the same slot, X 620.
            btn_outfitElementFilter = new IconTextButton(Assets.commonButton.btn_large_blue, Assets.uiThrobber.loader_all_on, "", 10f)
            {
                Name = "btn_elementFilter",
                X = 620f,
                Y = 946f
            };
            btn_outfitElementFilter.Textfield.Filters = TextColors.BasicShadow;
            // Reads its font size from the champions page ascension filter, which is created
            // earlier in this method.
            btn_outfitElementFilter.Textfield.FontSize = btn_ascentionFilter.Textfield.FontSize;
            btn_outfitElementFilter.ScaleX = btn_outfitElementFilter.ScaleY = 0.8f;
            btn_outfitElementFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_outfitElementFilter);

            // Outfit filters start with the labels for all champions and for outfits that are not
            // classic.
            btn_championsFilter = new SimpleButton(Assets.commonButton.btn_large_blue)
            {
                Name = "btn_championsFilter",
                X = 10f,
                Y = 946f
            };
            btn_championsFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_championsFilter.ScaleX = btn_championsFilter.ScaleY = 0.8f;
            btn_championsFilter.SfxTouchEnd = "sfx_ui_tabs";
            btn_championsFilter.LabelID = "menu.collection_book_outfits_filter_champions_all";
            mc_listHolder.AddChild(btn_championsFilter);

            btn_outfitsFilter = new SimpleButton(Assets.commonButton.btn_large_blue)
            {
                Name = "btn_outfitsFilter",
                X = 315f,
                Y = 946f
            };
            btn_outfitsFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_outfitsFilter.ScaleX = btn_outfitsFilter.ScaleY = 0.8f;
            btn_outfitsFilter.SfxTouchEnd = "sfx_ui_tabs";
            btn_outfitsFilter.LabelID = "menu.collection_book_outfits_filter_outfits_not_classic";
            mc_listHolder.AddChild(btn_outfitsFilter);

            tf_outfitsCount = new TextBase()
            {
                Name = "tf_outfitsCount",
                X = 500f,
                Y = 50f,
                Width = 402f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0x9698F4,
                Align = TextFormatAlign.Right
            };
            mc_listHolder.AddChild(tf_outfitsCount);

            tf_outfitsLable = new TextBase()
            {
                Name = "tf_outfitsLable",
                X = 27f,
                Y = 50f,
                Width = 475f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.Left,
                StringID = "menu.collection_book_outfits_my_outfits"
            };
            mc_listHolder.AddChild(tf_outfitsLable);

            // Title frame behind the outfit name, at (1077, 112).
            var outfitNameBg = new AssetBase(Assets.menuOutfits.outfit_collectionBook_titleFrame)
            {
                Name = "mc_outfitNameBg",
                X = 1077,
                Y = 112
            };
            mc_infoHolder.AddChild(outfitNameBg);

            // Two separators, at X 1225 and X 1355, frame the element icon at X 1294; both are
            // stored in the same field, so it keeps the second one.
            mc_elementSeparator = new AssetBase(Assets.menuHeroInventory.infos_separator)
            {
                Name = "mc_elementSeparator",
                X = 1225f,
                Y = 140,
                Height = 69,
            };
            mc_infoHolder.AddChild(mc_elementSeparator);

            mc_elementSeparator = new AssetBase(Assets.menuHeroInventory.infos_separator)
            {
                Name = "mc_elementSeparator",
                X = 1355f,
                Y = 140,
                Height = 69,
            };
            mc_infoHolder.AddChild(mc_elementSeparator);

            // Empty glow asset placed just behind the element icon area.
            mc_elementGlow = new AssetBase()
            {
                Name = "mc_elementGlow",
                X = 1220,
                Y = 99
            };
            mc_infoHolder.AddChild(mc_elementGlow);

            mc_outfitElement = new ElementIcon()
            {
                Name = "mc_outfitElement",
                X = 1294,
                Y = 171,
                ScaleX = 0.65f,
                ScaleY = 0.65f
            };
            mc_infoHolder.AddChild(mc_outfitElement);

            // Outfit name gets a custom glow filter instead of the default shadow; Arabic
            // right-aligns it, like the champion name.
            tf_outfitName = new TextBase()
            {
                Name = "tf_outfitName",
                X = 1390,
                Y = 170,
                FontSize = 80,
                TextColor = 0xEAECF6,
                Width = 555,
                Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left,
                UseDefaultShadow = false,
                Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Color32.FromARGB(0xBB1175A3), 36, 0x1c, 3f, false) },
                AntiSpillType = AntiSpillType.BOTH
            };
            mc_infoHolder.AddChild(tf_outfitName);

            // Upper-cased rarity text placed under the rarity icon at the left of the title frame.
            tf_rarityType = new TextBase()
            {
                Name = "tf_rarityType",
                X = 1065f,
                Y = 200,
                Width = 170f,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x9698F4,
                Filters = TextColors.BasicShadow,
                IsUpperCase = true
            };
            mc_infoHolder.AddChild(tf_rarityType);

            mc_rarityIcon = new AssetBase()
            {
                Name = "mc_rarityIcon",
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                X = 1090,
                Y = 90
            };
            mc_infoHolder.AddChild(mc_rarityIcon);

            // Text colour depends on whether the LOW_END shader define is found, choosing 0xA1BFFE
            // when it is and 0xEAECF6 otherwise.
            tf_bonus = new TextBase()
            {
                Name = "tf_bonus",
                X = 1615f,
                Y = 280f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = ColladaFactory.FindShaderDefine("LOW_END") ? 0xA1BFFEu : 0xEAECF6u,
                Width = 400f,
                Align = TextFormatAlign.Right,
                UseDefaultShadow = true,
            };
            mc_infoHolder.AddChild(tf_bonus);

            // Items are built through IndicatorsItemCreationHandler; the list and its items take
            // no pointer input.
            list_indicators = new ListBase()
            {
                Name = "list_indicators",
                X = 1570,
                Y = 930,
                CreateItemFunction = IndicatorsItemCreationHandler,
                MouseEnabled = false,
                MouseChildren = false,
            };
            mc_infoHolder.AddChild(list_indicators);

            // The previous and next arrows share one asset; the next arrow is turned 180 degrees
            // to point the other way, and the two sit 450 apart.
            btn_prev = new SimpleButton(Assets.menuMissions.mission_icon_arrow, true)
            {
                Name = "btn_prev",
                ScaleX = 0.85f,
                ScaleY = 0.85f,
                X = 1320,
                Y = 890,
                SfxTouchEnd = "sfx_ui_move"
            };
            mc_infoHolder.AddChild(btn_prev);

            btn_next = new SimpleButton(Assets.menuMissions.mission_icon_arrow, true)
            {
                Name = "btn_next",
                ScaleX = 0.85f,
                ScaleY = 0.85f,
                RotationZ = 180,
                X = 1770,
                Y = 890,
                SfxTouchEnd = "sfx_ui_move"
            };
            mc_infoHolder.AddChild(btn_next);

            // Purchase buttons start hidden and with no data (null, 1); btn_unlock1 and
            // btn_unlock2 sit at X 1120 and X 1620 along Y 1015.
            btn_unlock1 = new PurchaseButton3(null, 1)
            {
                Name = "btn_unlock1",
                X = 1120,
                Y = 1015,
                Visible = false
            };
            mc_infoHolder.AddChild(btn_unlock1);

            btn_unlock2 = new PurchaseButton3(null, 1)
            {
                Name = "btn_unlock2",
                X = 1620,
                Y = 1015,
                Visible = false
            };
            mc_infoHolder.AddChild(btn_unlock2);

            // Takes its X from btn_unlock1, so it fills the same slot and must be created after
            // it.
            btn_shop = new SimpleButton(Assets.commonButton.btn_large)
            {
                Name = "btn_shop",
                X = btn_unlock1.X,
                Y = 1015,
                LabelID = "menu.shop_title"
            };
            mc_infoHolder.AddChild(btn_shop);

            // Hidden upgrade button in the middle slot, at X 1365 on the same row.
            btn_upgrade = new PurchaseButton3(null, 1)
            {
                Name = "btn_upgrade",
                X = 1365,
                Y = 1015,
                Visible = false
            };
            mc_infoHolder.AddChild(btn_upgrade);

            // Localized "or" text placed between the purchase slots, slightly below the button
            // row.
            tf_orLabel = new TextBase()
            {
                Name = "tf_orLabel",
                X = 1520f,
                Y = 1075f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Width = 70,
                StringID = "menu.champions_outfit_or",
                UseDefaultShadow = false
            };
            mc_infoHolder.AddChild(tf_orLabel);

            // Hidden bottom message, 700 wide, with a large deep purple shadow in place of the
            // default one.
            tf_extraMsgOnBottom = new TextBase()
            {
                Name = "tf_extraMsgOnBottom",
                X = 1190f,
                Y = 1020f,
                FontName = "Roboto",
                FontSize = 35,
                TextColor = 0xEAECF6,
                Width = 700,
                UseDefaultShadow = false,
                Filters = Config.TextColors.DeepPurpleShadowLarge,
                Visible = false
            };
            mc_infoHolder.AddChild(tf_extraMsgOnBottom);

            // Added directly to the outfits tab rather than to mc_infoHolder, so it sits outside
            // the detail block.
            btn_hint = new SimpleButton(Assets.commonButton.button_help, true)
            {
                Name = "btn_hint",
                X = 1980,
                Y = 170
            };
            mc_outfitsTab.AddChild(btn_hint);

            // The inventory and animation bridges are taken from Root once every control exists.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();
        }
    }
}
