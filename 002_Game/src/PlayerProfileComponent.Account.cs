using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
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
		/// Marks a tutorial's side step done, so that it does not start again.
		/// </summary>
		public void SetSideStepDone(string id)
		{
			if (SideStepStatus == null)
				SideStepStatus = new Dictionary<string, int>();
			SideStepStatus[id] = 1;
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
	}
}
