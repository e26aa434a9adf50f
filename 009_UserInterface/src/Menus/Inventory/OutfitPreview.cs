/*
 * Builds and drives a pop-up that previews one outfit: a spinning character effect, a column of
 * element tabs, a list of selling-point lines and a purchase label. Init builds the whole display
 * tree once, OnPush stores the OutfitPreviewParam, and OnFocusIn fills text and images from it,
 * starts the effect through PlayVFX and then selects the tab for the param's element. Selecting a
 * tab recolours the effect, swaps the element icon and glow, and resizes the stats list, whose
 * rows are then filled by StatsItemDataHandler. ReleaseVFX returns effect instances to the
 * VFXManager when a new one starts and when the menu is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game;
using Ixtarex.Engine;

using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;

using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;


namespace UserInterface.Menus.Inventory
{
    public class OutfitPreview : PopUpMenu, IVFXPlayable
    {
        /// <summary>
        /// Set by OnPush and cleared by OnPop; every data handler below reads it.
        /// </summary>
        private OutfitPreviewParam _param;
        /// <summary>
        /// Resolved lazily by PlayVFX or ReleaseVFX; once set it is kept for later calls.
        /// </summary>
        private VFXManager _vfxManager;

        /// <summary>
        /// Holds the instances started by PlayVFX; the rotation handler and the tab select handler
        /// only use the first entry.
        /// </summary>
        protected List<VFX> list_vfxInstances = new List<VFX>();

        protected TextBase tf_title;
        protected NineSliceBase mc_background;

        protected NineSliceBase mc_characterFrame;
        protected NineSliceBase mc_infoFrame;
        protected NineSliceBase mc_purchaseFrame;

        protected ListBase list_stats;
        protected ListBase list_tabs;

        protected AssetBase mc_rarityIcon;
        protected TextBase tf_rarityType;

        protected WorldDisplay mc_vfxHolder;
        protected SlideZone mc_vfxHitArea;

        protected TextBase tf_purchaseLabel;
        protected Sprite mc_elementHolder;
        protected AssetBase mc_elementGlow;
        protected ElementIcon mc_championElement;

        protected CloseButton btn_close;

        public VFXManager VfxManager
        {
            get { return this._vfxManager; }
            set { this._vfxManager = value; }
        }

        /// <summary>
        /// Declared with new, so it hides any VfxHolder member of the same name on the base type;
        /// it reads and writes mc_vfxHolder.
        /// </summary>
        public new WorldDisplay VfxHolder
        {
            get { return this.mc_vfxHolder; }
            set { this.mc_vfxHolder = value; }
        }

        public OutfitPreview()
        {
            Name = "menu_OutfitPreview";
        }

        /// <summary>
        /// Builds every child once, in draw order: frames first, then the effect holder and its
        /// drag zone, then tab background, texts, lists, element icon and close button. Children
        /// added later draw over earlier ones.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // background
            mc_background = new NineSliceBase(menuPopup.popup_strechable, 1868, 1042, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            mc_characterFrame = new NineSliceBase(menuPlayerProfile.playerProfile_frame_arena, 1056, 812, 2);
            mc_characterFrame.Name = "mc_characterFrame";
            mc_characterFrame.X = 60;
            mc_characterFrame.Y = 182;
            mc_content.AddChild(mc_characterFrame);

            mc_infoFrame = new NineSliceBase(menuPlayerProfile.playerProfile_frame_arena, 670, 466, 2);
            mc_infoFrame.Name = "mc_infoFrame";
            mc_infoFrame.X = 1140;
            mc_infoFrame.Y = 182;
            mc_content.AddChild(mc_infoFrame);

            mc_purchaseFrame = new NineSliceBase(menuPlayerProfile.playerProfile_frame_arena, 670, 317, 2);
            mc_purchaseFrame.Name = "mc_purchaseFrame";
            mc_purchaseFrame.X = 1140;
            mc_purchaseFrame.Y = 677;
            mc_content.AddChild(mc_purchaseFrame);

            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            VfxHolder.CameraScale = 0.01f;
            mc_content.AddChild(mc_vfxHolder);

            // The drag zone takes the character frame's resized size, so it covers roughly the
            // area where the effect is shown.
            mc_vfxHitArea = new SlideZone(mc_characterFrame.ResizedWidth, mc_characterFrame.ResizedHeight);
            mc_vfxHitArea.Name = "mc_championHitzone";
            mc_vfxHitArea.X = 50;
            mc_vfxHitArea.Y = 230;
            mc_content.AddChild(mc_vfxHitArea);

            var mc_tabBg = Utilities.Draw.DrawRectangle(110, 805, 0x171f4b);
            mc_tabBg.Name = "mc_tabBg";
            // The tab background is 110 wide and starts at 64, so the 2-wide border placed at 174
            // lines up with its right edge.
            mc_tabBg.X = -120 + 184;
            mc_tabBg.Y = 185;
            mc_content.AddChild(mc_tabBg);

            var mc_tabBorder = Utilities.Draw.DrawRectangle(2, 805, 0x3560ae);
            mc_tabBorder.Name = "mc_tabBorder";
            mc_tabBorder.X = -120 + 294;
            mc_tabBorder.Y = 185;
            mc_content.AddChild(mc_tabBorder);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.Y = 76;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 15396086u;
            tf_title.Width = mc_background.Width;
            tf_title.IsUpperCase = true;
            tf_title.UseDefaultShadow = false;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            mc_content.AddChild(tf_title);

            tf_rarityType = new TextBase();
            tf_rarityType.Name = "tf_rarityType";
            tf_rarityType.X = 156;
            tf_rarityType.Y = 315;
            tf_rarityType.Width = 192;
            tf_rarityType.FontName = "Roboto";
            tf_rarityType.FontSize = 30;
            tf_rarityType.TextColor = 9869556u;
            tf_rarityType.IsUpperCase = true;
            mc_content.AddChild(tf_rarityType);

            mc_rarityIcon = new AssetBase();
            mc_rarityIcon.Name = "mc_rarityIcon";
            mc_rarityIcon.ScaleX = 0.9f;
            mc_rarityIcon.ScaleY = 0.9f;
            mc_rarityIcon.X = 185;
            mc_rarityIcon.Y = 185;
            mc_content.AddChild(mc_rarityIcon);

            list_stats = new ListBase();
            list_stats.Name = "list_stats";
            list_stats.X = 1180;
            list_stats.Y = 205;
            // Rows are built by StatsItemCreationHandler and filled when ItemData fires. Mouse
            // input is turned off because the rows are display only.
            list_stats.CreateItemFunction = StatsItemCreationHandler;
            list_stats.MouseEnabled = false;
            list_stats.MouseChildren = false;
            mc_content.AddChild(list_stats);

            list_tabs = new ListBase();
            list_tabs.Name = "list_tabs";
            list_tabs.X = 72;
            list_tabs.Y = 230;
            // Tab buttons come from TabsItemCreationHandler, one per index.
            list_tabs.CreateItemFunction = TabsItemCreationHandler;
            mc_content.AddChild(list_tabs);

            tf_purchaseLabel = new TextBase();
            tf_purchaseLabel.Name = "tf_purchaseLabel";
            tf_purchaseLabel.FontName = "BebasNeue";
            tf_purchaseLabel.FontSize = 50;
            // The label sits 115 in from the purchase frame's left edge and is 115 narrower, so it
            // ends at the frame's right edge.
            tf_purchaseLabel.Width = mc_purchaseFrame.Width - 115;
            tf_purchaseLabel.X = mc_purchaseFrame.X + 115;
            tf_purchaseLabel.Y = mc_purchaseFrame.Y + 155;
            mc_content.AddChild(tf_purchaseLabel);

            mc_elementHolder = new Sprite();
            mc_elementHolder.Name = "mc_elementHolder";
            mc_content.AddChild(mc_elementHolder);

            mc_elementGlow = new AssetBase();
            mc_elementGlow.Name = "mc_elementGlow";
            mc_elementGlow.X = 0.0f;
            mc_elementGlow.Y = 0.0f;
            mc_elementHolder.AddChild(mc_elementGlow);

            mc_championElement = new ElementIcon();
            mc_championElement.Name = "mc_championElement";
            mc_championElement.X = 74;
            mc_championElement.Y = 72;
            mc_championElement.ScaleX = mc_championElement.ScaleY = 0.65f;
            mc_elementHolder.AddChild(mc_championElement);

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.ScaleX = btn_close.ScaleY = 1.0f;
            btn_close.X = 1790;
            btn_close.Y = 80;
            mc_content.AddChild(btn_close);

            // Centres the content on the master screen size. For example, a 1920-wide screen and a
            // 1868-wide background give X = 26.
            mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
            mc_content.Y = (Config.Global.Master.Height - mc_background.Height) * 0.5f;
        }

        protected override void Destroy()
        {
            // Returns the effect instances to the manager before the base tears the menu down.
            ReleaseVFX();
            base.Destroy();
        }

        /// <summary>
        /// Hooks input only while the menu has focus. UnregisterFocusedListeners removes exactly
        /// the same set, so the two lists must be changed together.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            this.mc_vfxHitArea.MoveMethod = this.VfxTouchMoveHandler;
            this.btn_close.TouchEnd += CloseTouchEndHandler;
            this.list_stats.ItemData += StatsItemDataHandler;
            this.list_tabs.ItemSelect += TabsItemSelectHandler;
            this.list_tabs.ItemDeselect += TabsItemDeselectHandler;
            this.mc_vfxHitArea.TouchTap += AniPreviewTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.mc_vfxHitArea.MoveMethod = null;
            this.btn_close.TouchEnd -= CloseTouchEndHandler;
            this.list_stats.ItemData -= StatsItemDataHandler;
            this.list_tabs.ItemSelect -= TabsItemSelectHandler;
            this.list_tabs.ItemDeselect -= TabsItemDeselectHandler;
            this.mc_vfxHitArea.TouchTap -= AniPreviewTouchEndHandler;
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Uses as, so a param of another type becomes null and OnFocusIn then leaves the menu
            // empty.
            _param = e.Param as OutfitPreviewParam;
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            _param = null;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Fills the menu only when IsDataUpToDate is false. On a missing param or outfit it
            // returns without setting the flag, so the next focus tries again.
            if (!IsDataUpToDate)
            {
                if (_param == null || _param.OutfitData == null)
                {
                    return;
                }

                // The key joins the hero family and the lowercased element, for example family "x"
                // and element Fire give "champions.name_x_fire". This name is then inserted into
                // the outfit's localized name.
                string heroName = LocalizationManager.FromStringID("champions.name_" + _param.OutfitData.HeroFamily + "_" + _param.Element.ToString().ToLower());
                tf_title.Text = LocalizationManager.ParseStringID(_param.OutfitData.NameLocID, heroName);

                tf_rarityType.StringID = "outfits.rarity_" + _param.OutfitData.Rarity.ToString().ToLower();
                // Rarity values are shifted by one into a two-digit file number, so the rarity
                // with value 0 loads icon_outfit_01.png.
                mc_rarityIcon.Img = "_loaded/outfitRarities/icon_outfit_0" + ((int)_param.OutfitData.Rarity + 1) + ".png";

                tf_purchaseLabel.Text = LocalizationManager.ParseStringID(_param.OutfitData.NameLocID, heroName);

                // Moves the element icon 130 to the left of a point offset by half of the label's
                // unused width. For example, with the label at 1255, width 555 and text width 355,
                // X = 1255 + 100 − 130 = 1225.
                mc_elementHolder.X = tf_purchaseLabel.X + ((tf_purchaseLabel.Width - tf_purchaseLabel.TextWidth) * 0.5f) - 130;
                mc_elementHolder.Y = tf_purchaseLabel.Y - 75;

                var heroData = Stage.World.GetGlobalComponent<OutfitDataComponent>().GetOutfitRenderData(_param.OutfitData.OutfitID);
                // Only the first upgrade's visual template is previewed; First throws if OutfitUps
                // is empty.
                var visualRef = _param.OutfitData.OutfitUps.First().VisualTemplate;

                // If the outfit has an alternate version and World.IsChina(false) is true, the
                // template is swapped for CharacterVisualUtil's alternate template.
                if (_param.OutfitData.HasChinaVersion && Ixtarex.Engine.GameApplication.Instance.World.IsChina(false))
                {
                    visualRef = CharacterVisualUtil.CreateChinaTemplate(visualRef);
                }

                // PlayVFX must run before SelectedIndex is set below, because the select handler
                // styles the first entry of list_vfxInstances.
                PlayVFX(visualRef, heroData.PopupPositionX, heroData.PopupPositionY, heroData.PopupScale, 0, heroData.PopupRotationY);

                // The tabs only display the element, so touch is disabled on them. Five items
                // match the five element cases in TabsItemCreationHandler.
                this.list_tabs.MouseChildren = false;
                this.list_tabs.MouseEnabled = false;
                this.list_tabs.ItemCount = 5;

                // Tab indexes are treated as Element values: setting the index to the param's
                // element fires TabsItemSelectHandler, which casts the index back.
                this.list_tabs.SelectedIndex = (int)_param.Element;

                IsDataUpToDate = true;
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        private void AniPreviewTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Maps indexes 0 to 4 to the fire, water, nature, light and dark icons; any other index
        /// gets the neutral icon. The same image is passed for both button states.
        /// </summary>
        private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
        {
            var image = "";

            switch (itemIndex)
            {
                case 0:
                    image = commonIcons.icon_element_fire;
                    break;
                case 1:
                    image = commonIcons.icon_element_water;
                    break;
                case 2:
                    image = commonIcons.icon_element_nature;
                    break;
                case 3:
                    image = commonIcons.icon_element_light;
                    break;
                case 4:
                    image = commonIcons.icon_element_dark;
                    break;
                default:
                    image = commonIcons.icon_element_neutral;
                    break;
            }

            ChampionInventoryTabButton button = new ChampionInventoryTabButton(image, image, "")
            {
                SfxTouchEnd = "sfx_ui_tabs",
                ScaleX = 0.7f,
                ScaleY = 0.7f,
            };

            button.AssetSelected.X = 12;
            // Buttons are stacked 150 apart and start dimmed at 0.2 alpha. The select handler
            // raises the alpha to 1 and the deselect handler sets it back.
            button.Y = 150 * itemIndex;
            button.Alpha = 0.2f;

            return button;
        }

        /// <summary>
        /// Applies a newly selected element to the icon, the glow image and the effect. It also
        /// sets the stats row count, which triggers StatsItemDataHandler for each row.
        /// </summary>
        private void TabsItemSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var itemSelected = e.DisplayItem as ChampionInventoryTabButton;
            itemSelected.IsSelected = true;
            itemSelected.Alpha = 1.0f;

            mc_championElement.Element = (Element)e.ItemIndex;
            mc_elementGlow.Img = "menuHeroInventory/glow_element_" + ((Element)e.ItemIndex).ToString().ToLower() + ".png";
            
            var heroData = Stage.World.GetGlobalComponent<OutfitDataComponent>().GetOutfitRenderData(_param.OutfitData.OutfitID);
            
            // Looks up the base hero by the same family_element key used for the title. Its
            // MOBACompatible flag decides whether points marked ShowOnlyIfMoba are counted.
            HeroData baseHero = Root.GetBridge<InventoryBridge>().GameDataBase.GetHeroData(_param.OutfitData.HeroFamily + "_" + mc_championElement.Element.ToString().ToLower());

            if (baseHero.MOBACompatible)
            {
                // This count must use the same filter as StatsItemDataHandler, which indexes into
                // the filtered points. For example, with 4 points of which 1 is MOBA-only and a
                // hero that is not MOBACompatible, this sets 3 rows and they map to the 3
                // remaining points in order.
                list_stats.ItemCount = _param.OutfitData.SellingPoints.Count;
            }
            else
            {
                list_stats.ItemCount = _param.OutfitData.SellingPoints.Count(x => x.ShowOnlyIfMoba == false);
            }

            // Recolours the preview effect's game object for the chosen element.
            MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(list_vfxInstances.First().GameObject, false, (Element)e.ItemIndex);
        }

        private void TabsItemDeselectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var itemDeselect = e.DisplayItem as ChampionInventoryTabButton;
            itemDeselect.IsSelected = false;
            itemDeselect.Alpha = 0.2f;
        }

        /// <summary>
        /// Each row has a bullet and a two-line text field, placed 88 apart. The text field is
        /// named tf_stat because StatsItemDataHandler finds it by that name.
        /// </summary>
        private DisplayObject StatsItemCreationHandler(int itemIndex, object[] args)
        {
            Sprite statHolder = new Sprite()
            {
                Name = "mc_stat",
                MouseChildren = false,
                MouseEnabled = false
            };

            Sprite bullet = Utilities.Draw.DrawCircleWithOutline(10, 0xffeaecf6, 0xffeaecf6);
            bullet.Name = "mc_bullet";
            bullet.Y = 25;
            statHolder.AddChild(bullet);

            TextBase tf_stat = new TextBase();
            tf_stat.FontName = "Roboto";
            tf_stat.FontSize = 30;
            tf_stat.Name = "tf_stat";
            tf_stat.Width = 600;
            tf_stat.Height = 60;
            tf_stat.X = 25;
            tf_stat.Multiline = true;
            tf_stat.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_stat.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;
            tf_stat.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.NONE;
            tf_stat.TextColor = 15396086u;
            statHolder.AddChild(tf_stat);

            statHolder.Y = itemIndex * 88;

            return statHolder;
        }

        /// <summary>
        /// Picks the selling point for this row from the full or filtered list. It uses the
        /// currently selected tab's element, so it agrees with the count set in
        /// TabsItemSelectHandler.
        /// </summary>
        private void StatsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var tf_stat = ((e.DisplayItem as Sprite).GetChildByName("tf_stat")) as TextBase;
            OutfitSellingPointData sellingPoint = null;

            var heroData = Stage.World.GetGlobalComponent<OutfitDataComponent>().GetOutfitRenderData(_param.OutfitData.OutfitID);
            HeroData baseHero = Root.GetBridge<InventoryBridge>().GameDataBase.GetHeroData(_param.OutfitData.HeroFamily + "_" + ((Element)list_tabs.SelectedIndex).ToString().ToLower());
            if (baseHero.MOBACompatible) {
                sellingPoint = _param.OutfitData.SellingPoints[e.ItemIndex];
            } else {
                sellingPoint = _param.OutfitData.SellingPoints.FindAll(x => x.ShowOnlyIfMoba == false)[e.ItemIndex];
            }

            // Points without a stat name show their localized text as is. Otherwise the
            // abbreviated stat name is inserted between Amount[0] and Amount[1], so such points
            // need at least two amounts.
            if (string.IsNullOrEmpty(sellingPoint.Statname))
            {
                tf_stat.StringID = sellingPoint.SellingPointLocID;
            }
            else
            {
                var statName = LocalizationManager.FromStringID("menu.common_champion_stat_" + sellingPoint.Statname + "_abbr_caps");
                tf_stat.Text = LocalizationManager.ParseStringID(sellingPoint.SellingPointLocID, sellingPoint.Amount[0], statName, sellingPoint.Amount[1]);
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// Drag rotation around Y normally adds deltaPos.X. Going below 90 or above 270 jumps the
        /// angle instead of clamping it. For example, 100 with delta −20 gives 80, which becomes
        /// 210 − 10 = 200. 260 with delta +20 gives 280, which becomes 150 + 10 = 160.
        /// </summary>
        private void VfxTouchMoveHandler(Vector2 deltaPos)
        {
            VFX currentVfx = this.list_vfxInstances.FirstOrDefault();
            if (currentVfx != null)
            {
                if (currentVfx.RotationY + deltaPos.X < 90)
                {
                    currentVfx.RotationY = 210 - (90 - (currentVfx.RotationY + deltaPos.X));
                }
                else if (currentVfx.RotationY + deltaPos.X > 270)
                {
                    currentVfx.RotationY = 150 + (currentVfx.RotationY + deltaPos.X - 270);
                }
                else
                {
                    currentVfx.RotationY += deltaPos.X;
                }
            }
        }

        /// <summary>
        /// Replaces any running preview with one looping instance of filename. The manager is
        /// chosen as the already held one first, then the vfxManager argument, then Root's manager.
        /// Without a manager nothing is created and list_vfxInstances stays empty.
        /// </summary>
        public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
        {
            ReleaseVFX();
            if (_vfxManager == null)
            {
                if (vfxManager == null)
                {
                    _vfxManager = Root?.VfxManager;
                }
                else
                {
                    _vfxManager = vfxManager;
                }
            }

            if (_vfxManager != null)
            {
                VFX instance = _vfxManager.GetInstance(filename, VFXManager.ReleaseMode.RELEASE_SIMPLE);
                instance.Name = "mc_instance";
                instance.UniformScale = scale;
                instance.Loop = true;
                instance.X = posX;
                instance.Y = posY;
                // Places the instance at a fixed depth inside the world display, whatever position
                // is passed in.
                instance.Z = -1000;
                instance.RotationX = rotationX;
                instance.RotationY = rotationY;
                mc_vfxHolder.AddChild(instance);
                list_vfxInstances.Add(instance);
            }
        }

        /// <summary>
        /// Returns every tracked instance to the manager and clears the list and the holder's
        /// children. If no manager can be found, the instances are left in place.
        /// </summary>
        public void ReleaseVFX()
        {
            if (_vfxManager == null)
            {
                _vfxManager = Root?.VfxManager;
            }
            if (_vfxManager != null)
            {
                foreach (VFX vfx in list_vfxInstances)
                {
                    _vfxManager.ReleaseInstance(vfx);
                }

                list_vfxInstances.Clear();
                mc_vfxHolder?.RemoveAllChildren();
            }
        }
    }
}
