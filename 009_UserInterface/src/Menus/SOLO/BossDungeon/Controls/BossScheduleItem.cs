/*
 * Builds one boss-schedule entry: an element-specific icon, a boss portrait framed on a filled
 * square, and a centred day label. It also exposes those four child fields by integer token. ayr
 * turns a (type, field name) key into a token with the inheritance level in its upper bits.
 * GetFastValue and SetFastValue handle level 0 here and forward higher levels to the base class
 * with the level reduced by one.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using System.Collections.Generic;

namespace UserInterface.Menus.SOLO.BossDungeon.Controls
{
    class BossScheduleItem : Sprite, IFastAccess
    {
        private BitmapBase _potion;
        private Sprite _portraitBackground;
        private ImageLoaderBase _portrait;
        private TextBase _dayText;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// The element string chooses both the icon file and the portrait file, so the two always
        /// match. Color tints only the day text.
        /// </summary>
        public BossScheduleItem(string element, string day, uint color) : base()
        {
            _potion = new BitmapBase("menuWorldMap/boss_icon_" + element + ".png");
            this._potion.Name = "potion";
            this._potion.X = 190;
            this._potion.Y = 11;
            base.AddChild(this._potion);
            _portraitBackground = new Sprite();
            _portraitBackground.Name = "portraitBackground";
            _portraitBackground.Graphics.BeginFill(3039921);
            _portraitBackground.Graphics.DrawRect(0,0, 155,155);
            _portraitBackground.X = 26;
            base.AddChild(_portraitBackground);
            // The portrait is 147 square at (30,4), and the background is 155 square at (26,0), so
            // it leaves a 4-pixel border on every side: 26+4=30, 0+4=4, 147+4+4=155.
            _portrait = new ImageLoaderBase(147, 147);
            _portrait.Name = "portrait";
            _portrait.X = 30;
            _portrait.Y = 4;
            _portrait.ImagePath = "heroPortraits//bossbulldemon_" + element + ".png";
            base.AddChild(this._portrait);
            this._dayText = new TextBase();
            this._dayText.Name = "dayText";
            this._dayText.X = 178;
            this._dayText.Y = 16;
            this._dayText.Width = 216;
            _dayText.FontName = "BebasNeue";
            _dayText.FontSize = 45;
            _dayText.TextColor = color;
            _dayText.UseDefaultShadow = false;
            _dayText.IsUpperCase = true;
            _dayText.Align = TextFormatAlign.CENTER;
            // The day value is assigned as a string ID rather than as literal text, so the shown
            // label comes from that ID.
            _dayText.StringID = day;
            base.AddChild(this._dayText);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level means the token belongs to an ancestor class. For example, level 1
            // goes to the base with level 0.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                    this._dayText = (TextBase)value;
                    return;
                case 2:
                    this._portrait = (ImageLoaderBase)value;
                    return;
                case 3:
                    this._portraitBackground = (Sprite)value;
                    return;
                case 4:
                    this._potion = (BitmapBase)value;
                    return;
            }
            // Only tokens 1 to 4 name fields of this class. Any other token at level 0 throws.
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls build the
        /// shared map only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int ayr(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.BossDungeon.Controls.BossScheduleItem", "_dayText"),
                        1
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.BossDungeon.Controls.BossScheduleItem", "_portrait"),
                        2
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.BossDungeon.Controls.BossScheduleItem", "_portraitBackground"),
                        3
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.BossDungeon.Controls.BossScheduleItem", "_potion"),
                        4
                    }
                };
            }
            int id;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out id))
            {
                // For an unknown key, the lookup moves to Sprite with level raised by one, so the
                // returned token records how far up the hierarchy the field lives.
                return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            // The level is packed above the low 24 bits. For example, "_portrait" (id 2) at level
            // 0 gives 2, while at level 1 it gives 2 | (1<<24) = 16777218.
            id |= level << 24;
            return id;
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            // This mirrors SetFastValue, with the same tokens and the same forwarding by level.
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this._dayText;
                case 2:
                    return this._portrait;
                case 3:
                    return this._portraitBackground;
                case 4:
                    return this._potion;
            }
            throw new FastAccessException(token);
        }
    }
}
