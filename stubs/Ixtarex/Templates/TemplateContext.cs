// Stand-in for the engine's templates: the world a template is applied in.
namespace Ixtarex.Templates
{
	public class TemplateContext
	{
		public TemplateContext(Ixtarex.Engine.World world)
		{
			World = world;
		}

		public Ixtarex.Engine.World World { get; private set; }
	}
}
