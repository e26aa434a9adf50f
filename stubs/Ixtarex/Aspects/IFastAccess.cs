// Stand-in for the maker's aspect library: a class whose members are read and written by token.
// A class that declares it without a woven table of its own reaches no member: every token is
// unknown.
namespace Ixtarex.Aspects
{
	public interface IFastAccess
	{
		void SetFastValue(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		object GetFastValue(int token, int level)
		{
			throw new FastAccessException(token);
		}
	}
}
