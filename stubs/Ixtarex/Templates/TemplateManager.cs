// Stand-in for the engine's templates (Ixtarex.Templates): the templates the application has
// loaded or set, by name.
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	public class TemplateManager
	{
		public static TemplateManager Default { get; } = new TemplateManager();

		public List<Template> Templates { get; } = new List<Template>();

		public Template GetTemplate(string name) => Templates.FirstOrDefault(x => x.Name == name);

		/// <summary>
		/// Lets go of a template read from a file; templates read here are not cached, so nothing is
		/// kept for it.
		/// </summary>
		public void ReleaseTemplate(TObject template)
		{
		}
	}
}
