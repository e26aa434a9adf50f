// Stand-in for the engine runtime's asset files: read from the file system, relative to the
// working directory.
using System.IO;

namespace Ixtarex.Engine
{
	public class AssetStream : FileStream
	{
		AssetStream(string path) : base(path, FileMode.Open, FileAccess.Read)
		{
		}

		public bool IsOpen => CanRead;

		public static AssetStream OpenRead(string path, bool compressed = false)
		{
			return new AssetStream(path);
		}

		public static string ReadAllText(string path)
		{
			return System.Text.Encoding.UTF8.GetString(ReadAllBytes(path));
		}

		public static string ReadAllText(string path, bool compressed) => ReadAllText(path);

		/// <summary>
		/// From the file, or else from the mounted archives.
		/// </summary>
		public static byte[] ReadAllBytes(string path)
		{
			return File.Exists(path) ? File.ReadAllBytes(path) : TalrolinStream_private.ReadFromZips(path) ?? File.ReadAllBytes(path);
		}

		/// <summary>
		/// Mounts an archive as the first place files are looked up; false when there is none.
		/// </summary>
		public static bool PushZip(string relativePath, bool needsBuildOnWin)
		{
			return TalrolinStream_private.PushZipSearchPathFront(relativePath);
		}
	}
}
