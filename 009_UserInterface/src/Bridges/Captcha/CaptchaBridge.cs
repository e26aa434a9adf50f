/*
 * Gives the UI awaitable, cancellable access to the world's CaptchaComponent, both for fetching a
 * captcha for a profile and for validating an answer against a captcha id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace UserInterface.Bridges.Captcha
{
	public class CaptchaBridge : Bridge
	{
		private CaptchaComponent _captchaComponent;

		public CaptchaBridge(RootManager root) : base(root)
		{
			// Resolved once here; both task methods reuse this instance.
			_captchaComponent = root.Stage.World.GetGlobalComponent<CaptchaComponent>();
		}
		
		public override void Destroy()
		{
			base.Destroy();
		}

		public async Task<CaptchaResponse> GetCaptcha(CancellationToken ct, PlayerProfileComponent profile, bool skipTimeInterval = false)
		{
			// skipTimeInterval is passed through unchanged to the component.
			return await _captchaComponent.GetCaptchaTask(ct, profile, skipTimeInterval);
		}
		
		public async Task<CaptchaValidationResponse> ValidateAnswer(CancellationToken ct, PlayerProfileComponent profile, string id, List<KeyValuePair<string, int>> answer)
		{
			return await _captchaComponent.ValidateAnswerTask(ct, profile, id, answer);
		}
	}
}
