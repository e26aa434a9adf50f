namespace UserInterface.Components
{
	/// <summary>
	/// A bitmap stretched to a size while its corners (of the given size) keep theirs; Resize
	/// changes the size and ResizedWidth/ResizedHeight report it.
	/// </summary>
	public class NineSliceBase : BitmapBase
	{
		public float TopLeft { get; private set; }
		private float _resizedWidth, _resizedHeight;

		public float ResizedWidth
		{
			get { return _resizedWidth; }
			set { Resize(value, _resizedHeight); }
		}

		public float ResizedHeight
		{
			get { return _resizedHeight; }
			set { Resize(_resizedWidth, value); }
		}

		public NineSliceBase(string img, float width = 0f, float height = 0f, float topLeft = 0f) : base(img)
		{
			TopLeft = topLeft;
			Resize(width, height);
		}

		public void Resize(float width, float height)
		{
			_resizedWidth = width;
			_resizedHeight = height;
			if (width > 0)
				Bitmap.Width = width;
			if (height > 0)
				Bitmap.Height = height;
		}
	}
}
