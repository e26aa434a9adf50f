// Stand-in for the Android host (Mono.Android): a view with its size, its visible frame and its
// tree observer. The visible frame is the whole view unless something (the soft keyboard) covers
// its bottom.
using Android.Graphics;

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		public View(int width, int height)
		{
			Width = width;
			Height = height;
			VisibleHeight = height;
		}

		public int Width { get; set; }
		public int Height { get; set; }
		public int VisibleHeight { get; set; }

		public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

		public void GetWindowVisibleDisplayFrame(Rect outRect)
		{
			outRect.Set(0, 0, Width, VisibleHeight);
		}
	}
}
