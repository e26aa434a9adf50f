/*
 * Displays a currency's icon as a child image. When Bounds is valid the image is stretched into
 * that rectangle; otherwise it keeps its own aspect and is centred on the origin. Setting Currency
 * maps the id through CurrencyData to IconPath, and a changed path makes LoadCurrency replace the
 * child loader. Bounds is read only at load time.
 */
using System;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Controls.CommonMisc
{
	public class CurrencyIcon : Sprite
	{
		private string _iconPath;
		public Rectangle Bounds
		{
			get { return _bounds; }
			set
			{
				if (_bounds == value) return;
				_bounds = value;
			}
		}
		public string IconPath
		{
			get
			{
				return _iconPath;
			}
			set
			{
				// Unchanged paths return early, so setting the same currency again keeps the
				// current image without reloading.
				if (value == _iconPath) return;
				_iconPath = value;
				LoadCurrency();
			}
		}

		private string _currency;
		public string Currency
		{
			get
			{
				return _currency;
			}

			set
			{
				_currency = value;
				IconPath = CurrencyData.GetCurrencyIconPath(_currency);
			}
		}
		private ImageLoaderBase mc_icon;

		public CurrencyIcon() : this("") { }
		public CurrencyIcon(string currency) : this(currency, Rectangle.Invalid) { }
		public CurrencyIcon(Rectangle bounds) : this("", bounds) { }

		private Rectangle DefaultBounds = new Rectangle(-75 / 2f, -75 / 2f, 75, 75);
		private Rectangle _bounds = Rectangle.Invalid;

		public CurrencyIcon(string currency, Rectangle bounds)
		{
			// Bounds is assigned first because the Currency assignment below starts the load,
			// which picks its layout from Bounds.
			Bounds = bounds;
			Currency = currency;
		}


		private async void LoadCurrency()
		{
			if (mc_icon != null)
			{
				RemoveChild(mc_icon);
			}
			if (string.IsNullOrEmpty(_iconPath)) return;
			if (Bounds != Rectangle.Invalid)
			{
				mc_icon = new ImageLoaderBase(Bounds);
				if (Currency.Contains("EventCurrency") || Currency.Contains("EventEnergy"))	mc_icon.BasePath = "";
				mc_icon.Name = "mc_icon";
				mc_icon.ScaleMode = ImageLoader.ScaleModes.ExactFit;
				await mc_icon.Load(_iconPath);
				AddChild(mc_icon);
			}
			else
			{
				mc_icon = new ImageLoaderBase();
				if (Currency.Contains("EventCurrency") || Currency.Contains("EventEnergy"))	mc_icon.BasePath = "";
				mc_icon.Name = "mc_icon";
				mc_icon.ScaleMode = ImageLoader.ScaleModes.Aspect;
				await mc_icon.Load(_iconPath);
				// These offsets are set after the await, once the loaded size is known, so the
				// image's centre sits at the origin.
				mc_icon.X = mc_icon.Width * -0.5f;
				mc_icon.Y = mc_icon.Height * -0.5f;
				AddChild(mc_icon);
			}
		}

		public override Rectangle UpdateLocalBounds()
		{
			// With valid Bounds the reported bounds are that rectangle, not the measured children.
			if (Bounds == Rectangle.Invalid)
				return base.UpdateLocalBounds();
			else
				return Bounds;
		}

	}
}
