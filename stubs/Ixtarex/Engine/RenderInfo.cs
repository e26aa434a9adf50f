// Stand-in for the renderer: what a component is told about the view being drawn.
using System;

namespace Ixtarex.Engine
{
	public class RenderInfo
	{
		public CameraComponent Camera { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public IntPtr ViewId { get; set; }

		public bool IsMainView { get; set; } = true;

		public bool DebugVisible { get; set; }
	}
}
