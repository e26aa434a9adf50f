// Stand-in for the renderer: the shadow map of a scene (nothing is drawn); it keeps its settings (size, first
// cascade's distance, light direction and shadow colour).
using System;

namespace Ixtarex.Engine
{
	public class ShadowMapComponent : Component
	{
		public static bool EnableShadowMap { get; set; } = true;

		public float CascadeSplit0 { get; set; } = 20f;

		public int ShadowMapSize { get; set; } = 2048;

		public Color Color { get; set; } = Color.Black;

		public Vector3 Direction { get; private set; } = new Vector3(0, -1, 0);

		public bool RenderDebugVisible { get; private set; }

		public void SetDirection(Vector3 direction) => Direction = direction;

		// Fits the cascades to a camera's view (nothing is drawn).
		protected void UpdateCascades_private(IntPtr camera)
		{
		}

		protected void ShowRenderDebug(bool visible) => RenderDebugVisible = visible;
	}
}
