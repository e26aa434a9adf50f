using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.FreemiumBar
{
	/// <summary>
	/// A panel at the screen's left edge, over the menus: Show slides it in from off screen, Hide
	/// slides it out again and then hides it. Bounds is the area it covers; its width is how far it
	/// slides.
	/// </summary>
	public class SidePanel : ContainerBase
	{
		private const int SLIDE_TIME = 200;

		public Rectangle Bounds { get; set; }

		public override void Show()
		{
			base.Show();
			X = -Bounds.Width;
			TweenMax.To(this, SLIDE_TIME, new { x = 0f, cancelationToken = _cancellationToken });
		}

		public override void Hide()
		{
			TweenMax.To(this, SLIDE_TIME, new { x = -Bounds.Width, cancelationToken = _cancellationToken, onComplete = new TweenDelegate((tween, param) => base.Hide()) });
		}
	}
}
