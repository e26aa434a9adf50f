namespace UserInterface.Components
{
	/// <summary>
	/// A bitmap stretched to a size while its corners (of the given size) keep theirs; Resize
	/// changes the size and ResizedWidth/ResizedHeight report it.
	/// </summary>
	public class NineSliceBase : BitmapBase
	{
		public float TopLeft { get; private set; }
		public float ResizedWidth { get; private set; }
		public float ResizedHeight { get; private set; }

		public NineSliceBase(string img, float width = 0f, float height = 0f, float topLeft = 0f) : base(img)
		{
			TopLeft = topLeft;
			Resize(width, height);
		}

		public void Resize(float width, float height)
		{
			ResizedWidth = width;
			ResizedHeight = height;
			if (width > 0)
				Bitmap.Width = width;
			if (height > 0)
				Bitmap.Height = height;
		}
	}
}
