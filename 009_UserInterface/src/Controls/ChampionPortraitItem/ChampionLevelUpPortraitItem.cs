using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;

namespace UserInterface.Controls.ChampionPortraitItem
{
	/// <summary>
	/// A champion's portrait that plays the level-up effect over itself (the power-up result and
	/// the victory rewards); each PlayLevelUpVFX starts it again from the beginning.
	/// </summary>
	public class ChampionLevelUpPortraitItem : ChampionPortraitItem
	{
		private const string LevelUpVfx = "3d/VFX/menus/levelup/vfx_menus_level_up.bdae";

		private VFXBase vfx_levelUp;

		public VFXManager VfxManager { get; set; }

		public ChampionLevelUpPortraitItem() : base()
		{
		}

		public void PlayLevelUpVFX()
		{
			if (vfx_levelUp != null)
			{
				vfx_levelUp.ReleaseVFX();
				RemoveChild(vfx_levelUp);
			}
			vfx_levelUp = new VFXBase(LevelUpVfx);
			vfx_levelUp.Name = "vfx_levelUp";
			vfx_levelUp.X = BoundsRect.X + BoundsRect.Width * 0.5f;
			vfx_levelUp.Y = BoundsRect.Y + BoundsRect.Height * 0.5f;
			vfx_levelUp.UniformScale = 100f;
			AddChild(vfx_levelUp);
		}

		/// <summary>
		/// Plays an effect of the manager (a passed one replaces VfxManager) in parent, kept until
		/// released to it. With no manager nothing plays and null is returned.
		/// </summary>
		public VFX PlayVFX(string filename, WorldDisplay parent, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			VfxManager = vfxManager ?? VfxManager;
			if (VfxManager == null)
				return null;
			VFX vfx = VfxManager.GetInstance(filename, VFXManager.ReleaseMode.ManualDelete);
			vfx.X = posX;
			vfx.Y = posY;
			vfx.UniformScale = scale;
			vfx.RotationX = rotationX;
			vfx.RotationY = rotationY;
			vfx.Visible = true;
			parent?.AddChild(vfx);
			return vfx;
		}
	}
}
