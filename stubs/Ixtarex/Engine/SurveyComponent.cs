// Stand-in for the engine runtime's survey component (a web survey the live ops point to), which
// is not rebuilt: it opens the survey's address in the engine's browser.
namespace Ixtarex.Engine
{
	public class SurveyComponent : Component
	{
		public string Url { get; set; }

		public void OpenSurvey(bool displayUrl)
		{
			World?.Browser?.OpenUrl(Url, displayUrl);
		}
	}
}
