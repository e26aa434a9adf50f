namespace UserInterface.Controls.ChampionPortraitItem
{
	/// <summary>
	/// A champion of the captcha's puzzle, which the player picks by touching it: a portrait whose
	/// hold opens no preview, so a touch only selects it.
	/// </summary>
	public class ChampionCaptchaPortraitView : ChampionPortraitItem
	{
		public ChampionCaptchaPortraitView() : base()
		{
			IsHoldDisabled = true;
		}
	}
}
