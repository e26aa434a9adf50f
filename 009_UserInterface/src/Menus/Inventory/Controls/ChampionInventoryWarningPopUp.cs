/*
 * Abstract pop-up base that declares the background, title, description, checkbox and
 * confirm/cancel button fields shared by inventory warning pop-ups, plus an OnClosed callback that
 * takes a bool. Subclasses create and lay out these controls. The base only stores them and
 * exposes them through IFastAccess, whose level-0 tables map tokens 1 to 7 onto these seven
 * members.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

using System;

using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls {
    public abstract class ChampionInventoryWarningPopUp : PopUp, IFastAccess {
        public Action<bool> OnClosed { get; set; }

        protected NineSliceBase mc_background;
        protected TextBase tf_title;
        protected TextBase tf_desc;
        protected Sprite mc_checkBox;
        protected SimpleButton btn_confirm;
        protected SimpleButton btn_cancel;

        public ChampionInventoryWarningPopUp() {
        }

        void IFastAccess.SetFastValue(int token, int level, object value) {
            // A nonzero level is passed on with the level lowered by one. Only level 0 uses this
            // class's token table, and any token outside 1 to 7 throws FastAccessException.
            if (level != 0)
                __SetFastValue(token, level - 1, value);
            else
                switch (token) {
                    case 1: this.mc_background = (NineSliceBase)value; break;
                    case 2: this.tf_title = (TextBase)value; break;
                    case 3: this.tf_desc = (TextBase)value; break;
                    case 4: this.mc_checkBox = (Sprite)value; break;
                    case 5: this.btn_confirm = (SimpleButton)value; break;
                    case 6: this.btn_cancel = (SimpleButton)value; break;
                    case 7: this.OnClosed = (Action<bool>)value; break;

                    default: throw new FastAccessException(token);
                }
        }

        /// <summary>
        /// Mirrors the setter: same level forwarding and token numbers, returning the member's
        /// current value.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level) {
            return level != 0
                ? __GetFastValue(token, level - 1)
                : token switch {
                    1 => mc_background,
                    2 => tf_title,
                    3 => tf_desc,
                    4 => mc_checkBox,
                    5 => btn_confirm,
                    6 => btn_cancel,
                    7 => OnClosed,

                    _ => throw new FastAccessException(token)
                };
        }
    }
}
