/*
 * Shows the journal's guide page: a vertical list of guide topics, a horizontal strip of tabs for
 * the chosen topic, and a panel with that tab's hint paragraphs, reward images and a redirect
 * button. The select handlers chain together: choosing a topic runs RefreshTabs, which loads
 * CurrentTopic and selects its first tab, and choosing a tab runs RefreshGuide, which sets
 * CurrentTab and rebuilds the hint list. CurrentTopic, CurrentTab and _selectedTopicIndex are the
 * state these handlers share. List and button listeners are attached only while the menu has
 * focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Game.PlayerGuideComponent;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Lore;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.ActivityJournal.Controls;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// A JournalMenu page; Init builds its display tree, and OnFocusIn fills the topic list from
    /// PlayerGuideBridge.
    /// </summary>
    public class JournalGuide : JournalMenu
    {
        /// <summary>
        /// Set by RefreshTabs from the topic list's selected index. TabsItemDataHandler and
        /// RefreshGuide read it without a null check, so a topic must be selected before tabs get
        /// data.
        /// </summary>
        public PlayerGuideTopic CurrentTopic { get; private set; }
        /// <summary>
        /// Null when the selected tab index has no matching tab, because ElementAtOrDefault is
        /// used. In that case RefreshGuide hides the hints, the rewards and the button.
        /// </summary>
        public PlayerGuideTab CurrentTab { get; private set; }

        public ScrollableListBase ListTopics
        {
            get { return list_topics; }
        }

        public ScrollableListBase ListTabs
        {
            get { return list_tabs; }
        }

        // Sub components
        ScrollableListBase list_topics;
        ScrollableListBase list_tabs;
        BitmapBase mc_rightArrow;

        Sprite mc_guideHolder;
        /// <summary>
        /// Stays null until the first RefreshGuide call, which replaces it with a new list each
        /// time.
        /// </summary>
        ScrollableListBase list_hints;
        BitmapBase mc_arrowTop;
        BitmapBase mc_arrowBottom;
        SimpleButton btn_redirection;

        Sprite mc_rewardsHolder;
        TextBase tf_rewards;
        ImageLoaderBase mc_reward_01;
        ImageLoaderBase mc_reward_02;

        /// <summary>
        /// Keeps the last selected topic index so TopicsItemDataHandler can restore the highlight
        /// when an item is given data. It starts invalid, so no topic is highlighted.
        /// </summary>
        int _selectedTopicIndex = ScrollableListView.INVALID_INDEX;

        public JournalGuide()
        {
            Name = "menu_journalGuide";
            TitleStrId = "menu.journal_title_guide";
            Tab = Controls.JournalTab.Guide;
            Mockup = "dh6_guide_01.png";
            ViewId = "menu_guide";
        }

        /// <summary>
        /// Children of mc_guideHolder are added in this order: background, rewards holder, redirect
        /// button, top arrow, bottom arrow. RefreshGuide relies on this when it inserts the hint
        /// list at index 1.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Guides
            mc_guideHolder = new Sprite
            {
                Name = "mc_guideHolder",
                X = 530,
                Y = 248
            };
            AddChild(mc_guideHolder);

            var bg = new NineSliceBase(menuGuide.guide_bg, 1470, 780, 2)
            {
                Name = "mc_background"
            };
            mc_guideHolder.AddChild(bg);

            mc_rewardsHolder = new Sprite { Name = "mc_rewardsHolder" };
            mc_guideHolder.AddChild(mc_rewardsHolder);

            var separator = new BitmapBase(menuMoba.moba_partyRoom_leftFrame_separator)
            {
                Name = "mc_separator",
                X = 975,
                Y = 115,
                RotationZ = 90
            };
            mc_rewardsHolder.AddChild(separator);

            // Both reward loaders share X 1220 and are stacked, with reward_01 at Y 350 above
            // reward_02 at Y 565.
            mc_reward_02 = new ImageLoaderBase(-95, -95, 190, 190)
            {
                Name = "mc_reward_02",
                X = 1220,
                Y = 565,
            };
            mc_rewardsHolder.AddChild(mc_reward_02);

            mc_reward_01 = new ImageLoaderBase(-95, -95, 190, 190)
            {
                Name = "mc_reward_01",
                X = 1220,
                Y = 350,
            };
            mc_rewardsHolder.AddChild(mc_reward_01);

            tf_rewards = new TextBase
            {
                Name = "tf_rewards",
                X = 985,
                Y = 160,
                Width = 465,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xEAECF6,
                StringID = "menu.common_rewards",
                Filters = TextColors.LightBlueShadowLarge
            };
            mc_rewardsHolder.AddChild(tf_rewards);

            btn_redirection = new SimpleButton(commonButton.btn_large)
            {
                Name = "btn_redirection",
                X = 335,
                Y = 640,
                LabelID = "menu.common_btn_go"
            };
            mc_guideHolder.AddChild(btn_redirection);

            // Navigation arrow
            mc_rightArrow = new BitmapBase(commonButton.btn_right_arrow)
            {
                Name = "mc_rightArrow",
                X = 1998,
                Y = 154,
                ScaleX = .5f,
                ScaleY = .5f
            };
            AddChild(mc_rightArrow);

            // The mask starts 20 pixels right of the pick area, which is 20 pixels wider. Touches
            // on the strip's leftmost 20 pixels still register even though items there are masked.
            var listMaskBounds = new Rectangle(20, 0, 1470, 203);
            var listPickBounds = new Rectangle(0, 0, 1490, 203);
            list_tabs = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(CommonTabButton), listMaskBounds,
                listPickBounds, 1f, 1, 0f, -5f, false, 0.1f, 0.1f, 0.75f, 20f)
            {
                Name = "list_tabs",
                X = 510,
                Y = 118
            };
            list_tabs.AddMask(listMaskBounds);
            list_tabs.CreateItemFunction = TabsItemCreationHandler;
            AddChild(list_tabs);

            // Hint items
            mc_arrowTop = new BitmapBase(menuGacha.gacha_separator)
            {
                Name = "mc_arrowTop",
                X = 519,
                Y = 85
            };
            // The same separator bitmap is used for both arrows; only the top one is rotated 180
            // degrees.
            mc_arrowTop.Center(.5f);
            mc_arrowTop.RotationZ = 180;
            mc_guideHolder.AddChild(mc_arrowTop);

            mc_arrowBottom = new BitmapBase(menuGacha.gacha_separator)
            {
                Name = "mc_arrowBottom"
            };
            mc_arrowBottom.Center(.5f);
            mc_arrowBottom.X = 519;
            // 745 matches the layout without a redirect button; RefreshGuide moves this arrow to
            // 625 when the button is shown.
            mc_arrowBottom.Y = 745;
            mc_guideHolder.AddChild(mc_arrowBottom);

            // Topics items
            var topicScrollMaskBounds = new Rectangle(0, -38, 480, 975);
            var topicPickingBounds = new Rectangle(0, 0, 480, 875);
            // The mask rectangle is passed for both bounds, and rowSpacing -10 makes consecutive
            // topic rows overlap by 10 pixels.
            list_topics = new ScrollableListBase(ListStrategies.VERTICAL, typeof(CommonTabButton),
                topicScrollMaskBounds, topicScrollMaskBounds, rowSpacing: -10)
            {
                Name = "list_topics",
                X = 11,
                Y = 172
            };
            list_topics.AddMask(topicScrollMaskBounds);
            list_topics.CreateItemFunction = TopicsItemCreationHandler;
            AddChild(list_topics);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.TouchMove += TabsTouchMoveHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;

            list_topics.ItemSelect += TopicsItemSelectHandler;
            list_topics.ItemDeselect += TopicsItemDeselectHandler;
            list_topics.ItemData += TopicsItemDataHandler;

            // The hint list may not exist yet. Removing the handler before adding it avoids a
            // second subscription, since RefreshGuide already subscribes when it creates the list.
            if (list_hints != null)
            {
                list_hints.ItemData -= HintsItemDataHandler;
                list_hints.ItemData += HintsItemDataHandler;
            }

            btn_redirection.TouchEnd += RedirectionTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.TouchMove -= TabsTouchMoveHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;

            list_topics.ItemSelect -= TopicsItemSelectHandler;
            list_topics.ItemDeselect -= TopicsItemDeselectHandler;
            list_topics.ItemData -= TopicsItemDataHandler;

            // TextScrollHandler is not detached here; it is only removed when RefreshGuide
            // replaces the list.
            if (list_hints != null)
                list_hints.ItemData -= HintsItemDataHandler;

            btn_redirection.TouchEnd -= RedirectionTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Reloads only when the data is marked stale. With zero topics nothing is selected, so
            // no tabs or hints are built, yet the data is still marked up to date.
            if (!IsDataUpToDate)
            {
                list_topics.ItemCount = Root.GetBridge<PlayerGuideBridge>().GetGuideTopicsCount();

                if (list_topics.ItemCount > 0)
                {
                    list_topics.SelectedIndex = 0;
                }

                IsDataUpToDate = true;
            }
        }

        #region List Handlers

        /// <summary>
        /// Builds a topic button whose label is the topic title from the bridge at the same index.
        /// </summary>
        DisplayObject TopicsItemCreationHandler(int itemIndex, params object[] args)
        {
            var tab = new CommonTabButton(menuGuide.guide_frame_topic, menuGuide.guide_frame_topic_selected);

            tab.Name = "item_" + itemIndex; // for debugging
            tab.AssetSelected.X = -20;
            tab.AssetSelected.Y = -24;
            tab.RefreshText(); // Need to call directly to have textfield DO update
            tab.Textfield.FontName = "BebasNeue";
            tab.Textfield.FontSize = 60;
            tab.Textfield.TextColor = 0xEAECF6;
            tab.Textfield.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.CENTER;
            tab.Textfield.X = 43;
            tab.Textfield.Width = 400;
            tab.LabelID = Root.GetBridge<PlayerGuideBridge>().GetGuideTopicByIndex(itemIndex).TopicTitleString;
            // The hit area is the selected frame's bounds in the button's own space, so touches
            // follow the highlight frame, which is offset by -20, -24.
            tab.HitBounds = tab.AssetSelected.GetBounds(tab);

            tab.SfxTouchEnd = "sfx_ui_tabs";
            tab.AnimationEnabled = false;
            return tab;
        }

        void TopicsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
                tabButton.IsSelected = true;

            // RefreshTabs reads list_topics.SelectedIndex, not this field; the field only drives
            // the highlight in TopicsItemDataHandler.
            _selectedTopicIndex = e.ItemIndex;
            RefreshTabs();
        }

        void TopicsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = false;
                // Puts back the text colour the button was created with.
                tabButton.Textfield.TextColor = 0xEAECF6;
            }
        }

        void TopicsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                // The highlight comes from the stored index rather than the item's own state, so a
                // reused display item does not keep an old highlight.
                tabButton.IsSelected = _selectedTopicIndex == e.ItemIndex;
            }
        }

        DisplayObject TabsItemCreationHandler(int itemIndex, params object[] args)
        {
            // Both tab bitmaps are flipped with RotationX 180 and then offset by their own width
            // and height. The selected bitmap's offset also subtracts its asset's position.
            var tab = new CommonTabButton(commonMisc.tab_normal, commonMisc.tab_selected);

            tab.Name = "item_" + itemIndex; // for debugging
            tab.AssetBackground.Bitmap.RotationX = tab.AssetSelected.Bitmap.RotationX = 180;
            tab.AssetBackground.Bitmap.X = tab.AssetBackground.Bitmap.Width;
            tab.AssetBackground.Bitmap.Y = tab.AssetBackground.Bitmap.Height;
            tab.AssetSelected.Bitmap.X = tab.AssetSelected.Bitmap.Width - tab.AssetSelected.X;
            tab.AssetSelected.Bitmap.Y = tab.AssetSelected.Bitmap.Height - tab.AssetSelected.Y;

            tab.SfxTouchEnd = "sfx_ui_tabs";
            tab.AnimationEnabled = false;
            return tab;
        }

        void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var tab = e.DisplayItem as CommonTabButton;
            // When no tab exists at the index, the label falls back to the topic's Id followed by
            // the index. For example, Id "x" at index 2 gives "x2".
            tab.LabelID = CurrentTopic.Tabs.ElementAtOrDefault(e.ItemIndex)?.TabTitleString ??
                          (CurrentTopic.Id + e.ItemIndex);
            tab.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
        }

        void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
                tabButton.IsSelected = true;

            RefreshGuide();
        }

        void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
                tabButton.IsSelected = false;
        }

        /// <summary>
        /// The right arrow dims to alpha 0.4 once the tab strip is scrolled to its end, and is
        /// fully opaque otherwise.
        /// </summary>
        void TabsTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_rightArrow.Alpha = list_tabs.AtEnd ? .4f : 1;
        }

        void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var hintItem = e.DisplayItem as PlayerGuideHintItem;
            if (hintItem == null)
                return;

            // Items keep their previous text when there is no tab or no paragraphs. An index past
            // the array's end passes null to SetText.
            if (CurrentTab == null) return;
            if (CurrentTab.ParagraphStrIds == null || CurrentTab.ParagraphStrIds.Length == 0) return;

            hintItem.SetText(CurrentTab.ParagraphStrIds.ElementAtOrDefault(e.ItemIndex));
        }

        void RedirectionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The button is only made visible when CurrentTab.Redirect is non-empty, so CurrentTab
            // is set whenever it can be pressed.
            Root.GetBridge<LiveOpsBridge>().Redirect(CurrentTab.Redirect);
        }

        /// <summary>
        /// When the content is shorter than the mask, both arrows are hidden. Otherwise the top
        /// arrow shows once scrolled away from the start, and the bottom arrow shows until the end
        /// is reached.
        /// </summary>
        void TextScrollHandler(object sender, ScrollEventArgs e)
        {
            // remove arrows if there is only one page
            if (list_hints.Holder.Height < list_hints.ListMask.Height)
            {
                mc_arrowBottom.Visible = mc_arrowTop.Visible = false;
            }
            else
            {
                mc_arrowTop.Visible = !list_hints.AtBeginning;
                mc_arrowBottom.Visible = !list_hints.AtEnd;
            }
        }
        #endregion

        #region Refresh
        void RefreshTabs()
        {
            // The tab selection is cleared before CurrentTopic changes, then the first tab of the
            // new topic is selected.
            list_tabs.SelectedIndex = -1;
            CurrentTopic = Root.GetBridge<PlayerGuideBridge>().GetGuideTopicByIndex(list_topics.SelectedIndex);
            list_tabs.ItemCount = CurrentTopic.Tabs.Count;
            list_tabs.SelectedIndex = 0;

            // The arrow is shown only when tabs overflow the strip; for example, 6 tabs with 4
            // visible shows it.
            mc_rightArrow.Visible = list_tabs.ItemCount > list_tabs.VisibleItems;
            mc_rightArrow.Alpha = list_tabs.AtEnd ? .4f : 1;
        }

        /// <summary>
        /// Builds a new hint list on every tab change. The previous list is first taken off the
        /// display and its handlers are removed.
        /// </summary>
        void RefreshGuide()
        {
            CurrentTab = CurrentTopic.Tabs.ElementAtOrDefault(list_tabs.SelectedIndex);
            // create
            if (list_hints != null)
            {
                list_hints.Parent?.RemoveChild(list_hints);
                list_hints.ItemData -= HintsItemDataHandler;
                list_hints.Scroll -= TextScrollHandler;
            }

            // -64 * 64 is -4096, so the mask spans from -4096 to 4096 vertically.
            var listMaskBounds = new Rectangle(0, -64 * 64, 830, 8192);// custom large holder for size calculations during attach 
            var listViewBounds = new Rectangle(0, 0, 830, 630);
            // The pick area runs from x -100 to 800, which starts 100 pixels left of the 830-wide
            // view.
            var listPickBounds = new Rectangle(listViewBounds.X - 100, listViewBounds.Y, 900, 630);
            list_hints = new ScrollableListBase(ListStrategies.VERTICAL, typeof(PlayerGuideHintItem),
                listMaskBounds, listViewBounds, 1f, 1, 35f, 0f, false, 0f, 0.1f, 0.75f, 20f)
            {
                Name = "list_hints",
                X = 162,
                Y = 100
            };
            // The mask uses the pick bounds, not the view bounds.
            list_hints.AddMask(listPickBounds);
            list_hints.ItemData += HintsItemDataHandler;
            list_hints.Scroll += TextScrollHandler;
            // Index 1 puts the list just above the background and below the rewards holder, button
            // and arrows.
            mc_guideHolder.AddChildAt(list_hints, 1);

            if (CurrentTab != null)
            {
                list_hints.Visible = true;
                list_hints.ItemCount = CurrentTab.ParagraphStrIds?.Length ?? 0;
                mc_reward_01.ImagePath = CurrentTab.ImgPath1;
                mc_reward_02.ImagePath = CurrentTab.ImgPath2;
                tf_rewards.StringID = CurrentTab.TabImgTitleString;

                // The rewards panel needs both images; a tab with only one image hides the whole
                // panel.
                mc_rewardsHolder.Visible =
                    !string.IsNullOrEmpty(CurrentTab.ImgPath1) && !string.IsNullOrEmpty(CurrentTab.ImgPath2);

                // With a redirect, the view shrinks to 510 so the button at Y 640 fits below it.
                // The list starts at Y 100, so its bottom is 610 and the arrow sits at 625.
                // Without a redirect the bottom is 730 and the arrow sits at 745, so the arrow is
                // always 15 pixels below the view.
                if (!string.IsNullOrEmpty(CurrentTab.Redirect))
                {
                    btn_redirection.Visible = true;
                    list_hints.ViewBounds = new Rectangle(0, 0, list_hints.ListBounds.Width, 510);
                    list_hints.ListMask.Height = list_hints.Hitzone.Height = 510;
                    mc_arrowBottom.Y = 625;
                }
                else
                {
                    btn_redirection.Visible = false;
                    list_hints.ViewBounds = new Rectangle(0, 0, list_hints.ListBounds.Width, 630);
                    list_hints.ListMask.Height = list_hints.Hitzone.Height = 630;
                    mc_arrowBottom.Y = 745;
                }
            }
            else
            {
                list_hints.Visible = false;
                btn_redirection.Visible = false;
                mc_rewardsHolder.Visible = false;
            }

            // Move right panel up if there is no reward image
            if (mc_rewardsHolder.Visible)
            {
                btn_redirection.X = 335;
                mc_arrowTop.X = 519;
                mc_arrowBottom.X = 519;
                list_hints.X = 162;
            }
            else
            {
                btn_redirection.X = 555;
                mc_arrowTop.X = 739;
                mc_arrowBottom.X = 739;
                list_hints.X = 382;
            }

            // The new list starts at its top, so only the bottom arrow can apply. It shows when
            // the content is taller than the mask, for example 900 against 630. TextScrollHandler
            // updates both arrows on later scrolls.
            mc_arrowTop.Visible = false;
            mc_arrowBottom.Visible = list_hints.Holder.Height > list_hints.ListMask.Height;
        }
        #endregion
    }
}
