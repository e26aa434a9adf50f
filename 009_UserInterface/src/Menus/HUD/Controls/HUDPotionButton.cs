/*
 * Draws the potion button's state from four values: each setter stores its value and calls
 * Refresh, which rebuilds every visual from all fields at once, so the order in which they are set
 * does not matter. After construction, exactly one of the lit and dark icons is visible at any
 * time.
 */
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The health potion's button: the potions left, the cooldown's seconds while it runs, and a
	/// lit icon when a potion can be drunk (some champion wounded, one left, no cooldown).
	/// </summary>
	public class HUDPotionButton : SimpleButton
	{
		int _quantity;

		int _cooldown;

		bool _isInCooldown;

		bool _isSomeoneWounded;

		BitmapBase mc_iconOn;

		BitmapBase mc_iconOff;

		TextBase tf_quantity;

		TextBase tf_cooldown;

		public HUDPotionButton() : base(menuHUD.hud_potion_background, true)
		{
			mc_iconOff = new BitmapBase(menuHUD.hud_icon_potion_off) { Name = "mc_iconOff" };
			mc_iconOff.Center();
			mc_content.AddChild(mc_iconOff);
			mc_iconOn = new BitmapBase(menuHUD.hud_icon_potion_on) { Name = "mc_iconOn" };
			mc_iconOn.Center();
			mc_content.AddChild(mc_iconOn);
			tf_quantity = new TextBase { Name = "tf_quantity", FontName = "BebasNeue", FontSize = 30, Width = 60f, X = 20f, Y = 20f };
			mc_content.AddChild(tf_quantity);
			tf_cooldown = new TextBase { Name = "tf_cooldown", FontName = "BebasNeue", FontSize = 40, Width = 100f, X = -50f, Y = -25f, Visible = false };
			mc_content.AddChild(tf_cooldown);
			Refresh();
		}

		public int Quantity
		{
			get { return _quantity; }
			set { _quantity = value; Refresh(); }
		}

		// Seconds left of the cooldown.
		public int Cooldown
		{
			get { return _cooldown; }
			set { _cooldown = value; Refresh(); }
		}

		public bool IsInCooldown
		{
			get { return _isInCooldown; }
			set { _isInCooldown = value; Refresh(); }
		}

		public bool IsSomeoneWounded
		{
			get { return _isSomeoneWounded; }
			set { _isSomeoneWounded = value; Refresh(); }
		}

		void Refresh()
		{
			// Usable needs all three: with 2 potions, no cooldown and someone wounded the lit icon
			// shows; no potions, a running cooldown or nobody wounded dims it.
			bool usable = _quantity > 0 && !_isInCooldown && _isSomeoneWounded;
			mc_iconOn.Visible = usable;
			mc_iconOff.Visible = !usable;
			tf_quantity.Text = _quantity.ToString();
			// The seconds text is rewritten even while hidden, so setting Cooldown before
			// IsInCooldown shows the right number as soon as it appears.
			tf_cooldown.Visible = _isInCooldown;
			tf_cooldown.Text = _cooldown.ToString();
		}
	}
}
