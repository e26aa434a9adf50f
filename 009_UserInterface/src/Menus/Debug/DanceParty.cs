/*
 * Debug menu that shows a filterable grid of champion portraits on the left, a touch area over the
 * 3D scene in the middle, and a grid of animation buttons on the right, all driving the scene
 * through AnimationBridge at spawn position 0. Init builds the whole display tree and fetches the
 * inventory and animation bridges. The first focus switches the scene to FusionRoom, resets
 * ChampionFilter, loads the list and selects the first champion. Each filter button changes the
 * shared ChampionFilter in place and then calls RefreshFiltersDisplay and RefreshData, and
 * selecting a portrait respawns the character and background. Handlers are attached only while the
 * menu has focus, and popping the menu returns the scene to SocialHUB.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using Game;
#endregion

namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// Keeps one shared ChampionFilter and one current _championList; the portrait list, the filter
    /// buttons and the scene calls all read from these two values.
    /// </summary>
    public class DanceParty : MenuBase
    {
        #region Attributes

        /// <summary>
        /// Scene controller used for room switching, spawning, animation playback and rotation,
        /// always at spawn position 0 except the universe VFX at position 1.
        /// </summary>
        private AnimationBridge _animationBridge;
        private InventoryBridge _inventoryBridge;
        /// <summary>
        /// Result of the last GetAllChampions call, indexed directly by list item index;
        /// RefreshData replaces it and sets list_champions.ItemCount from its Count so the two stay
        /// in step.
        /// </summary>
        private List<ChampionVO> _championList;
        /// <summary>
        /// Holds the whole left panel (background, portrait list, filter buttons);
        /// ToggleTouchEndHandler hides or shows it as one unit.
        /// </summary>
        Sprite mc_championsTab;
        /// <summary>
        /// Changed in place by the three filter handlers; Star -1 means every tier and a null
        /// Elements means every element.
        /// </summary>
        public ChampionFilter ChampionFilter { get; set; }

        TextBase tf_tierFilterAll;
        /// <summary>
        /// Star row drawn inside the tier button and shown in place of the button label once a tier
        /// is chosen.
        /// </summary>
        LinearStarComponent list_tierFilter;
        SimpleButton btn_tierFilter;
        IconTextButton btn_championElementFilter;
        SimpleButton btn_ascentionFilter;

        ScrollableListBase list_champions;
        TextBase tf_emptyList;

        /// <summary>
        /// Touch area over the model: dragging rotates the character and tapping replays its loop
        /// animation.
        /// </summary>
        SlideZone mc_modelHitzone;

        public string SelectedChampionHeroID { get; set; }

        ChampionLorePopUp mc_championLorePopUp;

        /// <summary>
        /// Set by RefreshChampionData from the list's selected index; its hero ID, background and
        /// VFX path drive the scene.
        /// </summary>
        public ChampionVO SelectedChampion { get; set; }


        /// <summary>
        /// Button that collapses or restores the left panel and moves itself between two spots.
        /// </summary>
        SimpleButton btn_toggle;
        /// <summary>
        /// Non-scrollable grid of animation buttons; each item index is cast to a MorphemeMessage
        /// for its label and for the animation it plays.
        /// </summary>
        ScrollableListBase list_aniBtns;
        #endregion Attributes

        /// <summary>
        /// Last universe VFX path spawned; picking another champion with the same path skips
        /// spawning the VFX again.
        /// </summary>
        public string BackgroundVFXPath { get; private set; }

        #region Constructors

        /// <summary>
        /// Sets only the menu name, title and presentation options; display objects are built later
        /// in Init.
        /// </summary>
        public DanceParty()
        {
            Name = "menu_DanceParty";

            

            TitleStrId = "*DHC - DanceParty";
            BackgroundType = BackgroundType.SeeThrough;
            FreemiumDisplayType = FreemiumDisplayType.Champion;
        }

        #region Internals

        /// <summary>
        /// Builds every child control once, then fetches the two bridges that the handlers,
        /// OnFocusIn and OnPop use.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            mc_modelHitzone = new SlideZone(1100f, 1042f);
            mc_modelHitzone.Name = "mc_modelHitzone";
            mc_modelHitzone.X = 420;
            mc_modelHitzone.Y = 92;
            mc_modelHitzone.MoveMethod = ModelTouchMoveHandler;
            AddChild(mc_modelHitzone);

            mc_championsTab = new Sprite();
            mc_championsTab.Name = "mc_championsTab";
            AddChild(mc_championsTab);

            // Everything in the left panel sits in this holder, shifted 112 down, with mouse input
            // on the holder itself turned off.
            Sprite mc_listHolder = new Sprite();
            mc_listHolder.Name = "mc_listHolder";
            mc_listHolder.X = 0;
            mc_listHolder.Y = 112;
            mc_listHolder.MouseEnabled = false;
            mc_championsTab.AddChild(mc_listHolder);

            Sprite background = Draw.DrawRectangle(926, 1044, 0x202642);
            background.Name = "mc_background";
            background.X = 0f;
            background.Y = 0f;
            mc_listHolder.AddChild(background);

            BitmapBase filterFrame = new BitmapBase(Assets.menuCollectionBook.collectionBook_bg_filter);
            filterFrame.Name = "filterBackground";
            filterFrame.X = 1;
            filterFrame.Y = 933;
            mc_listHolder.AddChild(filterFrame);

            // Three-pixel strip at X 926, along the right edge of the 926-wide background.
            Sprite separator = Draw.DrawRectangle(0, 0, 3, 1042, 0x526EA9);
            separator.Name = "mc_border";
            separator.X = 926;
            mc_listHolder.AddChild(separator);
            BitmapBase leftFrame = new BitmapBase(Assets.menuCollectionBook.collectionBook_leftFrame_separator);
            leftFrame.Name = "mc_separator";
            leftFrame.X = 34;
            leftFrame.Y = 94;
            mc_listHolder.AddChild(leftFrame);

            tf_emptyList = new TextBase();
            tf_emptyList.Name = "tf_emptyList";
            tf_emptyList.X = 35;
            tf_emptyList.Y = 485;
            tf_emptyList.Width = 856;
            tf_emptyList.FontName = "BebasNeue";
            tf_emptyList.FontSize = 50;
            tf_emptyList.TextColor = 0xEAECF6;
            tf_emptyList.StringID = "menu.collection_book_empty";
            tf_emptyList.Visible = false;
            mc_listHolder.AddChild(tf_emptyList);
            // Tile list of CollectionBookChampionPortraitItem in a 901 by 828 area; its items are
            // filled in by ChampionsItemDataHandler.
            list_champions = new ScrollableListBase(ListStrategies.TILE, typeof(CollectionBookChampionPortraitItem),
                                                    new Rectangle(0, 0, 901, 828), new Rectangle(0, 0, 901, 828), .85f, 5, 18, 18, false, 0.1f, 0.1f, 0.75f, 20f);
            list_champions.Name = "list_champions";
            // List-level select, tap and deselect sounds are cleared; each portrait gets its own
            // touch sound in ChampionsItemDataHandler.
            list_champions.SfxItemSelect = null;
            list_champions.SfxItemTap = null;
            list_champions.SfxItemDeselect = null;
            list_champions.X = 35;
            list_champions.Y = 125;
            // The mask starts 24 above the list's top and is 831 tall, so content is clipped
            // slightly above the list's own 828-high area.
            list_champions.AddMask(new Rectangle(0, -24, 901, 831));
            mc_listHolder.AddChild(list_champions);

            // The three filter buttons sit in a row at X 10, 315 and 620 on the filter strip at Y
            // 946, just below the filter frame at 933.
            btn_tierFilter = new SimpleButton(Assets.commonButton.btn_large_blue);
            btn_tierFilter.Name = "btn_tierFilter";
            btn_tierFilter.X = 10;
            btn_tierFilter.Y = 946;
            btn_tierFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_tierFilter.LabelID = "menu.collection_book_filter_all_tier";
            btn_tierFilter.ScaleX = btn_tierFilter.ScaleY = 0.8f;
            btn_tierFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_tierFilter);

            btn_ascentionFilter = new SimpleButton(Assets.commonButton.btn_large_blue);
            btn_ascentionFilter.Name = "btn_ascentionFilter";
            btn_ascentionFilter.X = 315;
            btn_ascentionFilter.Y = 946;
            btn_ascentionFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_ascentionFilter.ScaleX = btn_ascentionFilter.ScaleY = 0.8f;
            btn_ascentionFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_ascentionFilter);

            btn_championElementFilter = new IconTextButton(Assets.commonButton.btn_large_blue,
                                                           Assets.uiThrobber.loader_all_on, "", 10, true);
            btn_championElementFilter.Name = "btn_elementFilter";
            btn_championElementFilter.X = 620;
            btn_championElementFilter.Y = 946;
            btn_championElementFilter.Textfield.Filters = TextColors.BasicShadow;
            // Copies the ascension button's font size, so btn_ascentionFilter has to be built
            // before this line.
            btn_championElementFilter.Textfield.FontSize = btn_ascentionFilter.Textfield.FontSize;
            btn_championElementFilter.ScaleX = btn_championElementFilter.ScaleY = 0.8f;
            btn_championElementFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_listHolder.AddChild(btn_championElementFilter);

            // With TierMax 5, RefreshFiltersDisplay maps a filter Star from 0 to 4 onto Tier 1 to
            // 5.
            list_tierFilter = new LinearStarComponent(61, true, false);
            list_tierFilter.Name = "list_tierFilter";
            list_tierFilter.X = 64;
            list_tierFilter.Y = 50;
            list_tierFilter.TierMax = 5;
            list_tierFilter.HitRect = new Rectangle(0, 0, 1, 1);
            btn_tierFilter.Content.AddChild(list_tierFilter);
            tf_tierFilterAll = new TextBase();
            tf_tierFilterAll.Name = "tf_tierFilterAll";
            tf_tierFilterAll.X = 60;
            tf_tierFilterAll.Y = 122;
            tf_tierFilterAll.Width = 180;
            tf_tierFilterAll.FontName = "Roboto";
            tf_tierFilterAll.FontSize = 26;
            tf_tierFilterAll.TextColor = 0xEAECF6;
            tf_tierFilterAll.StringID = "menu.collection_book_filter_all_tier";

            tf_emptyList = new TextBase();
            tf_emptyList.Name = "tf_emptyList";
            tf_emptyList.X = 35;
            tf_emptyList.Y = 485;
            tf_emptyList.Width = 856;
            tf_emptyList.FontName = "BebasNeue";
            tf_emptyList.FontSize = 50;
            tf_emptyList.TextColor = 0xEAECF6;
            tf_emptyList.StringID = "menu.collection_book_empty";
            tf_emptyList.Visible = false;
            mc_listHolder.AddChild(tf_emptyList);
            // Placed at X 1540, outside the left panel, so it stays visible when the toggle hides
            // mc_championsTab; OnFocusIn sets its item count.
            list_aniBtns = new ScrollableListBase(ListStrategies.TILE, typeof(SimpleButton),
                                                    new Rectangle(0, 0, 800, 900), new Rectangle(0, 0, 800, 900), .7f, 4, 33, 33, false, 0.1f, 0.1f, 0.75f, 20f);
            list_aniBtns.Name = "list_aniBtns";
            list_aniBtns.X = 1540;
            list_aniBtns.Y = 140;
            list_aniBtns.IsScrollable = false;
            AddChild(list_aniBtns);
            
            // Starts rotated 90 at (1000, 120) beside the open panel; ToggleTouchEndHandler swaps
            // it with (10, 310) and rotation 270.
            btn_toggle = new SimpleButton(Assets.commonButton.btn_large_blue);
            
            btn_toggle.Name = "btn_toggle";
            btn_toggle.X = 1000;
            btn_toggle.Y = 120;
            btn_toggle.ScaleX = 0.5f;
            btn_toggle.ScaleY = 0.6f;
            btn_toggle.RotationZ = 90f;
            btn_toggle.LabelID = "";

            btn_toggle.SfxTouchEnd = "sfx_ui_confirm";
            // Three back icons rotated 270 at X 110, 160 and 210 form one row of arrows on the
            // button.
            AssetBase icon = new AssetBase(Assets.commonIcons.icon_back);
            icon.Name = "mc_icon";
            icon.X = 110;
            icon.Y = 85;
            icon.ScaleX = 0.9f;
            icon.ScaleY = 0.9f;
            icon.RotationZ = 270;
            btn_toggle.Content.AddChild(icon);

            icon = new AssetBase(Assets.commonIcons.icon_back);
            icon.Name = "mc_icon";
            icon.RotationZ = 270;
            icon.X = 160;
            icon.Y = 85;
            icon.ScaleX = 0.9f;
            icon.ScaleY = 0.9f;
            btn_toggle.Content.AddChild(icon);

            icon = new AssetBase(Assets.commonIcons.icon_back);
            icon.Name = "mc_icon";
            icon.RotationZ = 270;
            icon.X = 210;
            icon.Y = 85;
            icon.ScaleX = 0.9f;
            icon.ScaleY = 0.9f;
            btn_toggle.Content.AddChild(icon);
            AddChild(btn_toggle);

            // Fetched last in Init; every handler and OnPop calls through these, so none of them
            // works before Init has run.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();   
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        /// <summary>
        /// Turns FusionRoom off and SocialHUB on, in that order, when the menu is popped.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            _animationBridge.SetCurrentRoom(RoomTypes.FusionRoom, false);
            _animationBridge.SetCurrentRoom(RoomTypes.SocialHUB, true);
        }

        /// <summary>
        /// Reloads only while IsDataUpToDate is false, so later focus returns keep the current
        /// filter, list and selection.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            if (!IsDataUpToDate)
            {
                // Switches the scene to FusionRoom before any champion is spawned by the selection
                // below.
                _animationBridge.SetCurrentRoom(RoomTypes.FusionRoom, true);
                
                

                if (!IsDataUpToDate)
                {

                    // Default filter: Elements null means every element and Star -1 means every
                    // tier, with hidden champions left out.
                    ChampionFilter = new ChampionFilter(-1, -1, null, true, true) { Elements = null, ShowHidden = false };
                    RefreshData();
                    // Filters display runs after RefreshData, so labels and icons match the newly
                    // created filter.
                    RefreshFiltersDisplay();
                    list_champions.SelectedIndex = 0;
                    // Creates 32 buttons, indices 0 to 31, each mapped to the MorphemeMessage with
                    // the same numeric value.
                    list_aniBtns.ItemCount = 32;
                    IsDataUpToDate = true;
                }

                IsDataUpToDate = true;
            }
        }
        

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        #endregion Internals

        /// <summary>
        /// Each handler attached here is removed in UnregisterFocusedListeners, so taps and list
        /// events reach this menu only while it is focused.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_tierFilter.TouchEnd += TierFilterTouchEndHandler;
            btn_ascentionFilter.TouchEnd += AscentionFilterTouchEndHandler;
            btn_championElementFilter.TouchEnd += ElementFilterTouchEndHandler;
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;
            btn_toggle.TouchEnd += ToggleTouchEndHandler;
            // The custom item builder is assigned here and set back to null on unregister, not
            // added as an event.
            list_aniBtns.CreateItemFunction = AnimationBtnsCreationHandler;
            list_aniBtns.ItemTap += AniBtnsItemTapHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_tierFilter.TouchEnd -= TierFilterTouchEndHandler;
            btn_championElementFilter.TouchEnd -= ElementFilterTouchEndHandler;
            btn_ascentionFilter.TouchEnd -= AscentionFilterTouchEndHandler;
            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
            btn_toggle.TouchEnd -= ToggleTouchEndHandler;
            list_aniBtns.CreateItemFunction = null;
            list_aniBtns.ItemTap -= AniBtnsItemTapHandler;
        }

        /// <summary>
        /// Finds the first child at spawn position 0, which is the character spawned by
        /// RefreshChampionData. It sets that character's animator state, IdleRun for indices 0 to
        /// 28 and Hanging for 29 and up, then plays the message with the tapped index. For example,
        /// tapping item 30 sets Hanging and plays (MorphemeMessage)30. If the spawn position has no
        /// child, First throws and the empty catch skips the whole tap, including PlayAnimationAt.
        /// </summary>
        private void AniBtnsItemTapHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            try
            {
                var firstChar = _animationBridge.Room.SpawnPositions[0].Children.ToList().First();
                if (firstChar != null)
                    firstChar.GetComponent<CharacterAnimatorComponent>().CharacterStateIndex = e.ItemIndex < 29 ? MorphemeCharacterState.IdleRun : MorphemeCharacterState.Hanging;
                _animationBridge.PlayAnimationAt((MorphemeMessage)e.ItemIndex,0);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds each animation button from the list's default item, then reskins it and labels it
        /// with the enum name of its index. An index with no named enum member shows as its number.
        /// </summary>
        private DisplayObject AnimationBtnsCreationHandler(Int32 itemIndex, params Object[] args)
        {
            SimpleButton btn = list_aniBtns.DefaultCreateItemFunction(itemIndex, args) as SimpleButton;
            btn.AssetBackground.Img = Assets.menuCollectionBook.collectionBook_btn_infos;
            btn.Name = "item_" + itemIndex;
            btn.Textfield.Text = ((MorphemeMessage)itemIndex).ToString();
            // A 200-wide text field at X -100 centres the label horizontally on the button's
            // origin, 60 below it.
            btn.Textfield.Width = 200;
            btn.Textfield.X = -100;
            btn.Textfield.Y = 60;
            btn.Center();
            return btn;

        }

        /// <summary>
        /// Flips the left panel and the FreemiumBar together, so both are always shown or hidden at
        /// the same time, and moves the button to the matching side.
        /// </summary>
        void ToggleTouchEndHandler(Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (mc_championsTab.Visible)
            {
                mc_championsTab.Visible = false;
                btn_toggle.X = 10;
                btn_toggle.Y = 310;
                btn_toggle.RotationZ = 270f ;
                Root.GetControl<FreemiumBar>().Visible = false;
            }
            else
            {
                mc_championsTab.Visible = true;
                btn_toggle.X = 1000;
                btn_toggle.Y = 120;
                btn_toggle.RotationZ = 90f;
                Root.GetControl<FreemiumBar>().Visible = true;
            }
        }

        /// <summary>
        /// Replays Awakened_Loop, the same message RefreshChampionData uses when it spawns the
        /// character.
        /// </summary>
        private void ModelTouchTapHandler(Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            _animationBridge.PlayAnimationAt(MorphemeMessage.Awakened_Loop, 0);
        }


        /// <summary>
        /// Only the horizontal drag delta is used; it rotates spawn position 0, and vertical
        /// movement is ignored.
        /// </summary>
        private void ModelTouchMoveHandler(Vector2 deltaPos)
        {
            _animationBridge.RotatePositionAt(0,deltaPos.X);
        }


        /// <summary>
        /// Binds a portrait to _championList at the same index and takes its highlight from the
        /// list's SelectedIndex, so a reused item shows the right state. This relies on ItemCount
        /// never being larger than _championList.Count.
        /// </summary>
        private void ChampionsItemDataHandler(Object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            CollectionBookChampionPortraitItem item = e.DisplayItem as CollectionBookChampionPortraitItem;
            item.ChampionVO = _championList[e.ItemIndex];
            item.SfxTouchEnd = "sfx_ui_item_select";
            item.IsSelected = list_champions.SelectedIndex == e.ItemIndex;
           
        }

        /// <summary>
        /// Marks the tapped portrait as selected, then rebuilds the scene for the list's current
        /// SelectedIndex.
        /// </summary>
        private void ChampionsItemSelectHandler(Object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
           (e.DisplayItem as CollectionBookChampionPortraitItem).IsSelected = true;    
            RefreshChampionData();
        }

        /// <summary>
        /// Uses a checked cast, so an event without a portrait item is ignored.
        /// </summary>
        private void ChampionsItemDeselectHandler(Object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            CollectionBookChampionPortraitItem item = e.DisplayItem as CollectionBookChampionPortraitItem;
            if (item != null)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Spawns the selected hero at position 0 with Awakened_Loop and sets its universe
        /// background. The VFX at position 1 is respawned only when the path differs from
        /// BackgroundVFXPath. The path is stored before the await, so a second selection made while
        /// the spawn is pending already sees the new value. Being async void, callers do not wait
        /// for the VFX spawn.
        /// </summary>
        private async void RefreshChampionData()
        {
            SelectedChampion = _championList[list_champions.SelectedIndex];

            _animationBridge.SpawnCharacterAt(SelectedChampion.HeroID,0,MorphemeMessage.Awakened_Loop);
            _animationBridge.SetRoomBackground(SelectedChampion.UniverseBackgroundPath, SelectedChampion.UniverseOffset);
  
            var UniverseVFX = SelectedChampion.GetUniverseVfxPath();

            if (UniverseVFX != BackgroundVFXPath)
            {
                BackgroundVFXPath = UniverseVFX;                
                await _animationBridge.SpawnPooledVFXAt(1, UniverseVFX);
            }
        }

        #region Filters

        /// <summary>
        /// Cycles Star as -1, 4, 3, 2, 1, 0, then back to -1. For example, from 0 the else branch
        /// gives -1, which means every tier again; RefreshFiltersDisplay shows Star 4 as five
        /// stars.
        /// </summary>
        private void TierFilterTouchEndHandler(Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (ChampionFilter.Star == -1)
            {
                ChampionFilter.Star = 4;
            }
            else
            {
                ChampionFilter.Star -= 1;
            }
            RefreshFiltersDisplay();
            RefreshData();
        }

        #region Main Type Filter

        /// <summary>
        /// Builds a 70 by 70 element icon for indices 0 to 5 and places it at index times 70, so
        /// index 3 sits at X 210. Any other index leaves Img unset.
        /// </summary>
        private DisplayObject ElementFilterItemCreationHandler(Int32 itemIndex, params Object[] args)
        {
            BitmapBase item = new BitmapBase();
            item.Name = "item_" + itemIndex;
            switch (itemIndex)
            {
                case 0:
                    item.Img = Assets.uiThrobber.loader_all_off;
                    break;
                case 1:
                    item.Img = Assets.uiThrobber.loader_fire_off;
                    break;
                case 2:
                    item.Img = Assets.uiThrobber.loader_water_off;
                    break;
                case 3:
                    item.Img = Assets.uiThrobber.loader_nature_off;
                    break;
                case 4:
                    item.Img = Assets.uiThrobber.loader_light_off;
                    break;
                case 5:
                    item.Img = Assets.uiThrobber.loader_dark_off;
                    break;
            }
            item.Width = 70f;
            item.Height = 70f;
            item.Center(0.5f);
            item.X = itemIndex * 70;
            return item;
        }

        /// <summary>
        /// A null Elements becomes a one-slot array holding the enum's zero value. Each later tap
        /// steps that slot to the next Element, and reaching Element.Count sets it back to null,
        /// meaning every element.
        /// </summary>
        private void ElementFilterTouchEndHandler(Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (ChampionFilter.Elements == null)
            {
                ChampionFilter.Elements = new Element[1];
            }
            else
            {
                ChampionFilter.Elements[0] += 1;
                if (ChampionFilter.Elements[0] == Element.Count)
                {
                    ChampionFilter.Elements = null;
                }
            }
            RefreshFiltersDisplay();
            RefreshData();
        }

        #endregion Main Type Filter

        #region Ascention Filter

        /// <summary>
        /// Steps through four states in order: obtained only, then every ascension state, then
        /// unascended, then ascended, then obtained again. The checks run in the same order as the
        /// label choice in RefreshFiltersDisplay, so each state shows its own label.
        /// </summary>
        private void AscentionFilterTouchEndHandler(Object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (ChampionFilter.HasBeenObtained == true)
            {
                ChampionFilter.HasBeenObtained = null;
            }
            else if (ChampionFilter.Awakened == null)
            {
                ChampionFilter.Awakened = false;
            }
            else if (ChampionFilter.Awakened == false)
            {
                ChampionFilter.Awakened = true;
            }
            else if (ChampionFilter.Awakened == true)
            {
                ChampionFilter.Awakened = null;
                ChampionFilter.HasBeenObtained = true;
            }

            RefreshFiltersDisplay();
            RefreshData();
        }

        #endregion Ascention Filter

        /// <summary>
        /// Redraws the three filter buttons from ChampionFilter alone, so any handler can call it
        /// after changing the filter.
        /// </summary>
        private void RefreshFiltersDisplay()
        {
            if (ChampionFilter.Star == -1)
            {
                list_tierFilter.Visible = false;
                btn_tierFilter.Textfield.Visible = true;
            }
            else
            {
                list_tierFilter.Visible = true;
                btn_tierFilter.Textfield.Visible = false;
                // Star counts from zero while the star row counts from one: Star 2 shows three
                // stars.
                list_tierFilter.Tier = ChampionFilter.Star + 1;
            }

            // AddIcon is called on every refresh with the current element's icon, and UpdateAlign
            // below realigns icon and text afterwards.
            if (ChampionFilter.Elements == null)
            {
                btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_all_on);
                btn_championElementFilter.Textfield.StringID = "menu.common_element_all";
            }
            else
            {
                switch (ChampionFilter.Elements[0])
                {
                    case Element.Fire:
                        btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_fire_on);
                        btn_championElementFilter.Textfield.StringID = "menu.common_element_fire";
                        break;
                    case Element.Water:
                        btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_water_on);
                        btn_championElementFilter.Textfield.StringID = "menu.common_element_water";
                        break;
                    case Element.Nature:
                        btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_nature_on);
                        btn_championElementFilter.Textfield.StringID = "menu.common_element_nature";
                        break;
                    case Element.Light:
                        btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_light_on);
                        btn_championElementFilter.Textfield.StringID = "menu.common_element_light";
                        break;
                    case Element.Dark:
                        btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_dark_on);
                        btn_championElementFilter.Textfield.StringID = "menu.common_element_dark";
                        break;
                    // Neutral has no icon of its own, so it reuses the "all" off icon with the
                    // neutral label. Any Element without a case here keeps the previous icon and
                    // text.
                    case Element.Neutral:
                        btn_championElementFilter.AddIcon(Assets.uiThrobber.loader_all_off);
                        btn_championElementFilter.Textfield.StringID = "menu.common_element_neutral";
                        break;
                }
            }
            btn_championElementFilter.UpdateAlign();

            // HasBeenObtained is checked before Awakened, the same precedence
            // AscentionFilterTouchEndHandler uses when cycling.
            if (ChampionFilter.HasBeenObtained == true)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_obtained";
            }
            else if (ChampionFilter.Awakened == null)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_all_ascended";
            }
            else if (ChampionFilter.Awakened == true)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_ascended";
            }
            else
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_unascended";
            }
        }

        #endregion Filters
       
        /// <summary>
        /// Reloads _championList for the current filter and resets the list length and selection,
        /// showing the empty-list text when nothing matches.
        /// </summary>
        private void RefreshData()
        {
            _championList = _inventoryBridge.GetAllChampions(ChampionFilter);

            list_champions.ItemCount = _championList.Count;
            if (_championList.Count > 0)
            {
                tf_emptyList.Visible = false;
                // If the index is already 0, it is first set to -1, so the assignment below always
                // moves it from a different value to 0 and selects the first champion of the new
                // list.
                if (list_champions.SelectedIndex == 0)
                {
                    list_champions.SelectedIndex = -1;
                }
                list_champions.Value = list_champions.SelectedIndex = 0;
            }
            else
            {
                tf_emptyList.Visible = true;
            }
            int obtainedChampions = 0;
            foreach (ChampionVO vo in _championList)
            {
                // A champion counts as obtained when its Obtained time is later than
                // DateTime.MinValue.
                if (vo.Obtained > DateTime.MinValue)
                {
                    obtainedChampions++;
                }
            }
        }
    }
    #endregion Constructors
}
