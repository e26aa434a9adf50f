namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Why a chat user is reported.
	/// </summary>
	public enum ReportType
	{
		spam,
		abuse,
		other
	}
}
