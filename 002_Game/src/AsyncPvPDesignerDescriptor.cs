using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The editor's designer of AsyncPvPComponent; it has nothing beyond the generic one.
	/// </summary>
	public class AsyncPvPDesignerDescriptor : GenericDesignerDescriptor<AsyncPvPComponent>
	{
	}
}
