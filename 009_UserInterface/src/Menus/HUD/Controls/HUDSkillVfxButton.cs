using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A skill button with an effect of its own (the revive button's glow, a skill's unlock):
	/// the effect plays on demand over the button until removed; the button may carry a label.
	/// </summary>
	public class HUDSkillVfxButton : HUDSkillButton
	{
		readonly string _vfxPath;

		VFXBase vfx_button;

		TextBase tf_label;

		public bool IsVfxPlaying => vfx_button != null;

		public HUDSkillVfxButton(HUD hud, string vfxPath) : base(hud)
		{
			_vfxPath = vfxPath;
		}

		/// <summary>
		/// Plays the button's effect, looping, over the button (again from the start if it played).
		/// </summary>
		public void PlayVFX()
		{
			RemoveVfx();
			vfx_button = new VFXBase(_vfxPath) { Name = "vfx_button", Loop = true };
			mc_content.AddChild(vfx_button);
		}

		public void RemoveVfx()
		{
			if (vfx_button == null)
				return;
			vfx_button.Parent?.RemoveChild(vfx_button);
			vfx_button = null;
		}

		/// <summary>
		/// The text under the button, from its string id.
		/// </summary>
		public void SetLabel(string stringId)
		{
			if (tf_label == null)
			{
				tf_label = new TextBase { Name = "tf_label", FontName = "BebasNeue", FontSize = 30, Width = 200f, X = -100f, Y = 80f };
				mc_content.AddChild(tf_label);
			}
			tf_label.StringID = stringId;
		}
	}
}
