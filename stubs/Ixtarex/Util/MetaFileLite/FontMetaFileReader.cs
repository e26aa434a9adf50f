// Stand-in for the engine's font meta files (Ixtarex.Util.MetaFileLite): reads a font's meta file,
// here a plain list of 16-bit character codes in the given byte order.
using System.Collections.Generic;
using System.IO;
using Ixtarex.Util.FileSharing;

namespace Ixtarex.Util.MetaFileLite
{
	public class FontMetaFileReader
	{
		class FontMetaFile : IFontMetaFile
		{
			public readonly HashSet<char> Chars = new HashSet<char>();

			public bool IsCharInFont(char chr) => Chars.Contains(chr);
		}

		public IFontMetaFile ReadFile(Stream stream, Endianess endianess)
		{
			FontMetaFile file = new FontMetaFile();
			byte[] pair = new byte[2];
			while (stream.Read(pair, 0, 2) == 2)
				file.Chars.Add(endianess == Endianess.Little ? (char)(pair[0] | pair[1] << 8) : (char)(pair[1] | pair[0] << 8));
			return file;
		}
	}
}
