// Stand-in for the analytics SDK (DeltaDNA): the base of its single component, reachable through Instance.
using Ixtarex.Engine;

namespace Ixtarex.DeltaDNA
{
	public class Singleton<T> : Component where T : Component
	{
		public static T Instance { get; private set; }

		public Singleton()
		{
			Instance = this as T;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (Instance == this)
				Instance = null;
		}
	}
}
