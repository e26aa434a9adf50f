// Stand-in for the maker's aspect library: the access levels a woven member is given.
namespace Ixtarex.Aspects
{
	public enum GFAccessLevel
	{
		PUBLIC,
		PROTECTED,
		ASPECT,
		ASPECTPUBLIC
	}
}
