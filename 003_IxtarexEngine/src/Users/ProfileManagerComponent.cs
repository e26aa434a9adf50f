namespace Ixtarex.Engine
{
	/// <summary>
	/// Makes the players' profile objects (the world's Profile manager).
	/// </summary>
	[Component("Online Platform/Profile/Profile Manager", false)]
	public class ProfileManagerComponent : ManagerBase
	{
	}
}
