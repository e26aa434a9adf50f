// Stand-in for the renderer: the bloom pass of the post-processing (nothing is drawn).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class BloomComponent : Component
	{
		public float Intensity { get; set; } = 1f;

		public float Threshold { get; set; } = 1f;

		public void UpdateBloom(RenderTarget source, RenderInfo renderInfo, int maxBlurCount)
		{
		}

		public IEnumerable<Texture> GetBloomTextures(RenderInfo renderInfo)
		{
			yield break;
		}
	}
}
