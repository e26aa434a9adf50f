// Stand-in for the renderer: an effect applied to a view's image after the scene is drawn.
namespace Ixtarex.Engine
{
	public interface IPostProcess
	{
		string RenderLayer { get; }

		bool PostProcessEnabled { get; }

		int PostProcessPassCount { get; }

		void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass);
	}
}
