using Ixtarex.Engine;

namespace Game.Components.Online
{
	/// <summary>
	/// A component of the scene whose properties are set from a row of a design table, and that
	/// is synchronized to every connection (the social hub's kiosks).
	/// </summary>
	public class UserPropertyTableComponent : PropertyTableComponent, ISynchronizable
	{
		public virtual bool SynchronizeForConnection(Connection connection)
		{
			return true;
		}

		// The fast field access by token: this class has no field of its own to reach, so a
		// token goes on to the component's.
		protected static int qkd(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			return __ne3d4c169e652bd281002979e(fastTokenKey, level);
		}
	}
}
