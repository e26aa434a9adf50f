// Stand-in for the engine's UI visual effects: hands out effect instances by file, and takes
// released ones back for reuse.
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.VFX
{
	public class VFXManager
	{
		/// <summary>When an effect goes back to the manager; the stand-in pools every one alike.</summary>
		public enum ReleaseMode
		{
			Remove,
			Keep,
			DEFAULT,
			Manual,
			ManualDelete,
			NoAutoRelease,
			AUTO_RELEASE,
			DESTROY,
			DELETE,
			DestroyInPlace,
			ON_STOP,
			VFX_RELEASE_ON_STOP,
			RELEASE_SIMPLE,
			SKIP_ANIMATIONS,
			AFTER_TIME,
			AFTER_TIMER,
			AT_MENU_EXIT,
			e_ON_HIDE
		}

		private readonly Dictionary<string, Stack<VFX>> _released = new Dictionary<string, Stack<VFX>>();

		public World World { get; private set; }

		public VFXManager(World world)
		{
			World = world;
		}

		public System.Threading.Tasks.Task<VFX> GetInstanceAsync(System.Threading.CancellationToken cancellationToken, string fileName, ReleaseMode releaseMode = ReleaseMode.DEFAULT)
		{
			cancellationToken.ThrowIfCancellationRequested();
			return System.Threading.Tasks.Task.FromResult(GetInstance(fileName, releaseMode));
		}

		public VFX GetInstance(string fileName, ReleaseMode releaseMode = ReleaseMode.DEFAULT)
		{
			Stack<VFX> pool;
			if (_released.TryGetValue(fileName, out pool) && pool.Count > 0)
				return pool.Pop();
			// The effect's 3D object is a blank one with its animator (no effect file is loaded): the screens find its parts,
			// pick its clip and hang it in their holders.
			var gameObject = new GameObject(World, fileName);
			gameObject.AddComponent<EmbeddedAnimatorComponent>();
			return new VFX(gameObject, fileName);
		}

		public void ReleaseInstance(VFX vfx)
		{
			if (vfx == null)
				return;
			Stack<VFX> pool;
			if (!_released.TryGetValue(vfx.FileName, out pool))
				_released[vfx.FileName] = pool = new Stack<VFX>();
			if (!pool.Contains(vfx))
				pool.Push(vfx);
		}

		public void Destroy()
		{
			_released.Clear();
		}
	}
}
