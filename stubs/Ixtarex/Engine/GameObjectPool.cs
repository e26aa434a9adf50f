// Stand-in for the engine's object pools: the pool of a template's objects, with the size it is kept at (no
// objects are made ahead here: the sizes asked for are kept).
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class GameObjectPool
	{
		public GameObjectPool(Ixtarex.Templates.TObject template)
		{
			Template = template;
		}

		public Ixtarex.Templates.TObject Template { get; private set; }

		// A pool the level needs before it starts.
		public bool Mandatory { get; set; }

		public int MinSize { get; set; }

		public Task SetMinSizeAsync(int size)
		{
			MinSize = size;
			return Task.CompletedTask;
		}
	}
}
