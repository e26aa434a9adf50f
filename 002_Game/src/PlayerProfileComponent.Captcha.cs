using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The player's captcha: a new one made and kept on the server, its answer checked once, the
	// record of answers, failures and bans.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The player's captcha record: answers, failures and bans.
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public CaptchaData CaptchaData { get; set; } = new CaptchaData();

		/// <summary>
		/// A new captcha for the player, kept on the server until it is answered; a banned player
		/// gets none while the ban lasts, and none is made while captchas are off.
		/// </summary>
		public async Task<CaptchaResponse> CaptchaRequest(ICaptchaRepository repository, ICaptchaGenerator generator, int maxPuzzleHeroes, bool skipTimeInterval, bool isCaptchaEnabled, bool skipBanCheck)
		{
			{
				var request = this.RemoteRequest(nameof(CaptchaRequest));
				if (request.ShouldInvoke)
				{
					return (CaptchaResponse)await request.InvokeAsync(CancellationToken, repository, generator, maxPuzzleHeroes, skipTimeInterval, isCaptchaEnabled, skipBanCheck);
				}
			}

			var response = new CaptchaResponse { SessionStatus = CaptchaComponent.CaptchaSessionStatus.Valid };
			if (!isCaptchaEnabled)
				return response;
			if (!skipBanCheck && CaptchaData.BannedTime.AddSeconds(CaptchaData.BannedPeriod) > World.GetServerTime())
			{
				response.SessionStatus = CaptchaComponent.CaptchaSessionStatus.Banned;
				return response;
			}

			repository.CleanUp();
			CaptchaResult captcha = generator.GetCaptchaResult(World.GetGlobalComponent<GameDatabase>(), maxPuzzleHeroes);
			repository.Add(new ServerCaptchaResult { Id = captcha.Id, CreatedDate = captcha.CreatedDate, Answer = captcha.Answer });
			response.Captcha = new ClientCaptchaResult { Id = captcha.Id, Question = captcha.Question, Puzzle = captcha.Puzzle };
			CaptchaData.LastTimeIntervalTotalShown++;
			return response;
		}

		/// <summary>
		/// Checks the answer to the captcha, which can be answered once; the record counts the
		/// right and the wrong answers.
		/// </summary>
		public async Task<CaptchaValidationResponse> ValidateAnswerRequest(CancellationToken ct, ICaptchaRepository repository, string id, List<KeyValuePair<string, int>> answer)
		{
			{
				var request = this.RemoteRequest(nameof(ValidateAnswerRequest));
				if (request.ShouldInvoke)
				{
					return (CaptchaValidationResponse)await request.InvokeAsync(ct, repository, id, answer);
				}
			}

			var response = new CaptchaValidationResponse { isValidAnswer = repository.Validate(id, answer) };
			repository.Remove(id);
			if (response.isValidAnswer)
			{
				CaptchaData.LifetimeCorrectAnswers++;
				CaptchaData.FailedAnswers = 0;
			}
			else
			{
				CaptchaData.FailedAnswers++;
			}
			return response;
		}

		/// <summary>
		/// Starts the player's captcha record again.
		/// </summary>
		public void RestCaptcha()
		{
			CaptchaData = new CaptchaData();
		}
	}
}
