using System.IO;

namespace Game
{
	/// <summary>
	/// Names of the characters' visual templates.
	/// </summary>
	public static class CharacterVisualUtil
	{
		/// <summary>
		/// The Chinese market's version of a visual template: the same file with "_china" before
		/// its extension ("Templates/x/hero.tx" gives "Templates/x/hero_china.tx").
		/// </summary>
		public static string CreateChinaTemplate(string template)
		{
			if (string.IsNullOrEmpty(template))
				return template;
			string extension = Path.GetExtension(template);
			return template.Substring(0, template.Length - extension.Length) + "_china" + extension;
		}
	}
}
