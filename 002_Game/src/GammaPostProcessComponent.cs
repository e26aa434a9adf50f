/*
 * Post-process pass that converts linear colour to gamma by blitting the source colour texture
 * into the target. The blit goes through the GammaCorrect technique of the material loaded from
 * the given asset.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	[PlayerComponent(PlayerComponentVisibility.RuntimeOnly)]
	[Component("Graphics/PostProcess/Linear to Gamma", false)]
	public class GammaPostProcessComponent : PostProcessComponent
	{
		public GammaPostProcessComponent() : base("PostProcess/PostProd.bdae", true)
		{
			Name = "Gamma";
		}

		public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			// The technique is set on every call, and the pass argument is not used.
			material.CurrentTechnique = "GammaCorrect";
			target.BlitTexture(source.ColorTexture, target.ColorTexture, material);
		}
	}
}
