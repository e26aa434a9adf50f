// Stand-in for the renderer: how a texture is copied into a render target.
namespace Ixtarex.Engine
{
	public enum BlitTextureOptions
	{
		Default,
		None,
		NoClear,
		DepthOfField,
	}
}
