// Stand-in for the renderer: the base of the post-process components (material and passes; nothing is drawn).
using System;

namespace Ixtarex.Engine
{
	public abstract class PostProcessComponent : Component, IPostProcess, IDisposable
	{
		public virtual string RenderLayer => "0";

		public virtual bool PostProcessEnabled => Enabled;

		public virtual int PostProcessPassCount => 1;

		public abstract void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass);

		protected virtual void UpdateMaterial()
		{
		}

		public virtual void Dispose()
		{
		}
	}
}
