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

		// Registers a template tree under a file's name: later reads of that file give it.
		public void SetTemplate(string name, TObject template)
		{
			Templates.RemoveAll(x => x.Name == name);
			Templates.Add(new Template(name, template));
		}

		// Lets go of the template trees registered or read (the application's own templates stay).
		public void ReleaseAll()
		{
			Templates.RemoveAll(x => x.Value is TObject);
		}

		/// <summary>
		/// Lets go of a template read from a file; templates read here are not cached, so nothing is
		/// kept for it.
		/// </summary>
		public void ReleaseTemplate(TObject template)
		{
		}
	}
}
