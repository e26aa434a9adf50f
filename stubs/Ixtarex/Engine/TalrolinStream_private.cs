// Stand-in for the engine runtime's native file streams: where a path is looked up.
namespace Ixtarex.Engine
{
	public class TalrolinStream_private
	{
		public enum LocationType
		{
			Asset,
			Save,
			Cache,
		}
	}
}
