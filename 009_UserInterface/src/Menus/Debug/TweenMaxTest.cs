/*
 * Builds a debug menu for trying tweens, easing curves, color-matrix settings, a nine-slice image
 * and a level-up popup on a few sprites. Init creates the widgets, OnFocusIn fills the tab,
 * to/from and easing lists, and RegisterFocusedListeners wires their events. Picking a tab runs
 * RefreshDisplay, which shows only that tab's widgets, so controls placed at overlapping positions
 * on different tabs do not show together. A tap on the background starts a tween of mc_target to
 * or from the tap point, using the chosen direction, easing and duration.
 */
using System;
using Game;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// Sandbox menu on MenuBase; only the background is built in the constructor, the other widgets
    /// in Init, and handlers are attached only while the menu has focus.
    /// </summary>
    [Fast]
    class TweenMaxTest : MenuBase
    {
        /// <summary>
        /// Easing curve passed to each tap tween. It starts as Linear.EaseNone to match index 18,
        /// the entry OnFocusIn selects in list_ease, and FilterItemSelectHandler replaces it.
        /// </summary>
        EaseDelegate ease = Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
        /// <summary>
        /// Tween started by the last background tap. BackgroundTouchTap kills and clears it before
        /// starting a new one, so only one tap tween drives mc_target at a time.
        /// </summary>
        ITween tween;

        Sprite mc_bg;
        /// <summary>
        /// Sprite that taps move and the color-matrix controls recolor; Init points it at mc_skull.
        /// </summary>
        BitmapBase mc_target;
        BitmapBase mc_skull;
        
        /// <summary>
        /// Tab strip whose selected index, 0 to 7, decides which widgets RefreshDisplay shows.
        /// </summary>
        ScrollableListBase list_tabs;
        /// <summary>
        /// Two-item list: index 0 makes a tap tween run To the tap point, index 1 From it.
        /// </summary>
        ListBase list_toFrom;
        /// <summary>
        /// 31 easing choices in columns of 16. FilterItemSelectHandler maps the selected index to
        /// an easing function, so the label order in EaseItemCreateHandler must match that switch.
        /// </summary>
        ListBase list_ease;

        /// <summary>
        /// Duration for tap tweens, read and truncated to int only when a tween starts.
        /// </summary>
        NumericUpDown cmp_durationUpDown;
        /// <summary>
        /// Brightness, contrast and saturation controls share ColorMatrixUpDownChangeHandler, which
        /// reads all three each time.
        /// </summary>
        NumericUpDown cmp_brightnessUpDown;
        NumericUpDown cmp_contrastUpDown;
        NumericUpDown cmp_saturationUpDown;

        /// <summary>
        /// Width and height controls for mc_nineSliceImg; a change to either resizes the image
        /// using both current values.
        /// </summary>
        NumericUpDown cmp_nineSliceWidthUpDown;
        NumericUpDown cmp_nineSliceHeightUpDown;
        SimpleButton btn_nineSliceOrigin;
        SimpleButton btn_nineSliceRandom;
        NineSliceBase mc_nineSliceImg;

        /// <summary>
        /// Canvas that DrawColorPicker fills with swatches; shown only on the Tint tab.
        /// </summary>
        Sprite mc_colorPicker;

        /// <summary>
        /// Opens a level-up popup with sample data; visible only on the ETC tab.
        /// </summary>
        SimpleButton btn_levelUp;

        public TweenMaxTest()
        {
            TitleStrId = "2D Animation Sandbox";
            Name = "menu_2dAniSandbox";

            // Full-size magenta rectangle, added before the children Init adds so it sits beneath
            // them; its TouchTap is what starts tweens.
            AddChild(mc_bg = Utilities.Draw.DrawRectangle(2048, 1154, 0xff00ff));
            mc_bg.Name = "mc_background";
        }

        protected override void Init()
        {
            base.Init();

            Sprite mc_backgroundOfTop = new BitmapBase(Assets.commonMisc.bottom_frame);
            mc_backgroundOfTop.Name = "mc_backgroundOfTop";
            mc_backgroundOfTop.Y = 112;
            AddChild(mc_backgroundOfTop);
            
            mc_skull = new BitmapBase(Assets.commonIcons.icon_element_dark);
            mc_skull.Name = "mc_skull";
            // Mouse input is off on the icon so it does not take touches meant for the background
            // tap surface.
            mc_skull.MouseChildren = false;
            mc_skull.MouseEnabled = false;
            mc_skull.X = 100;
            mc_skull.Y = 300;
            mc_skull.Center(0.5f);
            AddChild(mc_skull);

            // The strip is 2048 - 96 = 1952 wide and 144 tall; the same rect is passed for both
            // rectangle arguments.
            Rectangle rect = new Rectangle(0, 0, 2048 - 96, 144);
            list_tabs = new ScrollableListBase(ListStrategies.HORTICAL,
                typeof(CommonTabButton),
                rect,
                rect);
            list_tabs.Name = "list_tabs";
            list_tabs.X = 0;
            list_tabs.Y = 78 + 8;
            list_tabs.AddMask();
            AddChild(list_tabs);

            // The to/from and easing lists, numeric controls and nine-slice buttons are drawn at
            // half size.
            float scale = 0.5f;
            list_toFrom = new ListBase(typeof(SimpleButton));
            list_toFrom.Name = "list_toFrom";
            // Items are built by ToFromItemCreateHandler, which labels and positions each one from
            // its index.
            list_toFrom.CreateItemFunction = ToFromItemCreateHandler;
            list_toFrom.X = 1240 + 135;
            list_toFrom.Y = 250;
            list_toFrom.ScaleX = list_toFrom.ScaleY = scale;
            AddChild(list_toFrom);

            list_ease = new ListBase(typeof(SimpleButton));
            list_ease.Name = "list_ease";
            list_ease.CreateItemFunction = EaseItemCreateHandler;
            list_ease.X = 1630;
            list_ease.Y = 250;
            list_ease.ScaleX = list_ease.ScaleY = scale;
            AddChild(list_ease);

            cmp_durationUpDown = new NumericUpDown(100, 5000, 100, "Duration", 800, "ms");
            cmp_durationUpDown.Name = "ctr_upDown";
            cmp_durationUpDown.ScaleX = cmp_durationUpDown.ScaleY = scale;
            cmp_durationUpDown.X = 1470;
            cmp_durationUpDown.Y = 480;
            AddChild(cmp_durationUpDown);

            cmp_nineSliceWidthUpDown = new NumericUpDown(100, 2000, 50, "Width", 800, "ms");
            cmp_nineSliceWidthUpDown.Name = "cmp_nineSliceWidthUpDown";
            cmp_nineSliceWidthUpDown.ScaleX = cmp_nineSliceWidthUpDown.ScaleY = scale;
            cmp_nineSliceWidthUpDown.X = 1470;
            cmp_nineSliceWidthUpDown.Y = 580;
            AddChild(cmp_nineSliceWidthUpDown);

            cmp_nineSliceHeightUpDown = new NumericUpDown(100, 2000, 50, "Height", 800, "ms");
            cmp_nineSliceHeightUpDown.Name = "cmp_nineSliceHeightUpDown";
            cmp_nineSliceHeightUpDown.ScaleX = cmp_nineSliceHeightUpDown.ScaleY = scale;
            cmp_nineSliceHeightUpDown.X = 1470;
            cmp_nineSliceHeightUpDown.Y = 680;
            AddChild(cmp_nineSliceHeightUpDown);
        
            btn_nineSliceOrigin = new SimpleButton(Assets.commonButton.btn_large);
            btn_nineSliceOrigin.Name = "btn_nineSliceOrigin";
            btn_nineSliceOrigin.X = 1375;
            btn_nineSliceOrigin.Y = 780;
            btn_nineSliceOrigin.ScaleX = btn_nineSliceOrigin.ScaleY = scale;
            btn_nineSliceOrigin.Label = "Original";
            AddChild(btn_nineSliceOrigin);

            btn_nineSliceRandom = new SimpleButton(Assets.commonButton.btn_large);
            btn_nineSliceRandom.Name = "btn_nineSliceRandom";
            btn_nineSliceRandom.X = 1375;
            btn_nineSliceRandom.Y = 880;
            btn_nineSliceRandom.ScaleX = btn_nineSliceRandom.ScaleY = scale;
            btn_nineSliceRandom.Label = "Random";
            AddChild(btn_nineSliceRandom);

            // Nine-slice image starts at 800 by 800 and is resized by the Width/Height controls
            // and the Random and Original buttons.
            mc_nineSliceImg = new NineSliceBase(Assets.menuPopup.popup_strechable, 800, 800, 8);
            mc_nineSliceImg.Name = "mc_nineSliceImg";
            mc_nineSliceImg.X = 50;
            mc_nineSliceImg.Y = 230;
            AddChild(mc_nineSliceImg);

            // Taps and color-matrix changes act on mc_target, so pointing it at another sprite
            // here redirects both.
            mc_target = mc_skull;

            btn_levelUp = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
            btn_levelUp.Name = "btn_levelUp";
            btn_levelUp.X = 100;
            btn_levelUp.Y = 400;
            btn_levelUp.Label = "Level Up";
            AddChild(btn_levelUp);

            // Left empty here; DrawColorPicker fills it each time the Tint tab is selected.
            mc_colorPicker = new Sprite();
            mc_colorPicker.Name = "mc_colorPicker";
            mc_colorPicker.X = 1000;
            mc_colorPicker.Y = 260;
            AddChild(mc_colorPicker);

            // The Y positions 600, 720 and 840 overlap the nine-slice controls and buttons at 580
            // to 880, but RefreshDisplay shows tab 2 and tab 6 widgets on different tabs, so they
            // never appear together.
            cmp_saturationUpDown = new NumericUpDown(-2f, 2f, 0.05f, "Saturation", 0, "ms");
            cmp_saturationUpDown.Name = "cmp_saturationUpDown";
            // The constructor was given "ms", so Unit is cleared to show these values without a
            // suffix.
            cmp_saturationUpDown.Unit = "";
            cmp_saturationUpDown.ScaleX = cmp_saturationUpDown.ScaleY = scale;
            cmp_saturationUpDown.X = 1470;
            cmp_saturationUpDown.Y = 840;
            AddChild(cmp_saturationUpDown);

            cmp_contrastUpDown = new NumericUpDown(-2f, 2f, 0.05f, "Contrast", 0, "ms");
            cmp_contrastUpDown.Name = "cmp_contrastUpDown";
            cmp_contrastUpDown.Unit = "";
            cmp_contrastUpDown.ScaleX = cmp_contrastUpDown.ScaleY = scale;
            cmp_contrastUpDown.X = 1470;
            cmp_contrastUpDown.Y = 720;
            AddChild(cmp_contrastUpDown);

            cmp_brightnessUpDown = new NumericUpDown(-2f, 2f, 0.05f, "Brightness", 0, "ms");
            cmp_brightnessUpDown.Name = "cmp_brightnessUpDown";
            cmp_brightnessUpDown.Unit = "";
            cmp_brightnessUpDown.ScaleX = cmp_brightnessUpDown.ScaleY = scale;
            cmp_brightnessUpDown.X = 1470;
            cmp_brightnessUpDown.Y = 600;
            AddChild(cmp_brightnessUpDown);
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Kills tweens through TweenMax.KillAll once base teardown has run.
            TweenMax.KillAll();
        }

        void OnStart(ITween tween, object param)
        {

        }

        void OnUpdate(ITween tween, object param)
        {

        }

        void OnComplete(ITween tween, object param)
        {

        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Counts must match the switch cases: 8 tab labels here, 2 to/from labels and 31
            // easing labels below; an item past its switch gets no label.
            list_tabs.ItemCount = 8;
            list_tabs.SelectedIndex = 0;

            list_toFrom.ItemCount = 2;
            list_toFrom.SelectedIndex = 0;

            list_ease.ItemCount = 31;
            // Index 18 is Linear.None, which matches the ease field's starting value.
            list_ease.SelectedIndex = 18;
        }

        /// <summary>
        /// Labels each tab button by index and marks it selected when it is the current selection.
        /// A new tab needs both a case here and a larger ItemCount in OnFocusIn. The item is cast
        /// with as and used directly, so the list must supply CommonTabButton items.
        /// </summary>
        void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton item = e.DisplayItem as CommonTabButton;
            item.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
            switch (e.ItemIndex)
            {
                case 0:
                    item.Label = "Common";
                    break;

                case 1:
                    item.Label = "Tint";
                    break;

                case 2:
                    item.Label = "ColorMatrix";
                    break;

                case 3:
                    item.Label = "Physics2D";
                    break;

                case 4:
                    item.Label = "Particle";
                    break;

                case 5:
                    item.Label = "HUD";
                    break;

                case 6:
                    item.Label = "NineSlice";
                    break;
                
                case 7:
                    item.Label = "ETC";
                    break;
            }
        }

        /// <summary>
        /// Highlights the chosen tab, redraws the color picker when the Tint tab is picked, then
        /// reapplies per-tab visibility.
        /// </summary>
        void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton item = e.DisplayItem as CommonTabButton;
            if (item != null)
            {
                item.IsSelected = true;
            }

            // Only tab 1 needs work here; DrawColorPicker clears before drawing, so picking the
            // tab again does not stack shapes.
            switch (list_tabs.SelectedIndex)
            {
                case 1:
                    DrawColorPicker();
                    break;
            }

            RefreshData();
            RefreshDisplay();
        }

        /// <summary>
        /// Builds a blue button labeled To or From for list_toFrom.
        /// </summary>
        DisplayObject ToFromItemCreateHandler(int itemIndex, params object[] args)
        {
            ButtonBase item = new SimpleButton(Assets.commonButton.btn_large_blue);
            int padding = 5;
            item.Name = "item_" + itemIndex;

            switch (itemIndex)
            {
                case 0:
                    item.Label = "To";
                    break;

                case 1:
                    item.Label = "From";
                    break;
            }

            // Padding is added once, not per row: for a button 100 tall, index 0 sits at Y 5 and
            // index 1 at Y 105.
            item.Y = itemIndex * item.Height + padding;

            return item;
        }

        /// <summary>
        /// Builds a labeled blue button for the easing list; labels 0 to 30 follow the same order
        /// as the easing cases in FilterItemSelectHandler.
        /// </summary>
        DisplayObject EaseItemCreateHandler(int itemIndex, params object[] args)
        {
            ButtonBase item = new SimpleButton(Assets.commonButton.btn_large_blue);
            int padding = 5;
            item.Name = "item_" + itemIndex;

            switch (itemIndex)
            {
                case 0:
                    item.Label = "Back.In";
                    break;

                case 1:
                    item.Label = "Back.Out";
                    break;

                case 2:
                    item.Label = "Back.InOut";
                    break;

                case 3:
                    item.Label = "Bounce.In";
                    break;

                case 4:
                    item.Label = "Bounce.Out";
                    break;

                case 5:
                    item.Label = "Bounce.InOut";
                    break;

                case 6:
                    item.Label = "Circular.In";
                    break;

                case 7:
                    item.Label = "Circular.Out";
                    break;

                case 8:
                    item.Label = "Circular.InOut";
                    break;

                case 9:
                    item.Label = "Cubic.In";
                    break;

                case 10:
                    item.Label = "Cubic.Out";
                    break;

                case 11:
                    item.Label = "Cubic.InOut";
                    break;

                case 12:
                    item.Label = "Elastic.In";
                    break;

                case 13:
                    item.Label = "Elastic.Out";
                    break;

                case 14:
                    item.Label = "Elastic.InOut";
                    break;

                case 15:
                    item.Label = "Exponential.In";
                    break;

                case 16:
                    item.Label = "Exponential.Out";
                    break;

                case 17:
                    item.Label = "Exponential.InOut";
                    break;

                case 18:
                    item.Label = "Linear.None";
                    break;

                case 19:
                    item.Label = "Quadratic.In";
                    break;

                case 20:
                    item.Label = "Quadratic.Out";
                    break;

                case 21:
                    item.Label = "Quadratic.InOut";
                    break;

                case 22:
                    item.Label = "Quartic.In";
                    break;

                case 23:
                    item.Label = "Quartic.Out";
                    break;

                case 24:
                    item.Label = "Quartic.InOut";
                    break;

                case 25:
                    item.Label = "Quintic.In";
                    break;

                case 26:
                    item.Label = "Quintic.Out";
                    break;

                case 27:
                    item.Label = "Quintic.InOut";
                    break;

                case 28:
                    item.Label = "Sine.In";
                    break;

                case 29:
                    item.Label = "Sine.Out";
                    break;

                case 30:
                    item.Label = "Sine.InOut";
                    break;
            }

            // Items fill columns of 16: column is floor(index / 16) and row is index minus 16
            // times the column. Index 18 gives column 1, row 2; index 15 gives column 0, row 15.
            // With 31 items the first column holds 16 and the second 15.
            item.X = (int)Math.Floor(itemIndex / 16.0f) * item.Width + padding;
            item.Y = (itemIndex - (int)Math.Floor(itemIndex / 16.0f) * 16) * item.Height + padding;

            return item;
        }

        DisplayObject CombatItemCreateHandler(int itemIndex, params object[] args)
        {
            ButtonBase item = new SimpleButton(Assets.commonButton.btn_large_blue);
            int padding = 5;
            item.Name = "item_" + itemIndex;

            item.Label = ((CombatTextType)itemIndex).ToString();

            item.Y = itemIndex * item.Height + padding;

            return item;
        }

        /// <summary>
        /// Clears the highlight on a tab that loses selection; a null item is ignored.
        /// </summary>
        void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton item = e.DisplayItem as CommonTabButton;
            if (item != null)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Shared by list_toFrom and list_ease. Tints the picked button with 0xff0033, then sets
        /// ease from list_ease's selection whichever list fired, so picking To or From re-reads the
        /// current easing choice. An index outside 0 to 30 leaves ease unchanged.
        /// </summary>
        void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            Utilities.Colorize.Tint(e.DisplayItem as SimpleButton, 0xff0033);

            switch (list_ease.SelectedIndex)
            {
                case 0:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Back.EaseIn;
                    break;

                case 1:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut;
                    break;

                case 2:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Back.EaseInOut;
                    break;

                case 3:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Bounce.EaseIn;
                    break;

                case 4:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Bounce.EaseOut;
                    break;

                case 5:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Bounce.EaseInOut;
                    break;

                case 6:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Circular.EaseIn;
                    break;

                case 7:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Circular.EaseOut;
                    break;

                case 8:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Circular.EaseInOut;
                    break;

                case 9:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Cubic.EaseIn;
                    break;

                case 10:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Cubic.EaseOut;
                    break;

                case 11:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Cubic.EaseInOut;
                    break;

                case 12:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Elastic.EaseIn;
                    break;

                case 13:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Elastic.EaseOut;
                    break;

                case 14:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Elastic.EaseInOut;
                    break;

                case 15:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn;
                    break;

                case 16:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseOut;
                    break;

                case 17:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseInOut;
                    break;

                case 18:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
                    break;

                case 19:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseIn;
                    break;

                case 20:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseOut;
                    break;

                case 21:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseInOut;
                    break;

                case 22:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quartic.EaseIn;
                    break;

                case 23:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quartic.EaseOut;
                    break;

                case 24:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quartic.EaseInOut;
                    break;

                case 25:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseIn;
                    break;

                case 26:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseOut;
                    break;

                case 27:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Quintic.EaseInOut;
                    break;

                case 28:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Sine.EaseIn;
                    break;

                case 29:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Sine.EaseOut;
                    break;

                case 30:
                    ease = Ixtarex.Engine.UI.Animation.Easing.Sine.EaseInOut;
                    break;
            }

            RefreshData();
            RefreshDisplay();
        }

        /// <summary>
        /// Resets the button's color transform to identity when it loses selection.
        /// </summary>
        void FilterItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            SimpleButton item = e.DisplayItem as SimpleButton;

            item.ColorTransform = ColorTransform.Identity;
        }

        /// <summary>
        /// Starts a tween of mc_target tied to the tap point. The previous tap tween is killed and
        /// the field cleared first, so a quick second tap replaces the first tween instead of
        /// running alongside it.
        /// </summary>
        void BackgroundTouchTap(object sender, TouchEventArgs touchEvent)
        {
            if(tween != null)
            {
                tween.Kill();
                tween = null;
            }

            // With To (index 0) the target moves from where it is to the tap point; with From it
            // starts at the tap point and animates back to where it is now.
            if (list_toFrom.SelectedIndex == 0)
            {
                // The control's float value is truncated to int, so 800 passes 800; x and y are
                // the tap's local position on mc_bg.
                tween = TweenLite.To(mc_target, (int)cmp_durationUpDown.Value, new TweenLiteArgs(touchEvent.LocalPos.X, touchEvent.LocalPos.Y, ease: ease));
            }
            else
            {
                tween = TweenLite.From(mc_target, (int)cmp_durationUpDown.Value, new TweenLiteArgs(touchEvent.LocalPos.X, touchEvent.LocalPos.Y, ease: ease));
            }
        }

        void DurationUpDownChangeHandler(float newValue, float prevValue)
        {

        }

        /// <summary>
        /// Applies brightness, contrast and saturation together, reading all three controls instead
        /// of the changed value, so changing one keeps the other two settings. A running tap tween
        /// is killed first.
        /// </summary>
        void ColorMatrixUpDownChangeHandler(float newValue, float prevValue)
        {
            if(tween != null)
            {
                tween.Kill();
            }

            Colorize.SetColorMatrix(mc_target, cmp_brightnessUpDown.Value, cmp_contrastUpDown.Value, cmp_saturationUpDown.Value);
        }

        /// <summary>
        /// Opens the level-up popup with sample data: level 41 to 42, a description and two
        /// rewards, EnergyMaxUp of 1 and Hard of 5.
        /// </summary>
        void LevelUpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
			var levelUpVO = new Bridges.PlayerProfile.VO.LevelUpVO();
            levelUpVO.PrevLevel = 41;
            levelUpVO.CurrentLevel = 42;
			levelUpVO.Description = "Arena unlocks at level 97";
			levelUpVO.Rewards = new System.Collections.Generic.List<Bridges.PlayerProfile.VO.RewardVO>();

			var rewardVo = new Bridges.PlayerProfile.VO.RewardVO();
			rewardVo.Id = "Energy";
			rewardVo.Type = Bridges.PlayerProfile.VO.RewardType.EnergyMaxUp;
			rewardVo.Amount = 1;
			levelUpVO.Rewards.Add(rewardVo);

			rewardVo = new Bridges.PlayerProfile.VO.RewardVO();
			rewardVo.Id = "Hard";
			rewardVo.Type = Bridges.PlayerProfile.VO.RewardType.Hard;
			rewardVo.Amount = 5;
			levelUpVO.Rewards.Add(rewardVo);

            // The FreemiumBar control is hidden before the popup is pushed.
            Root.GetControl<UserInterface.Controls.FreemiumBar.FreemiumBar>().Hide();

            // The popup is pushed first and then looked up by type; data is set before Show and
            // PlayAnimation, and nothing more happens if the lookup returns null.
            MenuStack.Push(typeof(UserInterface.Controls.LevelUp.LevelUpPopUp));
            UserInterface.Controls.LevelUp.LevelUpPopUp pop = MenuStack.GetMenuByType<UserInterface.Controls.LevelUp.LevelUpPopUp>();
            if (pop != null)
            {
                pop.LevelUpVO = levelUpVO;
                pop.AnimateBlocker = false;
                pop.Show();
                pop.PlayAnimation();
            }
        }

        void ColorPickerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Reads both controls, so changing one dimension keeps the other's current value.
        /// </summary>
        void NineSliceChangeHandler(float newValue, float prevValue)
        {
            mc_nineSliceImg.Resize(cmp_nineSliceWidthUpDown.Value, cmp_nineSliceHeightUpDown.Value);
        }

        /// <summary>
        /// Tweens the nine-slice size over 200 to a random width and height, each from r.Next(100,
        /// 1024), giving 100 to 1023. A new Random is made per tap.
        /// </summary>
        void NineSliceRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Random r = new Random();
            TweenMax.To(mc_nineSliceImg, 200, new
            {
                nineWidth = r.Next(100, 1024),
                nineHeight = r.Next(100, 1024)
            });
        }

        void NineSliceOriginTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_nineSliceImg.Resize(0, 0);
        }

        /// <summary>
        /// Attaches handlers while the menu has focus. Both selection lists share
        /// FilterItemSelectHandler and FilterItemDeselectHandler. OnChange is assigned, not added,
        /// so each numeric control holds one handler and a new assignment replaces the old one.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectionHandler;

            list_toFrom.ItemSelect += FilterItemSelectHandler;
            list_toFrom.ItemDeselect += FilterItemDeselectHandler;

            list_ease.ItemSelect += FilterItemSelectHandler;
            list_ease.ItemDeselect += FilterItemDeselectHandler;

            mc_bg.TouchTap += BackgroundTouchTap;

            cmp_durationUpDown.OnChange = DurationUpDownChangeHandler;
            cmp_saturationUpDown.OnChange = ColorMatrixUpDownChangeHandler;
            cmp_contrastUpDown.OnChange = ColorMatrixUpDownChangeHandler;
            cmp_brightnessUpDown.OnChange = ColorMatrixUpDownChangeHandler;

            cmp_nineSliceWidthUpDown.OnChange = NineSliceChangeHandler;
            cmp_nineSliceHeightUpDown.OnChange = NineSliceChangeHandler;
            btn_nineSliceRandom.TouchEnd += NineSliceRandomTouchEndHandler;
            btn_nineSliceOrigin.TouchEnd += NineSliceOriginTouchEndHandler;

            btn_levelUp.TouchEnd += LevelUpBtnTouchEndHandler;

            mc_colorPicker.TouchEnd += ColorPickerTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

            list_toFrom.ItemSelect -= FilterItemSelectHandler;
            list_toFrom.ItemDeselect -= FilterItemDeselectHandler;

            list_ease.ItemSelect -= FilterItemSelectHandler;
            list_ease.ItemDeselect -= FilterItemDeselectHandler;

            mc_bg.TouchTap -= BackgroundTouchTap;

            cmp_durationUpDown.OnChange = null;

            btn_levelUp.TouchEnd -= LevelUpBtnTouchEndHandler;
        }

        /// <summary>
        /// Draws three stacked bands of 25-pixel swatches. In each band i (x) and j (y) step
        /// through 0, 25, and so on up to 250, eleven values each, because the loop stops once the
        /// value reaches 275. Colors are opaque ARGB with two channels varying per band.
        /// </summary>
        void DrawColorPicker()
        {
            // Clearing first keeps repeated calls from drawing over the old swatches.
            mc_colorPicker.Graphics.Clear();

            UInt32 interval = 25;
            UInt32 i = 0;
            UInt32 j;
            UInt32 color;
            while(i < 255)
            {
                j = 0;
                while(j < 255)
                {
                    // Band one takes green from i and blue from j, with red 0. Shift binds tighter
                    // than OR, so this is (i << 8) | j; for i 50 and j 25 it gives 0xff003219.
                    color = 0xff000000 | i << 8 | j;
                    mc_colorPicker.Graphics.BeginFill(Color32.FromARGB(color));
                    mc_colorPicker.Graphics.DrawRect(i, j, interval, interval);

                    j = j + interval;
                }
                i = i + interval;
            }

            i = 0;
            UInt32 k;
            while (i < 255)
            {
                j = 0;
                while (j < 255)
                {
                    // Band two is offset down by interval * (255 / interval); integer division
                    // makes 255 / 25 equal 10, so the offset is 250. Red comes from i and blue
                    // from j.
                    k = j + interval * (255 / interval);
                    color = 0xff000000 | i << 16 | j;
                    mc_colorPicker.Graphics.BeginFill(Color32.FromARGB(color));
                    mc_colorPicker.Graphics.DrawRect(i, k, interval, interval);

                    j = j + interval;
                }
                i = i + interval;
            }

            i = 0;
            while (i < 255)
            {
                j = 0;
                while (j < 255)
                {
                    // Band three is offset by twice that, 500, with red from i and green from j.
                    k = j + interval * 2 * (255 / interval);
                    color = 0xff000000 | i << 16 | j << 8;
                    mc_colorPicker.Graphics.BeginFill(Color32.FromARGB(color));
                    mc_colorPicker.Graphics.DrawRect(i, k, interval, interval);

                    j = j + interval;
                }
                i = i + interval;
            }

            // A single EndFill after all rects; each BeginFill above sets the fill color for the
            // DrawRect that follows it.
            mc_colorPicker.Graphics.EndFill();
        }

        void RefreshData()
        {
        }

        /// <summary>
        /// Shows only the selected tab's widgets: the icon on tabs 0 to 2, the color picker on 1,
        /// the color-matrix controls on 2, the nine-slice widgets on 6 and the level-up button on
        /// 7. Tabs 3, 4 and 5 show none of these, and the to/from list, easing list and duration
        /// control are not toggled here.
        /// </summary>
        void RefreshDisplay()
        {
            mc_skull.Visible = list_tabs.SelectedIndex == 0 || list_tabs.SelectedIndex == 1 || list_tabs.SelectedIndex == 2;

            btn_levelUp.Visible = list_tabs.SelectedIndex == 7;

            mc_colorPicker.Visible = list_tabs.SelectedIndex == 1;

            cmp_saturationUpDown.Visible = list_tabs.SelectedIndex == 2;
            cmp_contrastUpDown.Visible = list_tabs.SelectedIndex == 2;
            cmp_brightnessUpDown.Visible = list_tabs.SelectedIndex == 2;

            cmp_nineSliceWidthUpDown.Visible = list_tabs.SelectedIndex == 6;
            cmp_nineSliceHeightUpDown.Visible = list_tabs.SelectedIndex == 6;
            mc_nineSliceImg.Visible = list_tabs.SelectedIndex == 6;
            btn_nineSliceOrigin.Visible = list_tabs.SelectedIndex == 6;
            btn_nineSliceRandom.Visible = list_tabs.SelectedIndex == 6;
        }
    }
}
