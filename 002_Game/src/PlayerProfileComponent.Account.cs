using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.DataApi;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	// The player's account: its name and details (age gating), its profile's id, language and
	// datacenter, the server's time, what the client is to read again, the profile's release and
	// reset, a PTR profile switch, the standard data service.
	public partial class PlayerProfileComponent
	{
		public class ChangePlayerNameResponse : TransactionResponse<ChangePlayerNameResponse.ResultStatus>
		{
			public enum ResultStatus
			{
				SUCCEED,
				FAILED_EMPTY,
				FAILED_INAPPROPRIATE,
			}
		}

		/// <summary>
		/// Renames the player: a name of blanks is refused, and so is one that the profanity
		/// filter finds bad words in; the tutorial's renaming (duringTutorial) then lets the
		/// tutorial go on. callback hears the answer; a request that fails on its way answers
		/// ERROR (a timeout).
		/// </summary>
		public void ChangePlayername(string playerName, bool duringTutorial, Action<ChangePlayerNameResponse> callback)
		{
			ChangePlayernameAsync(World.CancellationToken, playerName, duringTutorial, callback).FireAndForgetTask();
		}

		async Task ChangePlayernameAsync(CancellationToken ct, string playerName, bool duringTutorial, Action<ChangePlayerNameResponse> callback)
		{
			ChangePlayerNameResponse response;
			try
			{
				response = await ChangePlayernameRequest(ct, playerName, duringTutorial);
			}
			catch (Exception e)
			{
				response = new ChangePlayerNameResponse { ErrorMessage = e.Message };
				response.SetTimeout();
			}
			callback?.Invoke(response);
		}

		public async Task<ChangePlayerNameResponse> ChangePlayernameRequest(CancellationToken ct, string playerName, bool duringTutorial)
		{
			var request = MakeRemote(ct, true, nameof(ChangePlayernameRequest));
			if (request.ShouldInvoke)
			{
				return (ChangePlayerNameResponse)await request.InvokeAsync(ct, playerName, duringTutorial);
			}

			var response = new ChangePlayerNameResponse();
			string name = playerName?.Trim();
			if (string.IsNullOrEmpty(name))
			{
				response.SubStatus = ChangePlayerNameResponse.ResultStatus.FAILED_EMPTY;
				return response;
			}
			ProfanityService profanity = Session?.GetService<ProfanityService>();
			if (profanity != null)
			{
				StandardProfile profile = await Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
				FilteredMessage filtered = await profanity.FilterMessage(profile?.Language ?? "en", name, ct);
				if (filtered.HasBadWords)
				{
					response.SubStatus = ChangePlayerNameResponse.ResultStatus.FAILED_INAPPROPRIATE;
					return response;
				}
			}
			PlayerName = name;
			if (duringTutorial)
			{
				World.GetGlobalComponent<TutorialComponent>()?.CheckTransactionSafe(this);
			}
			response.SubStatus = ChangePlayerNameResponse.ResultStatus.SUCCEED;
			await PostTransaction(ct);
			return response;
		}

		/// <summary>
		/// Keeps the player's details (age, birth date, gender, country, age gating): refused
		/// without details, and for a birth date to come (WrongYear).
		/// </summary>
		public void SetUserDetails(UserDetails details, Action<SetUserDetailsResponse> callback)
		{
			SetUserDetailsAsync(World.CancellationToken, details, callback).FireAndForgetTask();
		}

		async Task SetUserDetailsAsync(CancellationToken ct, UserDetails details, Action<SetUserDetailsResponse> callback)
		{
			SetUserDetailsResponse response;
			try
			{
				response = await SetUserDetailsRequest(ct, details);
			}
			catch (Exception e)
			{
				response = new SetUserDetailsResponse { ErrorMessage = e.Message };
				response.SetTimeout();
			}
			callback?.Invoke(response);
		}

		public async Task<SetUserDetailsResponse> SetUserDetailsRequest(CancellationToken ct, UserDetails details)
		{
			var request = MakeRemote(ct, true, nameof(SetUserDetailsRequest));
			if (request.ShouldInvoke)
			{
				return (SetUserDetailsResponse)await request.InvokeAsync(ct, details);
			}

			var response = new SetUserDetailsResponse();
			if (details == null)
				return response;
			if (details.Birthdate != DateTime.MinValue && details.Birthdate.Year > GetServerTime().Year)
			{
				response.SetUserDetailsResult = SetUserDetailsResultType.WrongYear;
				return response;
			}
			// The details given are the player's age gating answered.
			details.IsAgeGatingDone = true;
			MyUserDetails = details;
			response.SetUserDetailsResult = SetUserDetailsResultType.Success;
			await PostTransaction(ct);
			return response;
		}

		/// <summary>
		/// The profile's id among the profiles a message may be addressed to ("toProfileId"); -1, as
		/// a message that names none reads, when the profile has none of its own.
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public long ProfileId { get; set; } = -1;

		/// <summary>
		/// The language the player plays in: the world's, which the server sets from the player's
		/// choice (GameLocalizationComponent.SetLanguageOnServer).
		/// </summary>
		public LanguageInfo ProfileLanguage => World.Localization?.Language;

		/// <summary>
		/// The server's time in seconds (since 1970), as the invitations' times are counted.
		/// </summary>
		public double GetCurrentTime()
		{
			return (GetServerTime() - DateTime.UnixEpoch).TotalSeconds;
		}

		/// <summary>
		/// What the client should read again from the server (set by the server, read by the UI).
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public RefreshProfileState RefreshState { get; set; }

		/// <summary>
		/// The results of the tournaments' matches the player has still to hear about.
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public List<MatchResultAwareness> MatchResultAwarenesses { get; set; } = new List<MatchResultAwareness>();

		public MatchResultAwareness GetMatchResultAwarenessByTournamentMatchId(string matchId)
		{
			return MatchResultAwarenesses.FirstOrDefault(x => x.MatchId == matchId);
		}

		public void RemoveMatchResultAwareness(MatchResultAwareness match)
		{
			MatchResultAwarenesses.Remove(match);
		}

		// The language of the texts that the profile sends (its device's language).
		private string GetLanguage()
		{
			return World?.Localization?.Language?.LanguageCode ?? Ixtarex.Engine.LanguageInfo.English.LanguageCode;
		}

		/// <summary>
		/// The datacenter the server moved the player's account to (none: unchanged); the client
		/// switches to it when the value arrives.
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public string ChangeDatacenter { get; set; }

		// The profile's listeners (the messaging session) switch the platform to the datacenter
		// and confirm the change to the server.
		Task SetDatacenterAndNotifyUser(string datacenter)
		{
			if (!string.IsNullOrEmpty(datacenter))
				ProfileResetEvent?.Invoke(this, datacenter);
			return Task.CompletedTask;
		}

		public bool IsAgeGatingDone()
		{
			return MyUserDetails?.IsAgeGatingDone ?? false;
		}

		/// <summary>
		/// Raised when the profile stops being the player's (it is released).
		/// </summary>
		public event EventHandler Uninitialized;

		/// <summary>
		/// Raised when the profile is reset, with the datacenter it now belongs to (none: unchanged).
		/// </summary>
		public event EventHandler<string> ProfileResetEvent;

		// The PTR profile with this alias and private alias is taken on at the client's next
		// start; fails when the server finds no such profile.
		async Task<UserInterfaceRequestResponse> SwitchPtrProfileRequest(string alias, string privateAlias)
		{
			var response = new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			await PtruSwitchProfileOnClientRestart(alias, privateAlias, x => response = x);
			return response;
		}

		// The player's account on the standard data service; null until it is known.
		[TemplateIgnore(true)]
		public string AccountId { get; set; }

		[TemplateIgnore(true)]
		public StandardDataApiService StandardDataApiService { get; } = new StandardDataApiService();

		// A developer's replacement of the standard data service's data; null when there is none.
		public StandardDataApiSwindleMock GetStandardDataApiServiceSwindleMock()
		{
			return StandardDataApiService.SwindleMock;
		}

		// A new random id made on this device, for a request that needs an account id before the
		// account is known.
		static string GetLocalRandomUuid()
		{
			return Guid.NewGuid().ToString();
		}

		// The standard data service's tables that the arena's maintenance is read from; it is not
		// kept per account, so the list is the same with or without one.
		static List<string> GetTableNames(bool hasAccount)
		{
			return new List<string> { nameof(ArenaMaintenanceInfo.Maintenance) };
		}
	}
}
