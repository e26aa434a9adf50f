namespace Ixtarex.Engine
{
	/// <summary>
	/// A user component that holds the player's CRM data (the profile).
	/// </summary>
	public interface ICrmStandardDataProvider
	{
		CrmStandardData CrmStandardData { get; }
	}
}
