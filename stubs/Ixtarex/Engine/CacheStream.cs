// Stand-in for the engine runtime's file cache: the files under the cache folder
// (TalrolinStream.CachePath), named by their path inside it.
using System.IO;

namespace Ixtarex.Engine
{
	public class CacheStream : FileStream
	{
		CacheStream(string fullPath, FileMode mode, FileAccess access)
			: base(fullPath, mode, access)
		{
		}

		static string FullPath(string path) => Path.Combine(TalrolinStream.CachePath, path);

		public bool IsOpen => !SafeFileHandle.IsClosed;

		public static bool Exists(string path) => File.Exists(FullPath(path));

		public static byte[] ReadAllBytes(string path) => File.ReadAllBytes(FullPath(path));

		public static CacheStream OpenRead(string path) => new CacheStream(FullPath(path), FileMode.Open, FileAccess.Read);

		public static CacheStream OpenWrite(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FullPath(path)));
			return new CacheStream(FullPath(path), FileMode.Create, FileAccess.Write);
		}
	}
}
