namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Gives listeners of the session's alerts.
	/// </summary>
	public class AlertService : Service
	{
		public AlertListener GetAlert()
		{
			return new AlertListener(Session);
		}
	}
}
