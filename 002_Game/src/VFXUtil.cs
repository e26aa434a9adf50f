using System.IO;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// The choice of an effect's template for a character's element and awakening.
	/// </summary>
	public static class VFXUtil
	{
		/// <summary>
		/// The effect's template as it is, or, when chosen by element and/or awakening, the one
		/// named after them the way heroes are ("vfx_fire_awk.tx" for "vfx.tx"); the missing
		/// template's path when no such template exists.
		/// </summary>
		public static string ChooseTemplatePathBasedOnElementAndAwakening(Element element, bool awakened, string vfxPath, string missingVFXPath, bool byElement, bool byAwakening)
		{
			if (string.IsNullOrEmpty(vfxPath) || (!byElement && !(byAwakening && awakened)))
				return vfxPath;
			string extension = Path.GetExtension(vfxPath);
			string path = vfxPath.Substring(0, vfxPath.Length - extension.Length);
			if (byElement)
				path += "_" + element.ToString().ToLowerInvariant();
			if (byAwakening && awakened)
				path += "_awk";
			path += extension;
			return TemplateManager.Default.GetTemplate(path) != null ? path : missingVFXPath;
		}
	}
}
