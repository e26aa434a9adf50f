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

		/// <summary>The image's pixels (null until one is loaded).</summary>
		public Ixtarex.Engine.UI.Flash.Display.BitmapData BitmapData => Bitmap?.BitmapData;

		/// <summary>The image's own size, before any scaling.</summary>
		public float NativeWidth => BitmapData?.Width ?? 0;

		public float NativeHeight => BitmapData?.Height ?? 0;
	}
}
