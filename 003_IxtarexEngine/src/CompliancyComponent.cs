namespace Ixtarex.Engine
{
	/// <summary>
	/// The checks a country's law asks of a player (real name, parental consent, play time), and
	/// what their answers can be.
	/// </summary>
	[Component("Online Platform/Business/Compliancy", false)]
	public partial class CompliancyComponent : Component
	{
		/// <summary>Whether the player went through the registration the law asks for.</summary>
		public bool IsRegistrationDone { get; set; }

		public enum CompliancyErrors
		{
			NONE,
			INVALID_NAME,
			INVALID_NATIONAL_ID,
			INVALID_PHONE,
			INVALID_PARENT_NAME,
			INVALID_PARENT_PHONE,
			INVALID_PARENT_DATA,
			PARENTAL_CONSENT_REQUIRED,
			USER_HAS_NO_TIME_LEFT,
		}
	}
}
