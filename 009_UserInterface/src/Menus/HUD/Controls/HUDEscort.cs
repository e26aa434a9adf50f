using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The objectives' frame with the escorted hero's portrait and health (and shield) bar.
	/// </summary>
	public class HUDEscort : HUDObjectives
	{
		const float BarWidth = 200f;

		string _heroID;

		ImageLoaderBase mc_portrait;

		BitmapBase mc_healthBar;

		BitmapBase mc_shieldBar;

		public HUDEscort()
		{
			mc_portrait = new ImageLoaderBase(80f, 80f) { Name = "mc_portrait", X = -100f };
			mc_content.AddChild(mc_portrait);
			mc_shieldBar = new BitmapBase(menuHUD.hud_lifeBar_shield) { Name = "mc_shieldBar", Y = 90f };
			mc_content.AddChild(mc_shieldBar);
			mc_healthBar = new BitmapBase(menuHUD.hud_bar_life_green) { Name = "mc_healthBar", Y = 90f };
			mc_content.AddChild(mc_healthBar);
		}

		public string HeroID
		{
			get { return _heroID; }
			set
			{
				if (_heroID == value)
					return;
				_heroID = value;
				mc_portrait.ImagePath = "heroPortraits/" + value + ".png";
			}
		}

		/// <summary>
		/// Health and shield as ratios of their sum's maximum: the shield follows the health.
		/// </summary>
		public void UpdateHealth(float healthPercent, float shieldPercent)
		{
			mc_healthBar.Bitmap.ScaleX = healthPercent;
			mc_shieldBar.Bitmap.ScaleX = healthPercent + shieldPercent;
		}
	}
}
