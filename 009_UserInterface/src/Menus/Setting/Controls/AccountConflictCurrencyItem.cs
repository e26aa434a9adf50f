/*
 * Draws one currency amount row: a semi-transparent background bitmap, a currency icon overlapping
 * its top-left corner, and a centered single-line number. Setting CurrencyValue stores the integer
 * and reformats the text through RefreshDisplay, while IconPath and the currency key pass straight
 * to the CurrencyIcon child. A token-based get/set pair reads and writes the same state by integer
 * and hands members it does not own up to the base class. A lazily built static map turns member
 * keys into those tokens.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    class AccountConflictCurrencyItem : Sprite, IFastAccess
    {
        public string IconPath
        {
            get { return mc_currency.IconPath; }
            set { mc_currency.IconPath = value; }
        }
        
        /// <summary>
        /// Keeps its own copy in _currency and also pushes it to the icon. The constructor gives
        /// its argument only to the icon, so this getter returns null until the setter or token 1
        /// writes the field.
        /// </summary>
        public string Currency
        {
            get { return _currency; }
            set
            {
                _currency = value;
                mc_currency.Currency = _currency;
            }
        }

        /// <summary>
        /// Every write reformats tf_amount, so the shown number follows this setter; token 2 in
        /// SetFastValue writes the field without that refresh.
        /// </summary>
        public int CurrencyValue
        {   
            get { return _currencyValue; }
            set
            {
                _currencyValue = value;
                RefreshDisplay();
            }
        }

        #region _membres

        private string _currency;
        private int _currencyValue;
        protected CurrencyIcon mc_currency;
        protected BitmapBase mc_background;
        protected TextBase tf_amount;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion

        /// <summary>
        ///   Constructeur par défaut
        /// </summary>
        public AccountConflictCurrencyItem() : this("") { }

        /// <summary>
        ///   Constructeur
        /// </summary>
        public AccountConflictCurrencyItem(string currency)
        {
            mc_background                   = new BitmapBase(Assets.uiFreemiumBar.background_currency);
            mc_background.Alpha             = 0.7f;
            mc_background.Name              = "mc_background";
            AddChild(mc_background);

            mc_currency                     = new CurrencyIcon();
            mc_currency.Name                = "mc_currency";
            // Negative offsets place the icon 42 units left of and 16 above the row origin, so it
            // overlaps the background's top-left corner.
            mc_currency.X                   = -42;
            mc_currency.Y                   = -16;
            mc_currency.Bounds              = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 90, 90);
            mc_currency.Currency            = currency;
            AddChild(mc_currency);

            tf_amount                       = new TextBase();
            tf_amount.Name                  = "tf_amount";
            tf_amount.X                     = 18;
            tf_amount.Y                     = 25;
            tf_amount.FontName              = "LatinTitle";
            tf_amount.Align                 = TextFormatAlign.CENTER;
            tf_amount.FontSize              = 40;
            tf_amount.TextColor             = 0xEAECF6;
            tf_amount.Width                 = 130;
            tf_amount.Multiline             = false;
            AddChild(tf_amount);

            // Taken after all three children are added, so the hit area covers the overlapping
            // icon as well as the background and the text.
            HitRect = LocalBounds;

            // Must come after tf_amount is created, because the setter calls RefreshDisplay, which
            // writes tf_amount.Text; the row therefore shows a formatted zero from the start.
            CurrencyValue = 0;
        }

        #region _private
        private void RefreshDisplay()
        {
            // Formats the stored integer with TextUtilities.FormatNumber using the fixed arguments
            // 4, 2 and 1; only _currencyValue changes between calls.
            tf_amount.Text = TextUtilities.FormatNumber(_currencyValue, 4, 2, 1);
        }
        #endregion

        #region _fast

        /// <summary>
        /// A non-zero level means the member belongs to an ancestor, so the call goes to the base
        /// method with level minus one. At level 0, tokens 1 to 5 write fields directly and skip
        /// property side effects, while tokens 6 to 8 go through the properties, so 8 refreshes the
        /// text and 7 updates the icon. Unknown tokens throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            else
            switch (token)
            {
                case 1: _currency                               = (string)value; break;
                case 2: _currencyValue                          = (int)value; break;
                case 3: mc_currency                             = (CurrencyIcon)value; break;
                case 4: mc_background                           = (BitmapBase)value; break;
                case 5: tf_amount                               = (TextBase)value; break;
                case 6: IconPath                                = (string)value; break;
                case 7: Currency                                = (string)value; break;
                case 8: CurrencyValue                           = (int)value; break;
                default: throw new FastAccessException(token);
            }
        }
        /// <summary>
        /// Mirrors SetFastValue with the same token numbers and level handling; value-type members
        /// come back boxed as object.
        /// </summary>
        Object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            else
            switch (token)
            {
                case 1: return _currency;
                case 2: return _currencyValue;
                case 3: return mc_currency;
                case 4: return mc_background;
                case 5: return tf_amount;
                case 6: return IconPath;
                case 7: return Currency;
                case 8: return CurrencyValue;
                default: throw new FastAccessException(token);
            }
        }
        /// <summary>
        /// Synchronized on a static method locks on the class's Type, so two threads cannot both
        /// see a null map and build it twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
                __FastAccessMap = new Dictionary<FastTokenKey, int>(8)
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","_currency"),1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","_currencyValue"),2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","mc_currency"),3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","mc_background"),4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","tf_amount"),5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","IconPath"),6},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","Currency"),7},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictCurrencyItem","CurrencyValue"),8}
                };
            int ret;
            // A key missing from this class's map goes to Sprite's lookup with level plus one, one
            // step up the hierarchy. A hit keeps the token in the low bits and puts the level at
            // bit 24 and up: token 3 at level 2 gives 3 | (2 << 24) = 33554435.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out ret))
                ret = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            else
                ret |= (level << 24);
            return ret;
        }
        #endregion
    }
}
