namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's friends and social requests: the user component the social manager makes for
	/// each player.
	/// </summary>
	public class SocialComponent : SocialBaseComponent
	{
		/// <summary>
		/// A friend on a social network: its name and its credential there.
		/// </summary>
		public class Friend
		{
			public Friend(string name, Ixtarex.OnlinePlatform.Credential credential)
			{
				Name = name;
				Credential = credential;
			}

			public string Name { get; private set; }

			public Ixtarex.OnlinePlatform.Credential Credential { get; private set; }
		}
	}
}
