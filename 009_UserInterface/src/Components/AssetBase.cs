namespace UserInterface.Components
{
	/// <summary>A bitmap of one of the UI's image assets (the paths of UserInterface.Assets).</summary>
	public class AssetBase : BitmapBase
	{
		public AssetBase() : this(null)
		{
		}

		public AssetBase(string img) : base(img)
		{
		}

		/// <summary>An image stretched to the size.</summary>
		public AssetBase(string img, float width, float height) : base(img)
		{
			Bitmap.Width = width;
			Bitmap.Height = height;
		}

		/// <summary>An empty image of the size (to load one into), centred on the origin or not.</summary>
		public AssetBase(float width, float height, bool isCentered) : base(null)
		{
			Bitmap.Width = width;
			Bitmap.Height = height;
			if (isCentered)
				Center();
		}

		/// <summary>An image at a scale of its own size, centred on the origin or not.</summary>
		public AssetBase(string img, float nativeScale, bool isCentered = false) : base(img)
		{
			NativeScale = nativeScale;
			if (isCentered)
				Center();
		}

		/// <summary>The image's scale against its own size.</summary>
		public float NativeScale
		{
			get { return Bitmap.ScaleX; }
			set { Bitmap.ScaleX = Bitmap.ScaleY = value; }
		}

		/// <summary>The image's pixels (null until one is loaded).</summary>
		public Ixtarex.Engine.UI.Flash.Display.BitmapData BitmapData => Bitmap?.BitmapData;

		/// <summary>The image's own size, before any scaling.</summary>
		public float NativeWidth => BitmapData?.Width ?? 0;

		public float NativeHeight => BitmapData?.Height ?? 0;
	}
}
