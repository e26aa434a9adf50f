/*
 * Builds a button from a background bitmap and an icon bitmap placed inside mc_content. The
 * background's bounds become HitRect, which is also returned as the local bounds. The icon is
 * positioned from the background's size, so the background has to exist before the icon is added.
 * Changing MouseEnabled dims or restores the whole button.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Managers;
#pragma warning disable 108,114

namespace UserInterface.Controls.CommonButtons {
	public class IconButton : ButtonBase, IFastAccess {
		//Members
		protected BitmapBase mc_icon;
		protected BitmapBase mc_background;
		// Properties
		public bool MouseEnabled {
			get { return base.MouseEnabled; }
			set {
				base.MouseEnabled = value;
				RefreshDisabledState();
			}
		}

        public BitmapBase AssetBackground {
            get { return mc_background; }
        }

        public BitmapBase AssetIcon {
            get { return mc_icon; }
        }

		// Constructors
		public IconButton(string background = "", string icon = "", bool isCentered = false) {
			// The background goes first because AddIcon reads mc_background's size when the icon
			// is not centered.
			AddBackground(background,isCentered);
			AddIcon(icon,isCentered);
		}

		public override Rectangle UpdateLocalBounds() {
			return HitRect;
		}

		/// <summary>
		/// Replaces any earlier background. Index 0 keeps it behind the icon, and HitRect is
		/// measured in this button's coordinate space.
		/// </summary>
		public void AddBackground(string asset, bool isCentered = false) {
			if (mc_background!=null) {
				mc_content.RemoveChild(mc_background);
			}
			mc_background = new BitmapBase(asset);
			mc_background.Name = "mc_background";
			if(isCentered) { mc_background.Center(0.5f); }
			mc_content.AddChildAt(mc_background,0);
			HitRect = mc_background.GetBounds(this);
		}

		public void AddIcon(string asset, bool isCentered = false) {
			if (mc_icon!=null) {
				mc_content.RemoveChild(mc_icon);
			}
			mc_icon = new BitmapBase(asset);
			mc_icon.Name = "mc_icon";
			// The icon is always pivoted on its centre. When not centered it moves to the
			// background's middle, so a 200x80 background puts it at (100, 40).
			mc_icon.Center(0.5f);
			if (!isCentered) {
				mc_icon.X = mc_background.Width*0.5f;
				mc_icon.Y = mc_background.Height*0.5f;
			}
			mc_content.AddChild(mc_icon);
		}

		/// <summary>
		/// Alpha is 1 when the button is enabled and 0.5 when it is disabled.
		/// </summary>
		protected void RefreshDisabledState() {
			if (MouseEnabled) {
				Alpha = 1f;
			}else {
				Alpha = 0.5f;
			}
		}

	}
}
