// Stand-in for the renderer: a material's stencil test settings (nothing is drawn).
namespace Ixtarex.Engine
{
	public struct StencilState
	{
		public bool Enabled { get; set; }
		public CompareFunction TestFunction { get; set; }
		public uint TestMask { get; set; }
		public uint WriteMask { get; set; }
		public uint Value { get; set; }
		public StencilOperation TestFailOperation { get; set; }
		public StencilOperation DepthPassOperation { get; set; }
		public StencilOperation DepthFailOperation { get; set; }
	}
}
