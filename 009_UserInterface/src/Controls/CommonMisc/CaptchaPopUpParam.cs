namespace UserInterface.Controls.CommonMisc
{
	/// <summary>
	/// What a screen pushes CaptchaPopUp with and keeps: SkipTimeInterval asks for a puzzle at once,
	/// and Validated is set by the pop-up once the player has answered it right, so the screen asks
	/// no second time.
	/// </summary>
	public class CaptchaPopUpParam
	{
		public bool SkipTimeInterval { get; set; }

		public bool Validated { get; set; }
	}
}
