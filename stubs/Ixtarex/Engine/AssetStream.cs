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
			return File.ReadAllText(path);
		}

		public static byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}
	}
}
