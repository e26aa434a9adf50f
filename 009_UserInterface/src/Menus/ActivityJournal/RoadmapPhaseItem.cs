/*
 * A roadmap tab button that shows an icon with a title beneath it, both centred on the item's
 * origin. RefreshData stores a RoadmapTab, and RefreshDisplay must be called afterwards to load
 * the title and icons. IsSelected switches between a tinted icon and an untinted copy with a glow
 * frame. Hit testing uses a fixed rectangle instead of the content's bounds.
 */
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.ActivityJournal
{
    class RoadmapPhaseItem : ButtonBase
    {
        #region Fields

        private Rectangle _bounds;
        private AssetBase mc_selectedIcon;
        private AssetBase mc_icon;
        private BitmapBase mc_selectedAsset;

        #endregion

        #region Properties

        public RoadmapTab RoadMapData { get; set; }

        /// <summary>
        /// The getter reads the selected icon's visibility. Setting it to true also disables mouse
        /// input, so the current tab cannot be pressed again, and switches the title to the light
        /// colour.
        /// </summary>
        public bool IsSelected
        {
            get => mc_selectedIcon.Visible;
            set
            {
                MouseEnabled = !value;

                mc_icon.Visible = !value;
                mc_selectedIcon.Visible = value;
                mc_selectedAsset.Visible = value;

                Textfield.TextColor = value ? 0xEAECF6u : 0x516C9Bu;
            }
        }
        #endregion

        #region Constructors

        public RoadmapPhaseItem()
        {
            Textfield.FontName = "Roboto";

            mc_selectedAsset = new BitmapBase(menuHeroInventory.tab_frame_selection_glow);
            mc_selectedAsset.Name = "mc_selectedAsset";
            mc_selectedAsset.X = -58;
            mc_selectedAsset.Y = -52;
            mc_selectedAsset.Visible = false;
            // Added at index 0 behind the content; the bar below is its child, so both show and
            // hide together.
            AddChildAt(mc_selectedAsset, 0);


            var bgSelected = new BitmapBase(menuHeroInventory.tab_frame_selection);
            bgSelected.Name = "mc_bar";
            bgSelected.X = 110;
            bgSelected.Y = -22;
            mc_selectedAsset.AddChild(bgSelected);

            mc_icon = new AssetBase();
            mc_icon.Name = "mc_icon";
            mc_content.AddChild(mc_icon);

            mc_selectedIcon = new AssetBase();
            mc_selectedIcon.Name = "mc_selectedIcon";
            mc_content.AddChild(mc_selectedIcon);

            mc_content.AddChild(Textfield);

            _bounds = new Rectangle(-50, -60, 100, 120);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only stores the data; nothing is redrawn until RefreshDisplay runs.
        /// </summary>
        public void RefreshData(RoadmapTab roadmapTab)
        {
            RoadMapData = roadmapTab;
        }

        public void RefreshDisplay()
        {
            if(RoadMapData != null)
            {
                Textfield.StringID = RoadMapData.StringIdTitle;

                mc_icon.LoadBitmap(RoadMapData.ImgPath);
                mc_selectedIcon.LoadBitmap(RoadMapData.ImgPath);

                mc_icon.Width = 90;
                mc_icon.Height = 90;

                mc_selectedIcon.Width = 90;
                mc_selectedIcon.Height = 90;

                // Offsetting by half the 90-pixel size centres each icon on the origin: X = Y =
                // -45.
                mc_icon.X = mc_icon.Width * -0.5f;
                mc_icon.Y = mc_icon.Height * -0.5f;
                mc_selectedIcon.X = mc_selectedIcon.Width * -0.5f;
                mc_selectedIcon.Y = mc_selectedIcon.Height * -0.5f;

                Textfield.Width = 160;
                Textfield.X = Textfield.Width * -0.5f;
                // The 160-wide title sits at X = -80 and starts 53 pixels below the origin, 8
                // pixels under the icon's bottom edge.
                Textfield.Y = mc_selectedIcon.Height * 0.5f + 8;

                // Only the unselected icon is tinted; the selected copy keeps its loaded colours.
                Colorize.Tint(mc_icon, 0x516C9Bu, 100);
            }
        }

        /// <summary>
        /// A fixed area from -50 to 50 horizontally and -60 to 60 vertically, whatever the icon or
        /// text size.
        /// </summary>
        public override Rectangle UpdateLocalBounds() => _bounds;

        #endregion
    }    
}
