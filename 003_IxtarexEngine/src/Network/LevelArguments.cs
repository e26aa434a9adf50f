using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Which level a world loads: a level file, a template, or the level at an index of the
	/// game's list.
	/// </summary>
	public class LevelArguments
	{
		public string TemplateFile { get; private set; }

		public Template Template { get; private set; }

		public int? Index { get; private set; }

		public static LevelArguments FromFile(string path) => new LevelArguments { TemplateFile = path };

		public static LevelArguments FromTemplate(Template template) => new LevelArguments { Template = template, TemplateFile = template?.Name };

		public static LevelArguments FromIndex(int index) => new LevelArguments { Index = index };

		public override string ToString() => TemplateFile ?? (Index != null ? "#" + Index : "");
	}
}
