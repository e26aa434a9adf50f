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
	}
}
