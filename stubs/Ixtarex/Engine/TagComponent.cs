// Stand-in for the engine's UI: a tag (a label shown above an object; nothing is drawn).
namespace Ixtarex.Engine
{
	public class TagComponent : Component
	{
		public string Text { get; set; }

		protected static int __IFastAccess_GetMemberToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			return __ne3d4c169e652bd281002979e(fastTokenKey, level);
		}
	}
}
