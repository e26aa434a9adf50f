namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The kind of account a credential names; the name is the prefix of the credential's text.
	/// </summary>
	public enum CredentialType
	{
		none,
		fed_id,
		anonymous,
		facebook,
		game_server
	}
}
