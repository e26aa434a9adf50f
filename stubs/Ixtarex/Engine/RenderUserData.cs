// Stand-in for the renderer: the render layers an object is drawn in (nothing is drawn).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class RenderUserData
	{
		readonly List<int> layers = new List<int>();

		public IEnumerable<int> Layers => layers;

		public void ClearLayers()
		{
			layers.Clear();
		}

		public void AddLayer(int layer)
		{
			layers.Add(layer);
		}
	}
}
