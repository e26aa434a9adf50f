// Stand-in for the maker's aspect library: the names its fast-access build step injects.
namespace Ixtarex.Aspects
{
	public static class FastAccessToken
	{
		public const string INJECTED_TYPE_FULLNAME = "Ixtarex.Aspects.IFastAccess";
	}
}
