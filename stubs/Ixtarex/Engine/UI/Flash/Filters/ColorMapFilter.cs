// Stand-in for the engine's Flash UI runtime: a filter that recolours what it is put on through a
// gradient map (each grey level takes the colour of the map at that place); nothing is rendered.
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class ColorMapFilter : Filter
	{
		public BitmapData ColorMap { get; set; }

		public ColorMapFilter(BitmapData colorMap)
		{
			ColorMap = colorMap;
		}
	}
}
