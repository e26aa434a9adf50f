// Stand-in for the engine runtime's native file streams: where a path is looked up, and the
// zip archives (packs) mounted as search paths, most recent first.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Ixtarex.Engine
{
	public class TalrolinStream_private
	{
		public enum LocationType
		{
			Asset,
			Save,
			Cache,
		}

		static readonly List<string> zipSearchPaths = new List<string>();

		/// <summary>
		/// Mounts an archive ahead of the others; false when there is no such file.
		/// </summary>
		public static bool PushZipSearchPathFront(string path)
		{
			if (!File.Exists(path))
				return false;
			lock (zipSearchPaths)
				zipSearchPaths.Insert(0, path);
			return true;
		}

		public static void PopZipSearchPath()
		{
			lock (zipSearchPaths)
			{
				if (zipSearchPaths.Count > 0)
					zipSearchPaths.RemoveAt(0);
			}
		}

		/// <summary>
		/// The bytes of an entry of the first mounted archive that holds it, or null.
		/// </summary>
		public static byte[] ReadFromZips(string path)
		{
			string[] zips;
			lock (zipSearchPaths)
				zips = zipSearchPaths.ToArray();
			foreach (string zip in zips)
			{
				using (var archive = ZipFile.OpenRead(zip))
				{
					var entry = archive.GetEntry(path.Replace('\\', '/'));
					if (entry == null)
						continue;
					using (var stream = entry.Open())
					using (var copy = new MemoryStream())
					{
						stream.CopyTo(copy);
						return copy.ToArray();
					}
				}
			}
			return null;
		}
	}
}
