/*
 * Shows one centred element symbol from commonIcons, redrawn whenever Element changes to a new
 * value.
 */
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonMisc
{
	public class ElementIcon : Sprite
	{
		/// <summary>
		/// Starting at a value no element has means the constructor's assignment differs and
		/// triggers the first draw.
		/// </summary>
		private Element _element = (Element)(-1);
		private BitmapBase mc_icon;
		public Element Element
		{
			get
			{
				return _element;
			}
			set
			{
				if (_element == value) return;
				_element = value;
				RefreshDisplay();
			}
		}

		public ElementIcon() : this(Element.Fire) { }
		public ElementIcon(Element element)
		{

			// The bitmap is created and added before Element is set, since that assignment calls
			// RefreshDisplay, which writes to it.
			mc_icon = new BitmapBase();
			mc_icon.Name = "mc_icon";
			AddChild(mc_icon);
			Element = element;
		}

		private void RefreshDisplay()
		{
			// Reset to visible because an earlier unknown element may have hidden it.
			mc_icon.Visible = true;
			switch (_element)
			{
				case Element.Dark:
					mc_icon.Img = commonIcons.icon_element_dark;
					break;
				case Element.Fire:
					mc_icon.Img = commonIcons.icon_element_fire;
					break;
				case Element.Light:
					mc_icon.Img = commonIcons.icon_element_light;
					break;
				case Element.Nature:
					mc_icon.Img = commonIcons.icon_element_nature;
					break;
				case Element.Water:
					mc_icon.Img = commonIcons.icon_element_water;
					break;
				case Element.Neutral:
					mc_icon.Img = commonIcons.icon_element_neutral;
					break;
				// Any value outside the six listed elements, such as the initial -1, hides the
				// icon instead of leaving the previous image.
				default:
					mc_icon.Visible = false;
					break;
			}
			// Recentred after each swap since the new image may differ in size.
			mc_icon.Center();
		}

	}
}
