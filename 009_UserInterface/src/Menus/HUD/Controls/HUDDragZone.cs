/*
 * Shows one of two bitmaps, both centered on the control's origin, and switches between them
 * through IsOver. IdlePath and OverPath change which image each bitmap shows, and _isCancelling is
 * the flag behind IsOver. The IFastAccess region maps member names to integer tokens, then reads
 * and writes those members by token, passing levels above zero on to the base class.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls {
    public class HUDDragZone : Control, IFastAccess {
        public string IdlePath {
            get {
                return mc_idle.Img;
            }
            set {
                mc_idle.Img = value;
            }
        }

        public string OverPath {
            get {
                return mc_over.Img;
            }
            set {
                mc_over.Img = value;
            }
        }

        /// <summary>
        /// The setter stores the flag in _isCancelling and flips both Visible flags, so exactly one
        /// bitmap is shown. The getter returns the stored flag and does not read either bitmap's
        /// visibility.
        /// </summary>
        public bool IsOver {
            get {
                return _isCancelling;
            }
            set {
                _isCancelling = value;
                mc_idle.Visible = !_isCancelling;
                mc_over.Visible = _isCancelling;
            }
        }

        /// <summary>
        /// Starts false, which matches mc_over being hidden in the constructor.
        /// </summary>
        private bool _isCancelling;

        private BitmapBase mc_idle;
        private BitmapBase mc_over;


        public HUDDragZone(
            string idlePath,
            string overPath
        ) {
            mc_idle = new BitmapBase(idlePath);
            mc_idle.Name = "mc_idle";
            // Offsets the bitmap by half its size so its center sits on the control's origin; a
            // 100x60 image lands at (-50, -30). The offsets are computed only here, and the
            // IdlePath and OverPath setters do not recompute them.
            mc_idle.X = -(mc_idle.Width * 0.5f);
            mc_idle.Y = -(mc_idle.Height * 0.5f);
            AddChild(mc_idle);

            mc_over = new BitmapBase(overPath);
            mc_over.Name = "mc_over";
            mc_over.X = -(mc_over.Width * 0.5f);
            mc_over.Y = -(mc_over.Height * 0.5f);
            // Hidden at start so the display matches _isCancelling, which begins false.
            mc_over.Visible = false;
            AddChild(mc_over);
        }


        #region IFastAccess implementation

        /// <summary>
        /// A level above zero goes to the base class with the level reduced by one. Tokens 1 to 3
        /// write fields directly, and tokens 4 to 6 go through the properties. So token 6 updates
        /// bitmap visibility, while token 1 changes only the flag. Any other token throws
        /// FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue (int token, int level, object value) { if (level > 0) { base.SetFastValue (token, level - 1, value); return; } switch (token) { case 1: _isCancelling = (bool) value; break; case 2: mc_idle = (BitmapBase) value; break; case 3: mc_over = (BitmapBase) value; break;case 4: this.IdlePath = (System.String) value; break; case 5: this.OverPath = (System.String) value; break; case 6: this.IsOver = (System.Boolean) value; break;default: throw new FastAccessException (token); }}
        object IFastAccess.GetFastValue (int token, int level) { if (level > 0) { return base.GetFastValue (token, level - 1); }switch (token) { case 1: return _isCancelling; case 2: return mc_idle; case 3: return mc_over; case 4: return IdlePath; case 5: return OverPath; case 6: return IsOver; default: throw new FastAccessException (token); } }
        /// <summary>
        /// Builds the name-to-token map once, using a check-lock-check on the null field. If the
        /// key is not found, it asks Control.InitFastMap with level + 1. If it is found, it packs
        /// the level above bit 24; token 6 at level 1 gives 6 | (1 &lt;&lt; 24) = 0x01000006.
        /// </summary>
        protected new static int InitFastMap (FastTokenKey fastTokenKey, int level) { if (__FastAccessMap == null) { lock (typeof(HUDDragZone)) { if (__FastAccessMap == null) { __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(6) { { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "_isCancelling"), 1 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "mc_idle"), 2 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "mc_over"), 3 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "IdlePath"), 4 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "OverPath"), 5 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDDragZone", "IsOver"), 6 }};}}} int token; if (!__FastAccessMap.TryGetValue (fastTokenKey, out token)) {return Control.InitFastMap (fastTokenKey, level + 1);} else {return token | (level << 24);}}
        /// <summary>
        /// Stays null until the first InitFastMap call fills it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion
    }
}
