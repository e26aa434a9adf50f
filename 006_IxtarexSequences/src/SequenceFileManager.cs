/*
 * Default file access for sequence loading: opens the given path as a read-only stream.
 */
using System.IO;

namespace Ixtarex.Sequences
{
	public class SequenceFileManager : ISequenceFileManager
	{
		public Stream GetFileStreamRead (string path)
		{
				return File.OpenRead(path);
		}
	}
}
