/*
 * Lays out a background, an optional icon and a localized label inside mc_content. The background
 * sets HitRect and the content bounds. UpdateAlign then places the icon and text against that
 * rectangle. The constructor stores padding and centering, builds the bitmaps and assigns the text
 * ID before calling UpdateAlign, because the layout depends on the label's measured width.
 * AddBackground and AddIcon do not reposition anything themselves.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine;
using UserInterface.Components;
using UserInterface.Managers;
#pragma warning disable 108,114

namespace UserInterface.Controls.CommonButtons {
	public class IconTextButton : ButtonBase, IFastAccess {
		//Members
		private bool _isCentered;
		private float _padding;

		protected BitmapBase mc_icon;
		protected BitmapBase mc_background;

        public BitmapBase AssetBackground {
            get { return mc_background; }
        }

        public BitmapBase AssetIcon {
            get { return mc_icon; }
        }

		// Constructors
		public IconTextButton(string backgroundPath, string iconPath, string labelId, float padding = 12f, bool isCentered = false) {
			_padding = padding;
			_isCentered = isCentered;
			AddBackground(backgroundPath);
			AddIcon(iconPath);
			// Labels are right-aligned when the current language is Modern Standard Arabic, and
			// left-aligned otherwise.
			Textfield.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
			Textfield.StringID = labelId;
			UpdateAlign();
		}

		public override Rectangle UpdateLocalBounds() {
			return HitRect;
		}

		public void AddBackground(string asset) {
			if (mc_background != null) {
				mc_content.RemoveChild(mc_background);
			}
			mc_background = new BitmapBase(asset);
			mc_background.Name = "mc_background";
			mc_content.AddChildAt(mc_background, 0);
			HitRect = mc_background.GetBounds(this);
			// The content bounds are kept equal to the background's hit rectangle.
			mc_content.ContentBounds = HitRect;
		}

		public void AddIcon(string asset) {
			if (mc_icon != null) {
				mc_content.RemoveChild(mc_icon);
			}
			// A null or empty asset leaves no icon, and UpdateAlign then centres the text alone.
			mc_icon = null;
			if (asset!=null && asset.Length>0) {
				mc_icon = new BitmapBase(asset);
				mc_icon.Name = "mc_icon";
				mc_content.AddChild(mc_icon);
			}
		}

		public void UpdateAlign() {
			// Both the text and the icon are vertically centred on HitRect's middle.
			tf.Y = HitRect.Center.Y;
			if (mc_icon!=null) {
				mc_icon.Y = HitRect.Center.Y;
				mc_icon.CenterV(0.5f);
				if (_isCentered) {
					// The icon, padding and text are centred as one group. For example, width 300
					// with icon 40, text 100 and padding 12 gives a group of 152, so the icon sits
					// at X 74 and the text at X 126.
					float elementsWidth = mc_icon.Width + tf.TextWidth + _padding;
					float totalWidth = HitRect.Width;
					mc_icon.X = (totalWidth-elementsWidth) * 0.5f;
				} else {
					mc_icon.X = 0f;
				}
				tf.X = mc_icon.X + mc_icon.Width + _padding;
				return;
			}
			// With no icon the text is centred, so width 300 and text 100 give X 100.
			tf.X = (HitRect.Width-tf.TextWidth)*0.5f;
		}
	}
}
