using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A user as chat and walls show them.
	/// </summary>
	public class ChatUser
	{
		public ChatUser()
		{
		}

		public ChatUser(Credential credential, string name)
		{
			Credential = credential;
			Name = name;
		}

		[JsonProperty("credential")]
		public Credential Credential { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }
	}
}
