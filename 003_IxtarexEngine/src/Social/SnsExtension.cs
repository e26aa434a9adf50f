using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public static class SnsExtension
	{
		/// <summary>
		/// The platform's credential kind of a network's accounts; networks the platform has no
		/// kind for give none.
		/// </summary>
		public static CredentialType ToCredentialType(this Sns sns)
		{
			return sns == Sns.Facebook ? CredentialType.facebook : CredentialType.none;
		}
	}
}
