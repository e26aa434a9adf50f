// Stand-in for the maker's aspect library: the aspects a class can ask for.
namespace Ixtarex.Aspects
{
	public enum Aspects
	{
		GPS
	}
}
