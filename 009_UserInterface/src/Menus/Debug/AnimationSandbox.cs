/*
 * Debug menu with a see-through background that, on each focus gain, sets the animation bridge to
 * the Gacha room and spawns one character in slot 0, removing it again on focus loss.
 */
namespace UserInterface.Menus.Debug
{
	using Bridges.Animation;
	using Components;
	using UserInterface.Controls.Background;
	using System;
	using Game;
	using Ixtarex.Aspects;

	public class AnimationSandbox : MenuBase
	{
		public AnimationSandbox()
		{
			this.BackgroundType = BackgroundType.SeeThrough;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			this.Root.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.Gacha, true);
			this.Root.GetBridge<AnimationBridge>().SpawnCharacterAt("crowhag_fire_awk", 0, messageToSend: MorphemeMessage.EMOTE_READY);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);

			// Slot 0 matches the slot used by SpawnCharacterAt in OnFocusIn.
			this.Root.GetBridge<AnimationBridge>().UnspawnCharacterAt(0);
		}
	}
}
