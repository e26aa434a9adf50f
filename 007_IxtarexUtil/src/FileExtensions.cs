using System.Collections.Generic;
using System.IO;

namespace Ixtarex.Util
{
	/// <summary>
	/// System.IO.File extensions
	/// </summary>
	public static class FileExtensions
	{
		/// <summary>
		/// Opens a binary file, reads the contents of the file into a byte array, and then closes the file.
		/// </summary>
		/// <returns>A byte array containing the contents of the file.</returns>
		/// <param name="path">The file to open for reading.</param>
		public static byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		/// <summary>
		/// Opens a text file, reads all lines of the file, and then closes the file.
		/// </summary>
		/// <returns>A string containing all lines of the file.</returns>
		/// <param name="path">The file to read.</param>
		public static string ReadAllText(string path)
		{
			return File.ReadAllText(path);
		}

		/// <summary>
		/// Reads the lines of a file as IEnumerable<string>.
		/// </summary>
		/// <returns>All the lines of the file.</returns>
		/// <param name="path">The file to read.</param>
		public static IEnumerable<string> ReadAllLines(string path)
		{
			using (StreamReader sr = new StreamReader(path))
			{
				// Peek returns -1 at end of stream, which stops the loop; an empty file yields no
				// lines.
				while (sr.Peek() >= 0)
				{
					yield return sr.ReadLine();
				}
			}
		}

		/// <summary>
		/// Opens a stream to the file.
		/// </summary>
		/// <returns>An stream to read file.</returns>
		/// <param name="path">The file to read.</param>
		public static Stream ReadAsStream(string path)
		{
			// Opens for read only and shares read and write access with others, so it fails if
			// the file is missing.
			return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		/// <summary>
		/// Opens a stream to the file.
		/// </summary>
		/// <returns>An stream to read file.</returns>
		/// <param name="fileName">The file to open.</param>
		/// <param name="fileMode">The open mode</param>
		public static Stream FileStream(string fileName, FileMode fileMode)
		{
			return new FileStream(fileName, fileMode);
		}
	}
}
