// Stand-in for the renderer: the eye adaptation of the post-processing (nothing is measured).
namespace Ixtarex.Engine
{
	public class ExposureComponent : Component
	{
		public float Compensation { get; set; }

		public void UpdateExposure(RenderTarget source, RenderInfo renderInfo)
		{
		}

		public float GetEffectiveCompensation(RenderInfo renderInfo) => Compensation;

		public Texture GetLuminanceTexture(RenderInfo renderInfo) => null;
	}
}
