// Stand-in for the engine runtime's in-game web browser, which is not rebuilt: it is never shown;
// it keeps the last address it was asked to open and hands its pages to the menus' in-game browser.
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class BrowserComponent : Component
	{
		public bool IsInGameBrowserDisplayed { get; set; }

		// The news the in-game browser holds that the player has not opened yet (none here: no feed).
		public int NumberOfUnreadNews { get; set; }

		public string LastUrl { get; private set; }

		/// <summary>
		/// The last site opened outside the game.
		/// </summary>
		public static string LastWebSite { get; private set; }

		public void OpenUrl(string url, bool external)
		{
			LastUrl = url;
		}

		public static void OpenWebSite(string url)
		{
			LastWebSite = url;
		}

		public void ShowGameUpdate()
		{
			MenuManager.IGBShowGameUpdate();
		}

		// The store's own review prompt is the host's: none can be shown here.
		public bool CanShowNativeReviewPrompt() => false;

		public void ShowNativeReviewPrompt()
		{
		}

		/// <summary>The game's rating page, in the in-game browser.</summary>
		public void ShowGameReview()
		{
			MenuManager.IGBShowRating();
		}

		// The legal pages, in the in-game browser.
		public void ShowPrivacyPolicy()
		{
			MenuManager.IGBShowPrivacyPolicy();
		}

		public void ShowEULA()
		{
			MenuManager.IGBShowEula();
		}

		public void ShowTermsOfUse()
		{
			MenuManager.IGBShowEula();
		}

		public void ShowCookiesPolicy()
		{
			MenuManager.IGBShowPrivacyPolicy();
		}

		public void ShowMaintenanceNotice()
		{
			MenuManager.IGBShowNews();
		}

		public void ShowCoolBlueHelp()
		{
			MenuManager.IGBShowCustomerCare(0);
		}

		public Task ShowCustomerCareWithBanType(CancellationToken ct)
		{
			MenuManager.IGBShowCustomerCare(1);
			return Task.CompletedTask;
		}

		public JObject LastGroupPlayInvite { get; private set; }

		public void ShowGroupPlayInviteMessage(CancellationToken ct, JObject messageData, float seconds)
		{
			LastGroupPlayInvite = messageData;
		}
	}
}
