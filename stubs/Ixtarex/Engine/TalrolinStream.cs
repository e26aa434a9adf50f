// Stand-in for the engine runtime's file streams: whether a file exists, on the file system.
using System.IO;

namespace Ixtarex.Engine
{
	public static class TalrolinStream
	{
		// The device's directories for saved files and for downloaded caches.
		public static string SavePath => SaveStream.SaveDirectory;

		public static string CachePath { get; set; } = Path.Combine(System.AppContext.BaseDirectory, "Cache");

		public static bool Exists(string path)
		{
			return File.Exists(path) || TalrolinStream_private.ReadFromZips(path) != null;
		}

		/// <summary>
		/// Unmounts the archive mounted last.
		/// </summary>
		public static void PopZip()
		{
			TalrolinStream_private.PopZipSearchPath();
		}

		public static string ResolvePath(string path, TalrolinStream_private.LocationType location)
		{
			return path;
		}
	}
}
