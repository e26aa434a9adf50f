// Stand-in for the renderer: whether a material blends with what is behind it.
namespace Ixtarex.Engine
{
	public class BlendState
	{
		public bool Enabled { get; set; }
	}
}
