namespace UserInterface.Components
{
	/// <summary>
	/// A bitmap stretched to a size while its corners (of the given size) keep theirs; Resize
	/// changes the size and ResizedWidth/ResizedHeight report it.
	/// </summary>
	public class NineSliceBase : BitmapBase
	{
		public float TopLeft { get; private set; }
		/// <summary>The slicing grid: its left and top are the corners' size (kept; nothing is drawn).</summary>
		public Ixtarex.Engine.UI.Flash.Geom.Rectangle SliceGrid { get; private set; }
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

		public NineSliceBase(string img, float width, float height, Ixtarex.Engine.UI.Flash.Geom.Rectangle sliceGrid) : this(img, width, height, sliceGrid.X)
		{
			SliceGrid = sliceGrid;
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
