// Stand-in for the engine's templates: how reading a template file went.
namespace Ixtarex.Templates
{
	public static class TemplateExtensions
	{
		public enum LoadError
		{
			None,
			TemplateNotFound,
		}

		public static LoadError GetLoadError(this TObject template) => template.LoadError;
	}
}
