/*
 * Empty classes whose only content is a value-type or reference-type constraint on T.
 */
namespace Ixtarex.Util
{
	public class RequireStruct<T> where T : struct
	{
	}

	public class RequireClass<T> where T : class
	{
	}
}
