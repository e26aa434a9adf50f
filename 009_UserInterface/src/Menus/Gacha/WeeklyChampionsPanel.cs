/*
 * Builds a gacha popup panel with a framed background, a title, an end-time label with a countdown
 * timer text, and a fixed horizontal row of champion portraits. The constructor creates and places
 * every child once. RefreshData later stores a champion list and sizes the portrait list, and the
 * item handler copies each champion into its portrait by index. The panel reports a bounds
 * rectangle fixed at construction.
 */
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Gacha 
{
	[FastAccess]
    class WeeklyChampionsPanel : Sprite
    {
		[FastToken]
        private List<ChampionVO> _champions;
		
        [FastToken]
        private AssetBase mc_background;

        [FastToken]
        private TextBase tf_title;

        [FastToken]
        private TextBase tf_endTimeLabel;
        [FastToken]
        private TimerText tf_endTime;

        [FastToken]
        private ScrollableListBase list_champions;
		
		[FastToken]
        private Rectangle bounds;

        [FastToken]
        public TextBase AssetTitleTF
        {
            get { return tf_title; }
        }
        [FastToken]
        public TextBase AssetTimerLabel
        {
            get { return tf_endTimeLabel; }
        }
        [FastToken]
        public TimerText AssetTimer
        {
            get { return tf_endTime; }
        }

        public WeeklyChampionsPanel()
        {
            mc_background = new AssetBase(menuPopup.popup_mysteriousGacha_frame) { Name = "mc_background" };
            AddChild(mc_background);

            // Measured after the background is added, so the rectangle is in this panel's
            // coordinates; the next line adds 30 to its height below the frame.
            bounds = mc_background.GetBounds(this);
            bounds.Bottom += 30;

            var mask = new Rectangle(0, 0, 1080, 300);
			list_champions =  new ScrollableListBase(ListStrategies.Horizontal, typeof(ChampionPortraitItem), mask, mask, 0.625f, 8, 15, 20, false, 0.1f, 0.1f, 0.75f, 20) { Name = "list_champions", X = 40, Y = 100 };
            // Scrolling off and the list locked keep the portrait row static, while touch-end
            // events still pass on to parents.
            list_champions.IsScrollable = false;
            list_champions.PreventsTouchEndPropagation = false;		
            list_champions.IsLocked = true;
            // The clip area starts 10 px left of and above the list origin and spans x from -10 to
            // 1080 and y from -10 to 275.
            list_champions.AddMask(new Rectangle(-10, -10, 1090, 285));
            this.AddChild(list_champions);
			
            tf_title = new TextBase()
            {
                Name = "tf_title",
                Align = TextFormatAlign.LEFT,
                FontName = "BebasNeue",
                FontSize = 50,
                Filters = TextColors.LightSkyBlueShadowLarge,
                MouseEnabled = false,
                X = 40,
                Y = 50,
                Width = 450
            };
            this.AddChild(tf_title);

            tf_endTimeLabel = new TextBase()
            {
                Name = "tf_endTimeLabel",
                Align = TextFormatAlign.RIGHT,
                FontName = "Roboto",
                FontSize = 30,
                X = 650,
                Y = 40
            };
            this.AddChild(tf_endTimeLabel);

            tf_endTime = new TimerText()
            {
                Name = "tf_endTime",
            };
            tf_endTime.Textfield.FontName = "BebasNeue";
            tf_endTime.Textfield.FontSize = 50;
            tf_endTime.Textfield.TextColor = 0xFF731F;
            tf_endTime.X = 930;
            tf_endTime.Y = 20;
            this.AddChild(tf_endTime);
        }

        public void RefreshData(List<ChampionVO> champions)
        {
            // Stored before ItemCount is set, because the handler reads this list by index.
            _champions = champions;

            // The handler is attached only around the ItemCount assignment, so only item data
            // raised during that assignment is filled from this list; an empty list gives a count
            // of 0.
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemCount = _champions.Count;
            list_champions.ItemData -= ChampionsItemDataHandler;
        }

        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ChampionPortraitItem;
            // e.ItemIndex must be below the stored list's Count.
            item.ChampionVO = _champions[e.ItemIndex];
            item.UseTapEvent = true;
        }

        /// <summary>
        /// Returns the rectangle fixed in the constructor, so later changes to children do not
        /// change the reported bounds.
        /// </summary>
        public override Rectangle UpdateLocalBounds() { return bounds; }
    }

    public class WeeklyChampionsPopUpParam
    {
        public UserInterface.Bridges.Gacha.VO.GachaVO GachaVO;
    }

}
