// Stand-in for the renderer: a material keeps the settings set on it (nothing is drawn).
namespace Ixtarex.Engine
{
	public class Material
	{
		public StencilState Stencil { get; set; }
	}
}
