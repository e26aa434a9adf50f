// Stand-in for the renderer: how a texture is sampled.
namespace Ixtarex.Engine
{
	public enum TextureFilter
	{
		Default,
		NearestNeighbourTrilinear,
		Linear_Mip_Linear,
	}
}
