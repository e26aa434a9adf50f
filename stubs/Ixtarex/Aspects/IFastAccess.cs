// Stand-in for the maker's aspect library: a class whose members are read and written by token.
namespace Ixtarex.Aspects
{
	public interface IFastAccess
	{
		void SetFastValue(int token, int level, object value);
		object GetFastValue(int token, int level);
	}
}
