/*
 * Shows a popup with a gacha's title, its primary currency and a scrolling list of drop-rate rows.
 * The constructor builds every display child at fixed coordinates inside mc_content and hands row
 * creation to the list. Show calls LoadData when only GachaId has been set. LoadData asks the
 * world's GachaComponent for a GachaInfo, fills the texts, sets the list's ItemCount and positions
 * the currency block. Rows are then created by DropRateItemCreationHandler and filled through the
 * ItemData event, which reads GachaInfo by row index.
 */
using System;
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Bridges;
using UserInterface.Utilities;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaDropRates : PopUp
    {
        private CloseButton btn_close;
        private TextBase tf_title;
        private TextBase tf_genericDescription;
        private Sprite mc_currencyHolder;
        private ImageLoaderBase mc_currencyIcon;
        private TextBase tf_currencyName;
        private TextBase tf_dropDescription;
        private ScrollableListBase list_dropRates;

        public string GachaId { get; set; }
        public Game.GachaData Gacha { get; private set; }
        public Game.GachaComponent.GachaInfo GachaInfo { get; private set; }
        public bool IsSEM { get; private set; }
        /// <summary>
        /// Looked up on every access; null while the popup is not attached to a stage.
        /// </summary>
        public GachaComponent GachaComponent { get => Stage?.World.GetGlobalComponent<GachaComponent>(); }
        /// <summary>
        /// Space kept free beside the currency name before the whole currency block is shifted left
        /// in LoadData.
        /// </summary>
        public float MaxCurrencyOffset { get; set; } = 250;

        public GachaDropRates()
        {
            // The background is 1336 wide, and the widths and right-edge positions below are
            // derived from it.
            NineSliceBase mc_background = new NineSliceBase(menuPopup.popup_strechable, 1336, 890, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            BitmapBase mc_currencyBackground = new BitmapBase(Assets.commonMisc.frame_gacha_dropRates);
            mc_currencyBackground.Name = "mc_currencyBackground";
            // With Center(0.5f) this places the frame's centre at X 668, the middle of the
            // background.
            mc_currencyBackground.X = mc_background.Width * 0.5f;
            mc_currencyBackground.Y = 408;
            mc_currencyBackground.Center(0.5f);
            mc_content.AddChild(mc_currencyBackground);

            Rectangle itemSize = new Rectangle(0, 0, 1200, 260);
            Rectangle itemPadding = new Rectangle(0, 0, 1200, 220);
            Rectangle listMask = new Rectangle(0, 0, 1200, 280);
            list_dropRates = new ScrollableListBase(ListStrategies.VERTICAL, typeof(DisplayObject), itemSize, itemPadding, 1, 1, 10);
            list_dropRates.Name = "list_dropRates";
            list_dropRates.X = 100;
            list_dropRates.Y = 608;
            // The list shows only a 1200 by 280 window of its rows.
            list_dropRates.AddMask(listMask);
            // Moving the mask up 20 leaves the first 20 pixels above the list origin visible too.
            list_dropRates.ListMask.Y = -20;
            list_dropRates.CreateItemFunction = DropRateItemCreationHandler;
            mc_content.AddChild(list_dropRates);

            tf_dropDescription = new TextBase();
            tf_dropDescription.Name = "tf_dropDescription";
            tf_dropDescription.X = 300;
            tf_dropDescription.Y = 505;
            // Equal margins on both sides: 1336 - 2 * 300 gives a width of 736.
            tf_dropDescription.Width = mc_background.Width - tf_dropDescription.X * 2;
            tf_dropDescription.Height = 75;
            tf_dropDescription.FontName = "Roboto";
            tf_dropDescription.FontSize = 30;
            tf_dropDescription.TextColor = 0x9698F4u;
            tf_dropDescription.Multiline = true;
            mc_content.AddChild(tf_dropDescription);

            mc_currencyHolder = new Sprite();
            mc_currencyHolder.Name = "mc_currencyHolder";
            mc_content.AddChild(mc_currencyHolder);

            tf_currencyName = new TextBase();
            tf_currencyName.Name = "tf_currencyName";
            tf_currencyName.X = 665;
            tf_currencyName.Y = 405;
            tf_currencyName.Width = mc_background.Width - tf_currencyName.X - 50;
            tf_currencyName.FontName = "BebasNeue";
            tf_currencyName.FontSize = 80;
            tf_currencyName.TextColor = 0xEAECF6u;
            tf_currencyName.Align = TextFormatAlign.LEFT;
            mc_currencyHolder.AddChild(tf_currencyName);

            mc_currencyIcon = new ImageLoaderBase(200, 200);
            mc_currencyIcon.Name = "mc_currencyIcon";
            mc_currencyIcon.X = 440;
            mc_currencyIcon.Y = 305;
            mc_currencyHolder.AddChild(mc_currencyIcon);

            tf_genericDescription = new TextBase();
            tf_genericDescription.Name = "tf_genericDescription";
            tf_genericDescription.X = 50;
            tf_genericDescription.Y = 175;
            tf_genericDescription.Width = mc_background.Width - tf_genericDescription.X * 2;
            tf_genericDescription.Height = 130;
            tf_genericDescription.FontName = "Roboto";
            tf_genericDescription.FontSize = 35;
            tf_genericDescription.TextColor = 0x9698F4u;
            tf_genericDescription.Multiline = true;
            tf_genericDescription.StringID = "gacha.website_desc";
            mc_content.AddChild(tf_genericDescription);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 50;
            tf_title.Y = 74;
            tf_title.Width = mc_background.Width - 100;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6u;
            mc_content.AddChild(tf_title);

            btn_close = new CloseButton(0.8f);
            btn_close.Name = "btn_close";
            // Puts the button's right edge on the background's right edge.
            btn_close.X = mc_background.Width - btn_close.Width;
            btn_close.Y = 80;
            mc_content.AddChild(btn_close);

            BlockerAlpha = 0.95f;
            CenterContent();
        }

        /// <summary>
        /// Each handler added here is removed in UnregisterEventListeners, so the two lists must
        /// stay in step.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_close.TouchEnd += CloseTouchEndHandler;
            list_dropRates.ItemData += DropRatesItemDataHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_close.TouchEnd -= CloseTouchEndHandler;
            list_dropRates.ItemData -= DropRatesItemDataHandler;
        }

        public override void Show()
        {
            base.Show();
            // Loads only when nothing is loaded yet and an id is known, so a second Show does not
            // reload.
            if (GachaInfo == null && Gacha == null && !string.IsNullOrEmpty(GachaId))
            {
                LoadData(GachaId);
            }
        }

        public void LoadData(string gachaId = null, bool hasLootTable = false, string title = null, string description = null, string currency = null)
        {
            // The id is stored before the stage check, so if the popup is not yet on a stage, a
            // later Show can load it.
            GachaId = gachaId;
            if (Stage == null)
            {
                return;
            }

            // If the component is missing or returns null, none of the fields below change.
            GachaInfo = GachaComponent?.GetGachaInfo(GachaId, hasLootTable, title, description, currency);
            if (GachaInfo != null)
            {
                tf_title.StringID = GachaInfo.TitleId;
                // Currency ids that contain "Event" take their name from the profile and use an
                // empty icon base path. Other ids use the loaded-assets folder and a localisation
                // id.
                if (GachaInfo.PrimaryCurrencyId != null && GachaInfo.PrimaryCurrencyId.Contains("Event"))
                {
                    mc_currencyIcon.BasePath = string.Empty;
                    tf_currencyName.StringID = Root.Profile.GetEventCurrencyName(GachaInfo.PrimaryCurrencyId);
                }
                else
                {
                    mc_currencyIcon.BasePath = "./Menus/assets/png/_loaded/";
                    tf_currencyName.StringID = Bridges.PlayerProfile.CurrencyData.GetCurrencyLocId(GachaInfo.PrimaryCurrencyId);
                }

                mc_currencyIcon.ImagePath = Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(GachaInfo.PrimaryCurrencyId);
                tf_dropDescription.StringID = GachaInfo.DropRateDescription;

                // Setting the count is what makes the list build and fill rows through the two
                // handlers below.
                list_dropRates.ItemCount = GachaInfo.LootCount;

                if (!string.IsNullOrEmpty(mc_currencyIcon.ImagePath))
                {
                    // The limit is 621 - 250 = 371. A 300-wide name stays at X 0. A 450-wide name
                    // moves the holder to 621 - 250 - 450 = -79, so the icon and the name shift
                    // left together.
                    mc_currencyHolder.X = (tf_currencyName.TextWidth <= tf_currencyName.Width - MaxCurrencyOffset) ? 0 : tf_currencyName.Width - MaxCurrencyOffset - tf_currencyName.TextWidth;
                    tf_currencyName.Align = TextFormatAlign.LEFT;
                }
                else
                {
                    // With no icon path, the block is moved 300 to the left and the name is
                    // centred in place of the icon.
                    mc_currencyHolder.X = -300;
                    tf_currencyName.Align = TextFormatAlign.CENTER;
                }
            }            
        }
        #region EventHandlers

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Hides the popup and then detaches it from its parent, so a parent must exist when
            // the button is pressed.
            Hide();
            Parent.RemoveChild(this);
        }
        #endregion

        #region DropRateList
        /// <summary>
        /// Builds an empty row template. Its texts are filled later by DropRatesItemDataHandler,
        /// which finds the text fields by the names set here.
        /// </summary>
        private DisplayObject DropRateItemCreationHandler(int itemIndex, object[] args)
        {
            Sprite itemRenderer = new Sprite
            {
                Name = "item_" + itemIndex
            };

            // An invisible 1000 by 30 rectangle gives the row a fixed footprint whatever the text
            // lengths.
            Sprite rectangleIcon = Draw.DrawRectangle(1000, 30);
            rectangleIcon.Alpha = 0;
            itemRenderer.AddChild(rectangleIcon);

            TextBase tf_ItemLabel = new TextBase();
            tf_ItemLabel.Name = "tf_label";
            tf_ItemLabel.Width = 495;
            tf_ItemLabel.FontName = "Roboto";
            tf_ItemLabel.FontSize = 30;
            tf_ItemLabel.TextColor = 0x9698F4u;
            // The label ends at X 495 and the rate starts at 520, leaving a 25-pixel gap between
            // the two columns.
            tf_ItemLabel.Align = TextFormatAlign.RIGHT;
            itemRenderer.AddChild(tf_ItemLabel);

            TextBase tf_DropRate = new TextBase();
            tf_DropRate.Name = "tf_dropRate";
            tf_DropRate.X = 520;
            tf_DropRate.Width = 415;
            tf_DropRate.FontName = "Roboto";
            tf_DropRate.FontSize = 30;
            tf_DropRate.TextColor = 0xEAECF6u;
            tf_DropRate.Align = TextFormatAlign.LEFT;
            itemRenderer.AddChild(tf_DropRate);

            return itemRenderer;
        }

        private void DropRatesItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // These names must match those set in DropRateItemCreationHandler. With any other
            // name, the as-cast yields null.
            TextBase label = ((Sprite)e.DisplayItem).GetChildByName("tf_label") as TextBase;
            TextBase dropRate = ((Sprite)e.DisplayItem).GetChildByName("tf_dropRate") as TextBase;

            // The row index selects the entry in GachaInfo, which LoadData set before it gave the
            // list its item count.
            label.StringID = GachaInfo.GetDropRateLabel(e.ItemIndex);
            dropRate.StringID = GachaInfo.GetDropRateText(e.ItemIndex);
        }

        #endregion
    }
}
