// Stand-in for the engine's blob shadows (a dark disc under characters instead of shadow maps).
namespace Ixtarex.Engine
{
	public class BlobShadowManagerComponent : Component
	{
		public static bool EnableBlobShadows { get; set; }
	}
}
