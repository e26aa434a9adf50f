namespace Tracking
{
	/// <summary>
	/// Marks the tracking module; the launcher looks for its OnInitialize.
	/// </summary>
	public class TrackingDll
	{
	}
}
