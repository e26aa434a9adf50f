using System.IO;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Opens the sequence files; the caller disposes the stream.
	/// </summary>
	public interface ISequenceFileManager
	{
		Stream GetFileStreamRead(string path);
	}
}
