// Stand-in for the engine runtime's lightmap baker: a tag on an object that the bake reads.
namespace Ixtarex.Engine
{
	public class BaseTagLightmapComponent : Component
	{
		public bool Ignore { get; set; }
	}
}
