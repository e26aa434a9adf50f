// Stand-in for the engine's Flash UI runtime: an object's transform to the stage (translation
// and scale of it and its parents).
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class MatrixCache
	{
		public Matrix Matrix { get; private set; }

		public MatrixCache(DisplayObject o)
		{
			Matrix = new Matrix();
			for (DisplayObject p = o.Parent; p != null && !(p is Stage); p = p.Parent)
			{
				Matrix.TranslateX = p.X + Matrix.TranslateX * p.ScaleX;
				Matrix.TranslateY = p.Y + Matrix.TranslateY * p.ScaleY;
				Matrix.ScaleX *= p.ScaleX;
				Matrix.ScaleY *= p.ScaleY;
			}
		}
	}
}
