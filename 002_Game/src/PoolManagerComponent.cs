using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The world's object pools' manager: while a level loads (or a MOBA match's first stream is
	/// synchronized) the pools are filled at once, else in the background. It registers itself
	/// with PoolHelper for its world.
	/// </summary>
	[Component("Game Specific/Pool Manager")]
	public class PoolManagerComponent : Component
	{
		public bool InLoading { get; set; }

		public bool InSynchronizeMOBAFirstStream { get; set; }

		protected override void OnCreate()
		{
			base.OnCreate();
			PoolHelper.AddPoolManager(this);
		}

		protected override void OnDestroy()
		{
			PoolHelper.RemovePoolManager(this);
			base.OnDestroy();
		}
	}
}
