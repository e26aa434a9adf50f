using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// An account's federation id and the credentials linked to it.
	/// </summary>
	public class AccountInfo
	{
		public AccountInfo(IReadOnlyList<Credential> credentials, Credential fedId)
		{
			Credentials = credentials;
			FedId = fedId;
		}

		public IReadOnlyList<Credential> Credentials { get; private set; }
		public Credential FedId { get; private set; }
	}
}
