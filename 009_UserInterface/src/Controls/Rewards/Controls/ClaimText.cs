using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards.Controls
{
	/// <summary>
	/// The "claimed" stamp laid over a calendar's reward, centred on its position; Animate stamps
	/// it down from twice its size.
	/// </summary>
	public class ClaimText : Sprite
	{
		private TextBase tf_claim;

		public ClaimText()
		{
			MouseEnabled = false;
			MouseChildren = false;
			tf_claim = new TextBase();
			tf_claim.Name = "tf_claim";
			tf_claim.Width = 400f;
			tf_claim.X = -200f;
			tf_claim.FontName = "BebasNeue";
			tf_claim.FontSize = 60;
			tf_claim.TextColor = 0xEAECF6;
			tf_claim.Align = TextFormatAlign.CENTER;
			tf_claim.VAlign = TextFormatVAlign.CENTER;
			tf_claim.StringID = "menu.daily_reward_claimed";
			AddChild(tf_claim);
		}

		public void Animate()
		{
			ScaleX = ScaleY = 2f;
			Alpha = 0f;
			TweenMax.To(this, 300, new { scaleX = 1f, scaleY = 1f, alpha = 1f });
		}
	}
}
