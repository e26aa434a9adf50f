using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A control that loads an image file from BasePath into its bitmap, fitted to its bounds.</summary>
	public class ImageLoader : Control
	{
		public enum ScaleModes
		{
			NoScale,
			ExactFit,
			ShowAll,
			ScaleToFill,
			NO_SCALE_OR_CROP = NoScale,
			EXACT_FIT = ExactFit,
			Aspect = ShowAll,
			Fit = ShowAll,
			MaintainAspectRatio = ShowAll,
			FILL = ScaleToFill,
			ScaleProportionalToOutside = ScaleToFill
		}

		protected string _imagePath;

		public Bitmap Bitmap { get; private set; }
		public Rectangle ImageBounds { get; set; }
		public ScaleModes ScaleMode { get; set; }
		public string BasePath { get; set; } = "";

		public virtual string ImagePath
		{
			get { return _imagePath; }
			set
			{
				_imagePath = value;
				Load(value);
			}
		}

		public ImageLoader(Rectangle bounds)
		{
			ImageBounds = bounds;
			Bitmap = new Bitmap();
			Bitmap.Name = "bitmap";
			Bitmap.X = bounds.X;
			Bitmap.Y = bounds.Y;
			AddChild(Bitmap);
		}

		/// <summary>Loads the image (a blank placeholder: the art is not shipped) and fits it to the bounds.</summary>
		public virtual Task<ImageLoadingResult> Load(string path)
		{
			Bitmap.BitmapData = path == null ? null : BitmapData.FromFile(BasePath + path);
			Resize();
			return Task.FromResult(new ImageLoadingResult { Success = path != null });
		}

		/// <summary>Fits the bitmap to the bounds by the scale mode (the whole bounds, or inside or over them keeping its proportions).</summary>
		public void Resize()
		{
			if (ScaleMode == ScaleModes.NoScale || ImageBounds.Width <= 0 || ImageBounds.Height <= 0)
				return;
			if (ScaleMode == ScaleModes.ExactFit || Bitmap.BitmapData == null || Bitmap.BitmapData.Width <= 0 || Bitmap.BitmapData.Height <= 0)
			{
				Bitmap.Width = ImageBounds.Width;
				Bitmap.Height = ImageBounds.Height;
				return;
			}
			float scaleX = ImageBounds.Width / Bitmap.BitmapData.Width;
			float scaleY = ImageBounds.Height / Bitmap.BitmapData.Height;
			float scale = ScaleMode == ScaleModes.ShowAll ? System.Math.Min(scaleX, scaleY) : System.Math.Max(scaleX, scaleY);
			Bitmap.Width = Bitmap.BitmapData.Width * scale;
			Bitmap.Height = Bitmap.BitmapData.Height * scale;
		}
	}

	/// <summary>The outcome of an image load.</summary>
	public class ImageLoadingResult
	{
		public bool Success { get; set; }

		public ImageLoadingResult()
		{
		}

		public ImageLoadingResult(bool success)
		{
			Success = success;
		}
	}
}
