// Stand-in for the device's compliance library (a country's real-name, parental-consent and play-time checks, answered by the maker's compliance server): it knows no country's rules, so every country is unrestricted; it keeps what it is told and answers on the world's next frame, as the server's answer comes.
using System;

namespace Ixtarex.Engine
{
	public partial class CompliancyComponent
	{
		public enum RESTRICTION
		{
			UNRESTRICTED,
			USE_EXISTING_FLOW,
			RESTRICTED_WITH_REGISTRATION_REQUIRED_OPTIONAL,
			CHINA_CROSSDOMAIN_CROSSDSP_REGDISCLAIMER,
			CHINA_CROSSDOMAIN_CROSSDSP_REG_REALINFO_OPTIONAL_OR_GUEST,
			CHINA_CROSSDOMAIN_CROSSDSP_REG_PARENTAL_APPROV_OPTIONAL_OR_GUEST,
			HAS_PARENTAL_CONSENT,
			OLD_FILLIN_AGEGATING_PLAYER_CANMAKEPURCHASES,
		}

		public enum PRIORCONSENT
		{
			NO,
			YES,
		}

		public enum GENDER
		{
			NOT_SPECIFIED,
			MALE,
			FEMALE,
		}

		int age;
		GENDER gender;

		public event EventHandler<CompliancyEventArgs> RestrictionsReceived;
		public event EventHandler<CompliancyEventArgs> ResetAgeEventReceived;
		public event EventHandler<CompliancyEventArgs> RegisterResultReceived;
		public event EventHandler<CompliancyEventArgs> ParentalConsentResultReceived;
		public event EventHandler<CompliancyEventArgs> CheckParentalConsentResultReceived;
		public event Action TimeCheckingTimer;

		public bool IsRestrictionsUpdated { get; private set; }
		public bool IsRegistrationSkipped { get; set; }
		public bool IsAccessForbidden => false;
		public bool HasDailyTimeLimit => false;

		// The library starts for the player's country (empty while the player's age gating is not done).
		public bool InitCompliancyLib(string countryCode) => true;

		// No rule is known for any country: the answer, on the next frame, is "unrestricted".
		public CompliancyErrors RequestRestrictions(PRIORCONSENT priorConsent = PRIORCONSENT.NO)
		{
			World.Context.Post(x =>
			{
				IsRestrictionsUpdated = true;
				RestrictionsReceived?.Invoke(this, new CompliancyEventArgs(CompliancyErrors.NONE, "{}"));
			}, null);
			return CompliancyErrors.NONE;
		}

		// The player's age and gender: with no rule to meet, the player is registered.
		public CompliancyErrors RequestRestrictions(int age, GENDER gender)
		{
			this.age = age;
			this.gender = gender;
			IsRegistrationDone = true;
			return RequestRestrictions();
		}

		public RESTRICTION? GetCurrentRegistrationRestriction() => IsRestrictionsUpdated ? RESTRICTION.UNRESTRICTED : null;

		public bool HasRestriction(RESTRICTION restriction) => GetCurrentRegistrationRestriction() == restriction;

		public CompliancyErrors GetPlayTimeLeftState() => CompliancyErrors.NONE;

		// The guest's play time used, in seconds, as a debug command sets it (the stand-in keeps it).
		int guestSecondsPlayed;

		public void OverrideGuestModeTimeLeft(int secondsPlayed) => guestSecondsPlayed = secondsPlayed;

		// Forgets today's play time kept in the library's cache (a debug command; the day starts over).
		public void ResetDailyTimeSpentFromCache() => guestSecondsPlayed = 0;

		public int GetAge() => age;

		public string GetGenderAsString() => gender == GENDER.NOT_SPECIFIED ? "unspecified" : gender.ToString().ToLower();

		public CompliancyErrors RegisterUnsafe(string name, string phone, string nationalID)
		{
			CompliancyErrors error = string.IsNullOrEmpty(name) ? CompliancyErrors.INVALID_NAME
				: string.IsNullOrEmpty(phone) ? CompliancyErrors.INVALID_PHONE
				: string.IsNullOrEmpty(nationalID) ? CompliancyErrors.INVALID_NATIONAL_ID : CompliancyErrors.NONE;
			if (error != CompliancyErrors.NONE)
				return error;
			IsRegistrationDone = true;
			RegisterResultReceived?.Invoke(this, new CompliancyEventArgs(CompliancyErrors.NONE, "{}"));
			return error;
		}

		// No parent can answer here: the request goes out and stays unanswered.
		public CompliancyErrors RequestParentalConsentUnsafe(string name, string phone)
		{
			ParentalConsentResultReceived?.Invoke(this, new CompliancyEventArgs(CompliancyErrors.NONE, "{}"));
			return CompliancyErrors.NONE;
		}

		public CompliancyErrors CheckParentalConsent()
		{
			CheckParentalConsentResultReceived?.Invoke(this, new CompliancyEventArgs(CompliancyErrors.PARENTAL_CONSENT_REQUIRED, "{}"));
			return CompliancyErrors.NONE;
		}
	}
}
