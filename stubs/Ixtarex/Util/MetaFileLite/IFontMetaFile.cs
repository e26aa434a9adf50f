// Stand-in for the engine's font meta files (Ixtarex.Util.MetaFileLite): the characters a font holds.
namespace Ixtarex.Util.MetaFileLite
{
	public interface IFontMetaFile
	{
		bool IsCharInFont(char chr);
	}
}
