// Stand-in for the engine's templates: reads a template's text (its JSON form) under a source name.
using System.IO;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	public class TemplateReader
	{
		readonly string text;
		readonly string sourceName;

		TemplateReader(string text, string sourceName)
		{
			this.text = text;
			this.sourceName = sourceName;
		}

		public static TemplateReader FromString(string text, string sourceName) => new TemplateReader(text, sourceName);

		public static TemplateReader FromStream(Stream stream, string sourceName)
		{
			using (var reader = new StreamReader(stream))
				return new TemplateReader(reader.ReadToEnd(), sourceName);
		}

		public TObject ReadDefaultTemplate() => TObject.FromJson(JToken.Parse(text), sourceName);
	}
}
