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
			if (ScaleMode != ScaleModes.NoScale && ImageBounds.Width > 0 && ImageBounds.Height > 0)
			{
				Bitmap.Width = ImageBounds.Width;
				Bitmap.Height = ImageBounds.Height;
			}
			return Task.FromResult(new ImageLoadingResult { Success = path != null });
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
