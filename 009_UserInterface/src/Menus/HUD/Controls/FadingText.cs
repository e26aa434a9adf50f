using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A text that shows a message, then fades out (the HUD's skill errors).
	/// </summary>
	public class FadingText : TextBase
	{
		const int ShowMilliseconds = 1500;
		const int FadeMilliseconds = 500;

		TweenLite tween_fade;

		public void DisplayStringID(string stringId)
		{
			tween_fade?.Kill();
			StringID = stringId;
			Alpha = 1f;
			Visible = true;
			tween_fade = TweenLite.To(this, FadeMilliseconds, new TweenLiteArgs { alpha = 0f, delay = ShowMilliseconds, onComplete = FadeCompleteHandler });
		}

		void FadeCompleteHandler(ITween tween, object param)
		{
			tween_fade = null;
			Visible = false;
		}
	}
}
