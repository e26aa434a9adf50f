/*
 * A button showing one portrait image, which falls back to the default portrait when no champion
 * is set. Init subscribes the hold and tap handlers and Destroy removes them. Each handler checks
 * its flag and, when a champion is set, pushes the champion preview onto the root's menu stack.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;

namespace UserInterface.Controls.ChampionPortraitItem
{
	/// <summary>
	/// A bare champion portrait: the portrait image only (a champion's, or any image set on
	/// AssetPortrait). With UseTouchHold a hold opens the champion's preview, with UseTouchTap a tap
	/// does too.
	/// </summary>
	public class ChampionPortraitBase : ButtonBase
	{
		private ChampionVO _championVO;

		public BitmapBase AssetPortrait { get; private set; }

		public bool UseTouchHold { get; set; }

		public bool UseTouchTap { get; set; }

		public ChampionVO ChampionVO
		{
			get { return _championVO; }
			set
			{
				_championVO = value;
				// Setting null restores the default portrait instead of leaving the last
				// champion's image.
				AssetPortrait.Img = _championVO != null ? _championVO.Portrait : Assets._loaded.portrait_default;
			}
		}

		public ChampionPortraitBase()
		{
			AssetPortrait = new BitmapBase(Assets._loaded.portrait_default);
			AssetPortrait.Name = "mc_portrait";
			mc_content.AddChild(AssetPortrait);
			// The hit area is measured once, here, from the default portrait's bounds.
			HitRect = AssetPortrait.GetBounds(this);
		}

		protected override void Init()
		{
			base.Init();
			TouchHold += TouchHoldHandler;
			TouchTap += TouchTapHandler;
		}

		protected override void Destroy()
		{
			base.Destroy();
			TouchHold -= TouchHoldHandler;
			TouchTap -= TouchTapHandler;
		}

		private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			if (UseTouchHold)
			{
				ShowPreview();
			}
		}

		private void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			if (UseTouchTap)
			{
				ShowPreview();
			}
		}

		private void ShowPreview()
		{
			// The root is found by name on the stage, so a portrait not yet on a stage opens
			// nothing.
			var root = Stage?.GetChildByName(Global.RootName) as RootManager;
			if (root != null && _championVO != null)
			{
				root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(_championVO, false));
			}
		}
	}
}
