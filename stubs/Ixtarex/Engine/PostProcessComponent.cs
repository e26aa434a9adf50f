// Stand-in for the renderer: the base of the post-process components (material and passes; nothing is drawn).
using System;

namespace Ixtarex.Engine
{
	public abstract class PostProcessComponent : Component, IPostProcess, IDisposable
	{
		protected Material material;

		protected PostProcessComponent()
		{
		}

		// The effect's material, read from its file unless the effect loads it itself.
		protected PostProcessComponent(string materialFile, bool loadMaterial)
		{
			MaterialFile = materialFile;
			if (loadMaterial)
				material = Material.FromFile(materialFile, "");
		}

		public string MaterialFile { get; private set; }

		// The effect's name in the post-process chain.
		public new string Name { get; set; }

		protected void DisposeMaterial()
		{
			material?.Dispose();
			material = null;
		}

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
