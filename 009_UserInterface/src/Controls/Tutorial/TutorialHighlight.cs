using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.Tutorial
{
	/// <summary>
	/// The pulse that draws the eye to a spot: a glow centred on the highlight's position that
	/// grows and fades back and forth while shown. Show restarts the pulse, Hide stops and hides it.
	/// </summary>
	public class TutorialHighlight : Sprite
	{
		private BitmapBase mc_glow;
		private Tween tween_pulse;

		public TutorialHighlight()
		{
			MouseEnabled = false;
			MouseChildren = false;
			mc_glow = new BitmapBase(menuTutorial.tutorial_glow);
			mc_glow.Name = "mc_glow";
			mc_glow.Center();
			AddChild(mc_glow);
			Visible = false;
		}

		public void Show()
		{
			tween_pulse?.Kill();
			Visible = true;
			Alpha = 1f;
			ScaleX = ScaleY = 1f;
			tween_pulse = Tween.To(this, 600f, new { ScaleX = 1.2f, ScaleY = 1.2f, Alpha = 0.4f, repeat = -1, yoyo = true });
		}

		public void Hide()
		{
			tween_pulse?.Kill();
			tween_pulse = null;
			Visible = false;
		}
	}
}
