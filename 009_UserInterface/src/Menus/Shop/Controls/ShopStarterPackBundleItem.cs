/*
 * Sprite that reports a fixed 400 by 80 local bounds rectangle and lets that rectangle be read or
 * replaced through integer tokens. beb turns a type-and-field key into a token with its level
 * packed into the upper bits. GetFastValue and SetFastValue handle token 1 at level zero and pass
 * any other level on, reduced by one.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Shop.Controls
{
    class ShopStarterPackBundleItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Returned by UpdateLocalBounds and replaceable through token 1.
        /// </summary>
        private Rectangle BoundRect;
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        public ShopStarterPackBundleItem()
        {
            BoundRect = new Rectangle(0, 0, 400, 80);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return BoundRect;
        }

        #region IFastAccess
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level zero means this class owns the token; higher levels are handed off one step at
            // a time.
            if (level != 0)
            {
                __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1: BoundRect = (Rectangle)value; break;
                // Any token other than 1 at level zero throws.
                default: throw new FastAccessException(token);
            }
        }

        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return __n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            switch (token)
            {
                case 1: return BoundRect;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized so that concurrent first calls cannot both build the map.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static new int beb(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int> {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackBundleItem", "BoundRect"), 1},
                };
            }

            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Unknown keys go on with the level raised by one.
                return __ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }

            // Level sits above bit 24, so token 1 at level 2 gives 1 | (2 << 24) = 33554433.
            return token | (level << 24);
        }
        #endregion
    }
}
