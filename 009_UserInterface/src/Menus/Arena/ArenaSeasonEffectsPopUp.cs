/*
 * Shows the arena season bonuses in a pop-up with two tabs, attacking and defending. Init builds a
 * fixed layout once: a background, a title, a close button, three column headings and separators,
 * a horizontal tab list and a display-only effects list. While the menu has focus, the tab and
 * close handlers are attached. Selecting a tab calls RefreshData, which asks the profile for the
 * bonuses of that side and resizes the effects list. Each effect row is filled from the bonus
 * dictionary by its position. The first focus, or any focus while IsDataUpToDate is false, gives
 * the tab list two items and selects index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Arena
{
    [Aspect]
    public class ArenaSeasonEffectsPopUp : PopUpMenu
    {
        /// <summary>
        /// Bonuses for the tab now selected, keyed by string, each mapping stats to values;
        /// RefreshData replaces this field and EffectsItemDataHandler reads it by position.
        /// </summary>
        private Dictionary<string, Dictionary<Stats.Type, StatValue>> _seasonBonuses;
        #region Component declaration
        private NineSliceBase mc_background;
        private TextBase tf_title;
        private CloseButton btn_close;

        private ScrollableListBase list_tabs;
        private ScrollableListBase list_effects;
        #endregion
        public ArenaSeasonEffectsPopUp()
        {
            Name = "menu_arena_season_effects";
        }

        #region EventHandler

        #region Tabs

        /// <summary>
        /// Fills a tab as the list asks for it. Index 0 gets the attacking label, 1 the defending
        /// label, and any other index falls back to the attacking label. The highlight comes from
        /// list_tabs.SelectedIndex, so a tab that is drawn again keeps the right selected state.
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var _commonTabButton = e.DisplayItem as CommonTabButton;
            switch (e.ItemIndex)
            {
                case 0:
                    {
                        _commonTabButton.LabelID = "menu.arena_season_effect_tab_attacking";
                        break;
                    }
                case 1:
                    {
                        _commonTabButton.LabelID = "menu.arena_season_effect_tab_defending";
                        break;
                    }
                default:
                    _commonTabButton.LabelID = "menu.arena_season_effect_tab_attacking";
                    break;
            }

            _commonTabButton.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
        }

        /// <summary>
        /// Highlights the chosen tab, then reloads the effects so the rows match the side now
        /// selected in list_tabs.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton _commonTabButton = e.DisplayItem as CommonTabButton;
            if (_commonTabButton != null)
            {
                _commonTabButton.IsSelected = true;
            }
            RefreshData();
            
        }

        /// <summary>
        /// Clears only the highlight; the effect rows change when the next selection calls
        /// RefreshData.
        /// </summary>
        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton _commonTabButton = e.DisplayItem as CommonTabButton;
            if (_commonTabButton != null)
            {
                _commonTabButton.IsSelected = false;
            }
        }
        #endregion

        #region ButtonHandler
        /// <summary>
        /// Pops only while this pop-up is the top menu, so a touch that ends after another menu was
        /// pushed above it does not close that other menu.
        /// </summary>
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if ((MenuStack.Top == this))
                MenuStack.Pop();
        }

        
        #endregion

        #region EffectHandler
        private void EffectsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var arenaSeasonEffectItem = e.DisplayItem as ArenaSeasonEffectItem;
            // Builds a list from the dictionary on each call and takes the key/value pair at the
            // row index, so row order follows the dictionary's enumeration order; an index at or
            // past Count would throw.
            arenaSeasonEffectItem.RefreshData(_seasonBonuses.ToList()[e.ItemIndex]);
        }
        #endregion
        #endregion

        #region Init.
        protected override void Init()
        {
            base.Init();


            // Background of 1372 by 875; every other child is placed in mc_content coordinates
            // relative to it, and its size also sets the list rectangles and the centring below.
            mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1372, 875, 2)
            {
                Name = "mc_background",
            };
            mc_content.AddChild(mc_background);


            tf_title = new TextBase
            {
                Name = "tf_title",
                X = 0,
                Y = 80,
                Width = 1372,
                TextColor = 0xEAECF6u,
                FontName = "BebasNeue",
                FontSize = 80,
                UseDefaultShadow = false,
                Filters = TextColors.DeepPurpleShadowLarge,
                StringID = "menu.arena_season_effects",
            };
            mc_content.AddChild(tf_title);

            btn_close = new CloseButton()
            {
                Name = "btn_close",
                ScaleX = 1.2f,
                ScaleY = 1.2f,
                X = 1373 - 81,
                Y = 83,
                SfxTouchEnd = null,
            };
            mc_content.AddChild(btn_close);

            // Two black bands 1260 by 114 at alpha 0.15, at Y 371 and 597; starting at X 58, each
            // ends at 1318, inside the 1372 background.
            var mc_Hseparator1 = new Sprite()
            {
                Name = "mc_Hseparator1",
                X = 58,
                Y = 371,
            };
            mc_Hseparator1.Graphics.Clear();
            mc_Hseparator1.Graphics.BeginFill(Color32.Black);
            mc_Hseparator1.Graphics.DrawRect(0, 0, 1260, 114);
            mc_Hseparator1.Graphics.EndFill();
            mc_Hseparator1.Alpha = 0.15f;
            mc_content.AddChild(mc_Hseparator1);
            var mc_Hseparator2 = new Sprite()
            {
                Name = "mc_Hseparator2",
                X = 58,
                Y = 597,
            };
            mc_Hseparator2.Graphics.Clear();
            mc_Hseparator2.Graphics.BeginFill(Color32.Black);
            mc_Hseparator2.Graphics.DrawRect(0, 0, 1260, 114);
            mc_Hseparator2.Graphics.EndFill();

            mc_Hseparator2.Alpha = 0.15f;
            mc_content.AddChild(mc_Hseparator2);

            // Three column headings use the same format string with "1", "2" and "3", at X 210,
            // 595 and 985, each 375 wide with a glow line under it at Y 220.
            var tf_effect1 = new TextBase()
            {
                Name = "tf_effect1",
                X = 210,
                Y = 190,
                Width = 375,
                TextColor = 0xEAECF6u,
                FontName = "BebasNeue",
                FontSize = 50,

                Filters = TextColors.DeepBlueShadowLarge,
                IsUpperCase = true,
                Text = LocalizationManager.ParseStringID("menu.arena_season_effect_num", new object[] {"1"})
            };

            mc_content.AddChild(tf_effect1);

            var separator1 = new BitmapBase(UserInterface.Assets.menuVictory.reward_glow)
            {
                Name = "separator1",
                Width = 375,
                ScaleY = 0.25f,
                X = 210,
                Y = 220
            };

            mc_content.AddChild(separator1);
            var tf_effect2 = new TextBase()
            {
                Name = "tf_effect2",
                X = 595,
                Y = 190,
                Width = 375,
                TextColor = 0xEAECF6u,
                FontName = "BebasNeue",
                FontSize = 50,

                Filters = TextColors.DeepBlueShadowLarge,
                IsUpperCase = true,
                Text = LocalizationManager.ParseStringID("menu.arena_season_effect_num", new object[] { "2" })
            };
            mc_content.AddChild(tf_effect2);
            var separator2 = new BitmapBase(UserInterface.Assets.menuVictory.reward_glow)
            {
                Name = "separator2",
                Width = 375,
                ScaleY = 0.25f,
                X = 595,
                Y = 220
            };

            mc_content.AddChild(separator2);
            var tf_effect3 = new TextBase()
            {
                Name = "tf_effect3",
                X = 985,
                Y = 190,
                Width = 375,
                TextColor = 0xEAECF6u,
                FontName = "BebasNeue",
                FontSize = 50,
                Filters = TextColors.DeepBlueShadowLarge,
                IsUpperCase = true,
                Text = LocalizationManager.ParseStringID("menu.arena_season_effect_num", new object[] { "3" })
            };
            mc_content.AddChild(tf_effect3);
            var separator3 = new BitmapBase(UserInterface.Assets.menuVictory.reward_glow)
            {
                Name = "separator3",
                Width = 375,
                ScaleY = 0.25f,
                X = 985,
                Y = 220
            };

            mc_content.AddChild(separator3);

            // Vertical dividers at X 216, 590 and 975 sit near the left edge of each heading
            // column.
            var verticalSeparator1 = new BitmapBase(UserInterface.Assets.menuBattleReport.battleReport_separator_vertical)
            {
                Name = "verticalSeparator1",
                ScaleY = 0.825f,
                X = 216,
                Y = 215
            };

            mc_content.AddChild(verticalSeparator1);
            var verticalSeparator2 = new BitmapBase(UserInterface.Assets.menuBattleReport.battleReport_separator_vertical)
            {
                Name = "verticalSeparator2",
                ScaleY = 0.825f,
                X = 590,
                Y = 215
            };

            mc_content.AddChild(verticalSeparator2);

            var verticalSeparator3 = new BitmapBase(UserInterface.Assets.menuBattleReport.battleReport_separator_vertical)
            {
                Name = "verticalSeparator3",
                ScaleY = 0.825f,
                X = 975,
                Y = 215
            };

            mc_content.AddChild(verticalSeparator3);
            // Horizontal tab strip as wide as the background and 130 high, placed at Y 838 near
            // the bottom of the 875-high background; ResetListOnItemSet is false, and its mask is
            // shifted by -20 / 2 = -10.
            list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton), new Rectangle(0, 0, mc_background.Width, 130), null, 1f, 1, 0f, -2f)
            {
                Name = "list_tabs",
                X = -20,
                Y = 838 ,
                ResetListOnItemSet = false
            };
            list_tabs.AddMask(new Rectangle(-20 / 2, 0, mc_background.Width, 130));
            list_tabs.SfxItemSelect = "sfx_ui_tabs";
            mc_content.AddChild(list_tabs);

            // Effects list with scrolling, locking and mouse input all turned off, so it only
            // displays rows; its rectangle is the full background size, offset to 90, 260.
            list_effects = new ScrollableListBase(ListStrategies.Vertical, typeof(ArenaSeasonEffectItem), new Rectangle(0, 0, mc_background.Width, mc_background.Height))
            {
                Name = "list_effects",
                MouseChildren = false,
                MouseEnabled = false,
                IsLocked = true,
                IsScrollable = false,
                X = 90,
                Y = 260
            };
            mc_content.AddChild(list_effects);

            // Centres the pop-up on the master centre and raises it 40 units. For example, with a
            // centre of (960, 540) and a resized size of 1372 by 875, X = 960 - 686 = 274 and Y =
            // 540 - 437.5 - 40 = 62.5.
            mc_content.X = Global.Master.Center.X - (mc_background.ResizedWidth * 0.5f);
            mc_content.Y = Global.Master.Center.Y - (mc_background.ResizedHeight * 0.5f) - 40;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <summary>
        /// Handlers live only while the menu has focus; UnregisterFocusedListeners removes them
        /// again with fresh delegates, which works because C# delegate removal compares target and
        /// method.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_close.TouchEnd += new TouchEventHandler(CloseBtnTouchEndHandler);

            list_tabs.ItemData += new ItemDataDelegate(TabsItemDataHandler);
            list_tabs.ItemSelect += new ItemSelectDelegate(TabsItemSelectHandler);
            list_tabs.ItemDeselect += new ItemDeselectDelegate(TabsItemDeselectHandler);

        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_close.TouchEnd -= new TouchEventHandler(CloseBtnTouchEndHandler);

            list_tabs.ItemData -= new ItemDataDelegate(TabsItemDataHandler);
            list_tabs.ItemSelect -= new ItemSelectDelegate(TabsItemSelectHandler);
            list_tabs.ItemDeselect -= new ItemDeselectDelegate(TabsItemDeselectHandler);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Runs only while the data is flagged stale. Two tabs are created first and index 0
            // (attacking) is then selected, so later focus changes keep the tab the user chose.
            if (!IsDataUpToDate)
            {
                list_tabs.ItemCount = 2;
                list_tabs.SelectedIndex = 0;
                IsDataUpToDate = true;
            }
        }


        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        private void RefreshData()
        {
            // The profile call gets true for the attacking tab (index 0) and false for any other
            // index.
            _seasonBonuses = Root.Profile.GetArenaSeasonBonus(list_tabs.SelectedIndex == 0);

            // The row handler is attached only around the ItemCount assignment, so only item-data
            // events raised during that assignment fill rows from the freshly loaded
            // _seasonBonuses.
            list_effects.ItemData += new ItemDataDelegate(EffectsItemDataHandler);
            list_effects.ItemCount = _seasonBonuses.Count;
            list_effects.ItemData -= new ItemDataDelegate(EffectsItemDataHandler);
        }
        #endregion
    }
}
