namespace Game
{
	/// <summary>
	/// A kind of daily notification: its key (a notification's key starts with it) and its text.
	/// </summary>
	public class TempNotificationData
	{
		public TempNotificationData(string key, string locKey)
		{
			Key = key;
			LocKey = locKey;
		}

		public string Key { get; private set; }

		public string LocKey { get; private set; }
	}
}
