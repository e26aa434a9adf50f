/*
 * Shows the talents the player can pick from in the MOBA HUD and reports the picked one to a
 * callback. RefreshData stores the talent array and callback and sizes the list.
 * TalentsItemDataHandler then fills each list item and, in gamepad mode, adds a hint icon and
 * binds a left or right talent input to the item by index parity. A pick can arrive as a list
 * ItemSelect, a gamepad input or a direct ChoseTalent call. Each path unbinds the talent inputs,
 * hides the control and passes the chosen talent to the stored callback.
 */
namespace UserInterface.Menus.HUD.Controls
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Game;
    using Game.KeyMapping;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Bridges.Sound;
    using UserInterface.Managers;
    using UserInterface.Utilities;

    #endregion

    public class MobaHUDTalentSelection : ContainerBase, IFastAccess
    {
        #region Protected Members

        /// <summary>
        /// Talent data, indexed by list data index. RefreshData sets it; the item-data handler and
        /// UnbindkeyTalent read it, so they expect RefreshData to have run first.
        /// </summary>
        protected Game.MOBATalent[]                 _talents                    = null;
        /// <summary>
        /// Receives the chosen talent. If it is null, a pick still hides the control but reports
        /// nothing.
        /// </summary>
        private   Action<Game.MOBATalent>           _callback;

        protected TextBase                          tf_message                  = null;
        protected Sprite                            mc_background               = null;
        protected ScrollableListBase                list_talents                = null;

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        #endregion

        #region Public Properties

        /// <summary>
        /// Public field that the derived tree view's Hide invokes; this class only reads or writes
        /// it through fast access.
        /// </summary>
        public Action OnClosed = null;

        public Sprite AssetBackground
        {
            get { return mc_background; }
        }

        public ScrollableListBase TalentItems
        {
            get { return list_talents; }
        }
        #endregion

        #region Constructor
        public MobaHUDTalentSelection( float bgWidth, float bgHeight )
        {
            // The background starts hidden here and the tree view subclass makes it visible. X -10
            // shifts it left of the list's origin.
            mc_background = Draw.DrawRectangle( 0, 0, bgWidth, bgHeight, 0x33335E, null );
            mc_background.Name = "mc_background";
            mc_background.Visible = false;
            mc_background.Alpha = 0.85f;
            mc_background.X = -10;
            mc_content.AddChild( mc_background );

            Rectangle itemBounds = new Rectangle( 0, 0, bgWidth, bgHeight );
            Rectangle scrollbounds = new Rectangle( 0, 0, bgWidth, bgHeight );

            list_talents = new ScrollableListBase( Ixtarex.Engine.UI.Controls.ListStrategies.VERTICAL_GRID, typeof( MobaHUDTalentItem ), itemBounds, scrollbounds, 1f, 2, 25, 150, false, 0.1f, 0.1f, 0.75f, 20 );
            list_talents.Name = "list_talents";
            list_talents.PreventsTouchEndPropagation = false;
            list_talents.IsScrollable = false;
            mc_content.AddChild( list_talents );

            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.Width = 600;
            tf_message.X = 285;
            tf_message.Y = 165;
            tf_message.FontName = "BebasNeue";
            tf_message.FontSize = 50;
            tf_message.Filters = TextColors.BasicShadow;
            tf_message.StringID = "hud.mobahud_choose_talent";
            mc_content.AddChild( tf_message );
        }
        #endregion

        /// <summary>
        /// Wires both list events. The tree view overrides this to wire only ItemData, so it
        /// ignores item selection.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            list_talents.ItemData += TalentsItemDataHandler;
            list_talents.ItemSelect += TalentsIteSelectHandler;
        }

        protected override void UnregisterEventListeners()
        {
            list_talents.ItemData -= TalentsItemDataHandler;
            list_talents.ItemSelect -= TalentsIteSelectHandler;
        }

        #region Choose Talent
        /// <summary>
        /// Picks by list data index, as the gamepad path does with 0 or 1. The callback runs only
        /// if an item exists at that index and a callback is set.
        /// </summary>
        public void ChoseTalent(int talentChosen)
        {
            UnbindkeyTalent();
            MobaHUDTalentItem mobaTalentItem = TalentItems.GetItemByDataIndex(talentChosen) as MobaHUDTalentItem;
            Hide();
            if (mobaTalentItem != null && _callback != null)
                _callback(mobaTalentItem.Talent);
        }

        private void UnbindkeyTalent()
        {
            // Runs only once the list holds one item per talent. Each display item i is unbound
            // from LEFT_TALENT + i % 2, which mirrors the binding step with display position in
            // place of item index; for example, item 3 gives 3 % 2 = 1.
            if (list_talents.ItemCount == _talents.Length)
            {
                DisplayObject[] items = list_talents.GetAllDisplayItems();
                for (int i = 0; i < items.Length; ++i)
                {
                    MobaHUDTalentItem talent = items[i] as MobaHUDTalentItem;
                    int j = i % 2;
                    InputBindingHelper.UnbindKey(talent, KeyMapHelper.GetDefaultSrc(GPFUNC.LEFT_TALENT + j, DIRECTION.NONE));
                }
            }
        }

        /// <summary>
        /// Acts only when value is 0. The default LEFT_TALENT source maps to data index 0 and any
        /// other source to 1, so a gamepad can reach only the first two talents.
        /// </summary>
        private void OnTalentSelectedByGamepad(object sender, int inputSrc, float value)
        {
            if (sender is MobaHUDTalentItem && value == 0)
            {
                Hide();
                if (inputSrc == (int)KeyMapHelper.GetDefaultSrc(GPFUNC.LEFT_TALENT, DIRECTION.NONE))
                    ChoseTalent(0);
                else
                    ChoseTalent(1);
            }
        }

        /// <summary>
        /// Touch or click path: unbinds the inputs, hides the control, plays the confirm sound,
        /// then reports the selected item's talent.
        /// </summary>
        private void TalentsIteSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            UnbindkeyTalent();
            MobaHUDTalentItem item = e.DisplayItem as MobaHUDTalentItem;
            Hide();
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            if (_callback != null)
                _callback(item.Talent);
        }

        /// <summary>
        /// Virtual so that the tree view can fill items without gamepad hints or bindings.
        /// </summary>
        protected virtual void TalentsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            MobaHUDTalentItem mobaTalentItem = e.DisplayItem as MobaHUDTalentItem;
            if (ControlModeManager.IsGamePadMode())
            {
                // Even indices get the LEFT_TALENT hint at X 390 and odd ones the RIGHT_TALENT
                // hint at X 30, and the item's keyboard hint text moves to the same X. For
                // example, index 2 gives 0, which is the left hint.
                int i = e.ItemIndex % 2;
                if (i == 0)
                {
                    HintIconManager.AddHintIcon(mobaTalentItem, 390, -40, 0.5f, 0.5f, KeyMapHelper.GetSourceName(GPFUNC.LEFT_TALENT), ControlModeManager.IsGamePadMode());
                    mobaTalentItem.Content.GetChildByName("tf_keyboardHint").X = 390;
                }
                else
                {
                    HintIconManager.AddHintIcon(mobaTalentItem, 30, -40, 0.5f, 0.5f, KeyMapHelper.GetSourceName(GPFUNC.RIGHT_TALENT), ControlModeManager.IsGamePadMode());
                    mobaTalentItem.Content.GetChildByName("tf_keyboardHint").X = 30;
                }
                // GPFUNC.LEFT_TALENT + i works only if SYSTEM_RIGHT immediately follows
                // SYSTEM_LEFT in the enum. i is 0 or 1.
                InputBindingHelper.BindKey(mobaTalentItem, KeyMapHelper.GetDefaultSrc(GPFUNC.LEFT_TALENT + i, DIRECTION.NONE), new UIInputEventHandler(OnTalentSelectedByGamepad));
            }
            // The data index is also the index into _talents, so ItemCount must not exceed its
            // length. An item is marked selected only if it matches the list's SelectedIndex.
            mobaTalentItem.RefreshData(_talents[e.ItemIndex]);
            mobaTalentItem.RefreshDisplay(e.ItemIndex % 2 == 0);
            mobaTalentItem.IsSelected = list_talents.SelectedIndex == e.ItemIndex;
        }

        /// <summary>
        /// Clears the selection before setting ItemCount, so no item filled afterwards matches an
        /// old SelectedIndex. An empty array gives ItemCount 0.
        /// </summary>
        public void RefreshData(MOBATalent[] talents , Action<Game.MOBATalent> callback)
        {
            _talents = talents;
            _callback = callback;
            list_talents.SelectedIndex = -1;
            list_talents.ItemCount = _talents.Length;
        }

        /// <summary>
        /// Toggles hints only on the items at data indices 0 and 1, the two that carry gamepad
        /// bindings.
        /// </summary>
        public void RefreshKeyboardHint(bool isShow)
        {
            ButtonBase item0 = (ButtonBase)list_talents.GetItemByDataIndex(0);
            ButtonBase item1 = (ButtonBase)list_talents.GetItemByDataIndex(1);
            HintIconManager.ShowHint(item0, isShow);
            HintIconManager.ShowHint(item1, isShow);
        }

        #endregion

        #region FastAccess
        /// <summary>
        /// Synchronized locks on the type, so the static map is built only once even if the first
        /// calls are concurrent. A hit returns the token with the level in bits 24 and up; for
        /// example, list_talents at level 1 gives 5 | 1 &lt;&lt; 24 = 16777221. A miss passes the
        /// key to dsk with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bwg(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap =
                  new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(7)
                {
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"_callback")] = 1,
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"OnClosed")] = 2,
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"tf_message")] = 3,
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"mc_background")] = 4,
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"list_talents")] = 5,
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"AssetBackground")] = 6,
                    [new Ixtarex.Aspects.FastTokenKey(@"[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDTalentSelection", @"TalentItems")] = 7
                }
            ;
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
                token = dsk(fastTokenKey, level + 1);
            else
                token |= level << 24;
            return token;
        }


        /// <summary>
        /// Level 0 addresses this class's own tokens, and higher levels go to the base class
        /// handler with the level reduced by one. Tokens 6 and 7 are read-only properties, so
        /// setting them does nothing. Unknown tokens throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
                    switch (token)
                    {
                        case 6:
                            break;
                        case 7:
                            break;
                        case 1:
                            _callback = (Action<Game.MOBATalent>)value;
                            break;
                        case 2:
                            OnClosed = (Action)value;
                            break;
                        case 3:
                            tf_message = (UserInterface.Components.TextBase)value;
                            break;
                        case 4:
                            mc_background = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                            break;
                        case 5:
                            list_talents = (UserInterface.Components.ScrollableListBase)value;
                            break;
                        default:
                            throw new FastAccessException(token);
                    }
                    break;
                default:
                    base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                    break;
            }
        }


        /// <summary>
        /// Tokens 6 and 7 return the property values, which are the same objects as tokens 4 and 5.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            switch (level)
            {
                case 0:
                    switch (token)
                    {
                        case 1:
                            return _callback;
                        case 2:
                            return OnClosed;
                        case 3:
                            return tf_message;
                        case 4:
                            return mc_background;
                        case 5:
                            return list_talents;
                        case 6:
                            return AssetBackground;
                        case 7:
                            return TalentItems;
                        default:
                            throw new FastAccessException(token);
                    }
                default:
                    return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
        }
        #endregion
    }
}
