/*
 * Shows a kill notice: the killer and victim portraits 200 units apart, each with a thin bar below
 * that marks the player's side. RefreshData sets both images and both bars. PlayAnimation pops the
 * item in from half size.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// One kill notice of the MOBA HUD: the killer's and the victim's portraits side by side, the
	/// player's own side marked; it pops in when shown.
	/// </summary>
	class MobaHUDKillNotificationItem : Sprite
	{
		private ImageLoaderBase mc_killer;
		private ImageLoaderBase mc_victim;
		private Sprite mc_killerIsPlayer;
		private Sprite mc_victimIsPlayer;

		public VFXManager VfxManager { get; set; }

		public MobaHUDKillNotificationItem()
		{
			mc_killer = new ImageLoaderBase(120f, 120f);
			mc_killer.Name = "mc_killer";
			AddChild(mc_killer);
			mc_victim = new ImageLoaderBase(120f, 120f);
			mc_victim.Name = "mc_victim";
			mc_victim.X = 200f;
			AddChild(mc_victim);
			// Both bars are drawn once here; RefreshData only toggles their visibility.
			mc_killerIsPlayer = Draw.DrawRectangle(0f, 125f, 120f, 8f, 0x3C9DFF);
			mc_killerIsPlayer.Name = "mc_killerIsPlayer";
			AddChild(mc_killerIsPlayer);
			mc_victimIsPlayer = Draw.DrawRectangle(200f, 125f, 120f, 8f, 0x3C9DFF);
			mc_victimIsPlayer.Name = "mc_victimIsPlayer";
			AddChild(mc_victimIsPlayer);
		}

		public void RefreshData(CharacterComponent killerCharacter, CharacterComponent victimCharacter, bool killerIsPlayer, bool victimIsPlayer)
		{
			// A null character or HeroID gives an empty path. Otherwise the path is heroPortraits/
			// plus the id plus .png, so hero 12 loads heroPortraits/12.png.
			mc_killer.ImagePath = killerCharacter?.HeroID == null ? "" : "heroPortraits/" + killerCharacter.HeroID + ".png";
			mc_victim.ImagePath = victimCharacter?.HeroID == null ? "" : "heroPortraits/" + victimCharacter.HeroID + ".png";
			mc_killerIsPlayer.Visible = killerIsPlayer;
			mc_victimIsPlayer.Visible = victimIsPlayer;
		}

		public void PlayAnimation()
		{
			// Scale is set to 0.5 first, so each call starts from half size and tweens to full
			// size over 150.
			ScaleX = ScaleY = 0.5f;
			TweenLite.To(this, 150, new TweenLiteArgs(scaleX: 1f, scaleY: 1f));
		}
	}
}
