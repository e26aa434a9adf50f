/*
 * Shows a pop-up that previews one champion: its portrait, name, element icon, star tier, level, a
 * fixed set of eight stats and its valid skills. Init builds every display child inside mc_content
 * and centres it on Master, while the list and close handlers are attached only while the menu has
 * focus. A champion arrives through OnPush's ChampionPreviewParams or the ChampionVO setter, which
 * redraws at once when this menu is on top of MenuStack and otherwise marks the data stale so
 * OnFocusIn redraws later. RefreshData sets each list's ItemCount, and the ItemData handlers fill
 * rows by index from the champion held on the portrait. The IFastAccess members and clt map field
 * names to integer tokens and read or write fields by token.
 */
using System.Collections.Generic;
using static Game.Stats;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Pop-up menu with no champion field of its own; the shown champion is stored on the portrait
    /// control, so Init must run before ChampionVO is read or written.
    /// </summary>
    public class SimpleChampionPreview : PopUpMenu, IFastAccess
    {
        #region Private members
        //Data
        private List<Type> _shownStats;

        //Graphics
        private CloseButton btn_close;
        private ChampionPortraitItem btn_champion;
        private TextBase tf_name;
        private ElementIcon mc_element;
        private LinearStarComponent cmp_tier;
        private TextBase tf_level;
        private ScrollableListBase list_stats;
        private ListBase list_skills;

        /// <summary>
        /// Name-to-token table shared by all instances, built lazily by clt on first use with ten
        /// entries, one per accessible member.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion Private members


        #region Public functions
        public SimpleChampionPreview()
        {
            Name = "menu_championPreview";
            
            // Eight entries, so the stat list gets eight rows with Health first and Resistance
            // last; reordering this list reorders the rows.
            _shownStats = new List<Type> {Type.Health, Type.Attack, Type.AttackSpeed, Type.Accuracy, Type.HealthPerSecond, Type.SkillCooldownSpeed, Type.Defense, Type.Resistance };
        }
        #endregion Public functions

        #region Public properties
        /// <summary>
        /// Getter and setter both go through btn_champion, so the portrait and the data the lists
        /// read always refer to the same champion.
        /// </summary>
        public ChampionVO ChampionVO { get { return btn_champion.ChampionVO; }
            set
            {
                btn_champion.ChampionVO = value;
                // Only the top menu redraws immediately; a hidden menu just flags itself stale,
                // and OnFocusIn performs the redraw when it becomes focused.
                if (MenuStack.Top == this)
                {
                    RefreshData();
                }
                else
                {
                    IsDataUpToDate = false;
                }
            }
        }

        #endregion Public properties

        #region Protected functions
        protected override void Init()
        {
            base.Init();

            //Background
            var mc_background = Utilities.Draw.DrawRoundRectangle(956, 766, 30, 0x252946u);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            //Outlines
            var mc_outline = Utilities.Draw.DrawOutline(mc_background.Width - 30, mc_background.Height - 30, 30, 0xDFDCDBu, 3);
            mc_outline.Name = "mc_outline";
            mc_outline.X = 15;
            mc_outline.Y = 15;
            mc_content.AddChild(mc_outline);

            //list_skills
            list_skills = new ListBase(typeof(ChampionInventorySkillItem));
            list_skills.Name = "list_skills";
            list_skills.X = 65;
            list_skills.Y = 552;
            // Skill items are built by SkillListCreateItemHandler, which positions each one itself
            // from its index.
            list_skills.CreateItemFunction = SkillListCreateItemHandler;
            mc_content.AddChild(list_skills);

            //list_stats
            list_stats = new ScrollableListBase(ListStrategies.LINEAR_VERTICAL, typeof(ChampionStatItem),
                new Rectangle(0, 0, 815, 225), new Rectangle(0, 0, 815, 225), 0.85f, rowSpacing: 08);
            list_stats.Name = "list_stats";
            list_stats.ScaleX = 1.1f;
            list_stats.ScaleY = 1.1f;
            list_stats.X = 95;
            list_stats.Y = 365;
            list_stats.AddMask();
            mc_content.AddChild(list_stats);

            //Others informations
            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 420;
            tf_level.Y = 255;
            tf_level.FontSize = 50;
            tf_level.TextColor = 0xFFDD76u;
            tf_level.Width = 120;
            tf_level.Align = TextFormatAlign.Center;
            tf_level.IsUpperCase = true;
            tf_level.UseDefaultShadow = false;
            mc_content.AddChild(tf_level);

            // Star row sits just above the element icon and level text, in the header area to the
            // right of the portrait.
            cmp_tier = new LinearStarComponent(61, true, false);
            cmp_tier.Name = "cmp_tier";
            cmp_tier.X = 440;
            cmp_tier.Y = 190;
            mc_content.AddChild(cmp_tier);

            mc_element = new ElementIcon();
            mc_element.Name = "mc_element";
            mc_element.X = 365;
            mc_element.Y = 230;
            mc_element.ScaleX = mc_element.ScaleY = 0.8f;
            mc_content.AddChild(mc_element);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 330;
            tf_name.Y = 120;
            tf_name.FontSize = 80;
            tf_name.TextColor = 0xEAECF6u;
            tf_name.Width = 610;
            tf_name.Align = TextFormatAlign.Center;
            tf_name.IsUpperCase = true;
            tf_name.UseDefaultShadow = false;
            mc_content.AddChild(tf_name);

            //Champion
            btn_champion = new ChampionPortraitItem();
            btn_champion.Name = "btn_champion";
            btn_champion.ScaleX = 1.1f;
            btn_champion.ScaleY = 1.1f;
            btn_champion.X = 225;
            btn_champion.Y = 225;
            // The portrait is display-only here, so touches on it trigger nothing.
            btn_champion.MouseEnabled = false;
            mc_content.AddChild(btn_champion);
            
            //Close button
            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.ScaleX = btn_close.ScaleY = 1;
            btn_close.X = 896;
            btn_close.Y = 60;
            mc_content.AddChild(btn_close);

            //Position
            mc_content.X = (Master.Width - mc_background.Width) * 0.5f;
            ContentY = (Master.Height - mc_background.Height) * 0.5f;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Handlers are attached only while focused and removed in UnregisterFocusedListeners
            // with the same three delegates, so each add must keep a matching remove or the
            // handler would fire twice after refocusing.
            btn_close.TouchEnd += CloseTouchEndHandler;
            list_stats.ItemData += StatsItemDataHandler;
            list_skills.ItemData += SkillsItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseTouchEndHandler;
            list_stats.ItemData -= StatsItemDataHandler;
            list_skills.ItemData -= SkillsItemDataHandler;
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            // The base call runs first, then a non-null parameter replaces the champion through
            // the setter; a null parameter leaves the previous champion shown.
            base.OnPush(sender, e);

            //When the menu is pushed, we need to check if the params given are Null or not,
            ChampionPreviewParams preview_params = (ChampionPreviewParams)e.Param;
            //if we get a valid ChampionPreviewParams, we use the ChampionVO of that object to build our view.
            if (preview_params != null)
            {
                ChampionVO = preview_params.ChampionVO;
            }
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Catches any champion change made while this menu was not on top of MenuStack, then
            // clears the stale flag so refocusing without changes does not redraw again.
            if (!IsDataUpToDate)
            {
                RefreshData();
                IsDataUpToDate = true;
            }
        }
        #endregion Protected functions

        #region Private functions
        /// <summary>
        /// Closes the preview by popping the menu stack; the touch arguments are ignored, which
        /// lets OnBackKeyPress call it with nulls.
        /// </summary>
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// Fills one stat row: the row index picks the stat type from _shownStats, and the champion
        /// supplies its name, base value and bonus.
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var statItem = (ChampionStatItem)e.DisplayItem;

            statItem.StatName       = ChampionVO.GetStatName(_shownStats[e.ItemIndex]);
            statItem.StatType       = _shownStats[e.ItemIndex];
            statItem.StatValue      = ChampionVO.GetBaseStat(_shownStats[e.ItemIndex]);
            // Modifier is the final stat minus the base stat, for example a base of 1000 and a
            // final of 1250 show 250; a zero result means nothing raises that stat.
            statItem.StatModifier   = ChampionVO.GetFinalStat(_shownStats[e.ItemIndex]) - ChampionVO.GetBaseStat(_shownStats[e.ItemIndex]);
        }

        /// <summary>
        /// Lays skill items out in one horizontal row at 0.75 scale: X = 250 * index * 0.75, so
        /// items 0, 1 and 2 sit at 0, 187.5 and 375, all at Y 0.
        /// </summary>
        private DisplayObject SkillListCreateItemHandler(int itemIndex, object[] args)
        {
            const int GAP = 250;
            var scale = 0.75f;
            var item = new ChampionInventorySkillItem { Name = "item_" + itemIndex };
            item.ScaleX = item.ScaleY = scale;
            item.X = GAP * itemIndex * scale;
            item.Y = 0;
            item.MouseEnabled = false;
            return item;
        }

        /// <summary>
        /// Row index maps directly into ValidSkills, which is safe because RefreshData sets the row
        /// count from ValidSkills.Count.
        /// </summary>
        private void SkillsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((ChampionInventorySkillItem)e.DisplayItem).SkillVO = ChampionVO.ValidSkills[e.ItemIndex];
        }

        /// <summary>
        /// The back key behaves exactly like the close button.
        /// </summary>
        public override void OnBackKeyPress()
        {
            CloseTouchEndHandler(null, null);
        }

        /// <summary>
        /// Pushes the current champion into every header control and resizes both lists; with no
        /// champion it returns without touching anything, leaving the old contents on screen.
        /// </summary>
        private void RefreshData()
        {
            if (ChampionVO != null)
            {
                tf_name.StringID = ChampionVO.NameStrId;
                mc_element.Element = ChampionVO.Element;
                cmp_tier.Tier = ChampionVO.DisplayStar;
                cmp_tier.TierMax = ChampionVO.DisplayMaxStar;

                // Awakened wins over IsWeak when both are set, and Regular is used only when
                // neither applies.
                if (ChampionVO.Awakened)
                {
                    cmp_tier.Type = StarType.Awakened;
                }
                else if (ChampionVO.IsWeak)
                {
                    cmp_tier.Type = StarType.Weak;
                }
                else
                {
                    cmp_tier.Type = StarType.Regular;
                }

                // Builds the localised level abbreviation followed by the level number wrapped in
                // a font tag carrying the same value used for tf_name's text colour.
                tf_level.Text = LocalizationManager.FromStringID("menu.common_level_abbr_caps") + " <font color='" + 0xEAECF6u  +"'>" + ChampionVO.DisplayLevel + @"</font>";
                // Row counts come from the champion's valid skills and from the fixed stat list,
                // so the stat list always has eight rows while the skill count varies per
                // champion.
                list_skills.ItemCount = ChampionVO.ValidSkills.Count;

                list_stats.ItemCount = _shownStats.Count;
            }
        }
        #endregion Private functions

        /// <summary>
        /// Writes a field by token: a non-zero level is handed on with the level reduced by one,
        /// level 0 matches tokens 1 to 10 from clt's table, and any other token throws
        /// FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch(token)
            {
                case 0x00000001: /* private List<Type> _shownStats */
                {
                    _shownStats = (System.Collections.Generic.List<Game.Stats.Type>)value;
                    
                }
                return;

                case 0x00000002: /* private CloseButton btn_close */
                {
                    btn_close = (UserInterface.Controls.CommonButtons.CloseButton)value;
                    
                }
                return;

                case 0x00000003: /* private ChampionPortraitItem btn_champion */
                {
                    btn_champion = (UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem)value;
                    
                }
                return;

                case 0x00000004: /* private TextBase tf_name */
                {
                    tf_name = (UserInterface.Components.TextBase)value;
                    
                }
                return;

                case 0x00000005: /* private ElementIcon mc_element */
                {
                    mc_element = (UserInterface.Controls.CommonMisc.ElementIcon)value;
                    
                }
                return;

                case 0x00000006: /* private LinearStarComponent cmp_tier */
                {
                    cmp_tier = (UserInterface.Controls.StarComponent.LinearStarComponent)value;
                    
                }
                return;

                case 0x00000007: /* private TextBase tf_level */
                {
                    tf_level = (UserInterface.Components.TextBase)value;
                    
                }
                return;

                case 0x00000008: /* private ScrollableListBase list_stats */
                {
                    list_stats = (UserInterface.Components.ScrollableListBase)value;
                    
                }
                return;

                case 0x00000009: /* private ListBase list_skills */
                {
                    list_skills = (UserInterface.Components.ListBase)value;
                    
                }
                return;

                // Token 10 goes through the ChampionVO setter rather than a field, so a write here
                // can redraw the menu or mark it stale just as a normal assignment would.
                case 0x0000000A: /* public ChampionVO ChampionVO */
                {
                    ChampionVO = (UserInterface.Bridges.PlayerProfile.VO.ChampionVO)value;
                    
                }
                return;

            
            }

            throw new FastAccessException(token);
        }

        /// <summary>
        /// Read counterpart of SetFastValue with the same token numbers, the same level handling
        /// and the same exception for an unknown token.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return __n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            switch(token)
            {
                case 0x00000001: /* private List<Type> _shownStats */
                {
                    return _shownStats;
                    
                }

                case 0x00000002: /* private CloseButton btn_close */
                {
                    return btn_close;
                    
                }

                case 0x00000003: /* private ChampionPortraitItem btn_champion */
                {
                    return btn_champion;
                    
                }

                case 0x00000004: /* private TextBase tf_name */
                {
                    return tf_name;
                    
                }

                case 0x00000005: /* private ElementIcon mc_element */
                {
                    return mc_element;
                    
                }

                case 0x00000006: /* private LinearStarComponent cmp_tier */
                {
                    return cmp_tier;
                    
                }

                case 0x00000007: /* private TextBase tf_level */
                {
                    return tf_level;
                    
                }

                case 0x00000008: /* private ScrollableListBase list_stats */
                {
                    return list_stats;
                    
                }

                case 0x00000009: /* private ListBase list_skills */
                {
                    return list_skills;
                    
                }

                case 0x0000000A: /* public ChampionVO ChampionVO */
                {
                    return ChampionVO;
                    
                }
            
            }

            throw new FastAccessException(token);
        }

        /// <summary>
        /// Resolves a member name to a token; being synchronized and static, concurrent callers
        /// wait for each other, so the lazy table below is built only once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]protected static int clt(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            // First call builds the table; keys combine the assembly-qualified type name with the
            // member name, and the values 1 to 10 match the switch cases in the get and set
            // methods.
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(10)
                {
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "_shownStats")] = 1,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "btn_close")] = 2,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "btn_champion")] = 3,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "tf_name")] = 4,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "mc_element")] = 5,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "cmp_tier")] = 6,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "tf_level")] = 7,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "list_stats")] = 8,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "list_skills")] = 9,
                    [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.SimpleChampionPreview", "ChampionVO")] = 10,
                };
            }

            int ret;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out ret))
            {
                // Names not declared here are looked up through PopUpMenu's resolver with the
                // level increased by one.
                ret = UserInterface.Components.PopUpMenu.dsr(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes into the bits above 24 while the token keeps the low bits:
                // tf_level at level 0 gives 7, and at level 2 gives 7 | 2 << 24 = 0x02000007.
                ret |= level << 24;
            }
            
            return ret;
        }
    }

    /// <summary>
    /// Parameter object passed to MenuStack when pushing the preview; OnPush takes the champion
    /// from it.
    /// </summary>
    public class ChampionPreviewParams
    {
        public ChampionVO ChampionVO { get; set; }
        public bool UseMobaStat { get; set; }
        /// <summary>
        /// The flag defaults to false, so callers that pass only a champion get that value.
        /// </summary>
        public ChampionPreviewParams(ChampionVO champion, bool useMobaStat = false)
        {
            ChampionVO = champion;
            UseMobaStat = useMobaStat;
        }
    }
}
