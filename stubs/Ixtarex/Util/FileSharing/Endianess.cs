// Stand-in for the engine's file utilities (Ixtarex.Util.FileSharing): the byte order of a file.
namespace Ixtarex.Util.FileSharing
{
	public enum Endianess
	{
		Little,
		Big,
	}
}
