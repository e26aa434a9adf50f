/*
 * Builds a red-dot button whose news icon shows the upgrade type at a fixed offset and scale.
 * Fast-access get and set calls lower the level by one and pass on to the base button. Level zero
 * stops the chain.
 */
namespace UserInterface.Menus.Inventory.Controls
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UserInterface;
    using Ixtarex.Aspects;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Components;

    public class ChampionInventoryPowerUpButton : RedDotButton, IFastAccess
    {
        public ChampionInventoryPowerUpButton(string background = "", bool isCentered = false, bool ajustTextfield = true, bool useBasicShadow = false, float heightBoundRatio = 1f) : base(background, isCentered, ajustTextfield, useBasicShadow, heightBoundRatio)
        {
            mc_newsIcon.SetType(NewsIconType.Upgrade);
            mc_newsIcon.X = 365f;
            mc_newsIcon.Y = 8f;
            mc_newsIcon.ScaleX = 1.2f;
            mc_newsIcon.ScaleY = 1.2f;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // At zero the value is dropped and never reaches the base.
            if (level == 0)
            {
                return;
            }
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                return null;
            }
            return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
        }

        /// <summary>
        /// Synchronized makes calls to this static method run one at a time, which guards the lazy
        /// creation of the map.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int cnm(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>();
            }
            // On a miss, the key goes to RedDotButton.dqe with the level raised by one, and that
            // result comes back unstored and unshifted.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out int token))
            {
                token = RedDotButton.dqe(fastTokenKey, level + 1);
                return token;
            }
            // Level occupies bits 24 and up of the result, e.g. token 5 with level 2 gives 5 | (2 <<
            // 24) = 33554437.
            return (token | (level << 0x18));
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
