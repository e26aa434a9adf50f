/*
 * Shows the rewards from a gacha draw, built on the shared Rewards popup. Init reshapes the scroll
 * pane, list and close button. RefreshData orders rewards by champion star count before the base
 * class fills the list. PlayRays starts two looping screen effects and staggers each portrait's
 * reveal. A stage touch during the reveal finishes every unfinished portrait animation at once.
 * Pushing the menu stops the loading music and popping it restarts it.
 */
using System;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Utilities;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.B;



namespace UserInterface.Controls.Rewards
{
	internal class GachaRewards : Rewards, IFastAccess
	{
		// Constructors /////////////////////////////////////////////

		public GachaRewards()
		{
			TitleStrId = "Gacha Rewards";
			Name = "menu_gacha_rewards";	// required for deeplinking
			ViewId = "menu_gacha_rewardPopup";
		}
		 
		// Methods: protected ///////////////////////////////////////

		protected override void Init()
		{	
			base.Init();

			// adjust scroll size for gacha
			this.mc_scrollPane.X = 200;
			DisplayObject mc_bounds = this.mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
			// Bounds width follows the master width, e.g. a 1920 wide master gives 1470.
			mc_bounds.Width = Global.Master.Width - 450;
			mc_bounds.Height = 300;
			this.AddChild(mc_scrollPane);

			// reposition/rescale list and button
			list_rewardItems.Y = 30;
			list_rewardItems.ScaleX = list_rewardItems.ScaleY = 0.85f;
			btn_close.Y = 200;

			mc_scrollPane.ScrollHorizontally = false;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			// Also detaches the skip-animation handler here, so a stage touch after the popup
			// loses focus does not reach this popup when no touch happened during the reveal.
			this.Stage.TouchBegin -= StopAnimationHandler;
		}

		private void StopAnimationHandler(object sender, TouchEventArgs touchEvent)
		{
			// Unsubscribes first, so only the first touch after PlayRays finishes the animations.
			this.Stage.TouchBegin -= StopAnimationHandler;

			for (int i = 0; i < list_rewardItems.ItemCount; i++)
			{
				RewardPortrait rewardPortrait = list_rewardItems.GetItemByDataIndex(i) as RewardPortrait;

				// Items that are not RewardPortraits, or that have already finished, are left
				// alone.
				if (rewardPortrait != null && rewardPortrait.AnimationFinished == false)
				{
					rewardPortrait.FinishAnimation();
				}
			}
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);

			Root.GetBridge<SoundBridge>().PlayLoadingMusic(Root.RootMusic);
		}

		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
			base.OnPush(sender, e);

			Root.GetBridge<SoundBridge>().StopLoadingMusic();
		}

		protected override void RefreshData()
		{
			// The comparer is reversed (y against x), so higher star counts come first, e.g. 5
			// before 3. List.Sort is not stable, so rewards with equal stars may change order.
			_rewards.Sort((x, y) => y.ChampionVO.Star.CompareTo(x.ChampionVO.Star));

			base.RefreshData();

			list_rewardItems.X = 270;
			
			// reset pos lost after base.refreshdata
			mc_scrollPane.Content.X = 0;
			mc_scrollPane.ScrollHorizontally = false;
		}

		protected override DisplayObject RewardPortraitCreateHandler(int itemIndex, params object[] args)
		{
			// Lays items out in a grid five wide. Index 7 gives column 2 (X 640) and row 1 (Y
			// 350).
			return new RewardPortrait
			{
				Name = "item_" + itemIndex,
				X = 320 * (itemIndex % 5),
				Y = 350 * (itemIndex / 5),
			};
		}

		protected override void PlayRays()
		{
			// -- play FX
			VFX vfx = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_rays.bdae", VFXManager.ReleaseMode.AFTER_TIMER);
			vfx.X = Global.Master.Center.X;
			vfx.Y = Global.Master.Center.Y;
			vfx.UniformScale = 100;
			vfx.Loop = true;
			this.mc_vfxRay.AddChild(vfx);
			vfx = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_triangles.bdae", VFXManager.ReleaseMode.AFTER_TIMER);
			vfx.X = Global.Master.Center.X;
			vfx.Y = Global.Master.Center.Y;
			vfx.UniformScale = 100;
			vfx.Loop = true;
			this.mc_vfxTriangle.AddChild(vfx);

			// -- play animations
			float delay = 0f;
			
			// Subscribed before the reveals are scheduled, so a touch at any point during them
			// skips the rest.
			this.Stage.TouchBegin += StopAnimationHandler;

			for (int i = 0; i < list_rewardItems.ItemCount; i++)
			{
				RewardPortrait rewardPortrait = list_rewardItems.GetItemByDataIndex(i) as RewardPortrait;
				if (rewardPortrait != null)
				{
					// Pads the sound number to two digits: i 0 gives "_01", i 8 gives "_09" and i
					// 9 gives "_10".
					string sfx = (i < 9) ? string.Format("sfx_ui_summon_champion_0{0}", i + 1) : string.Format("sfx_ui_summon_champion_{0}", i + 1);
					rewardPortrait.PlayAnimation(Root.VfxManager, (int)delay, sfx);
				}
				
				// The gap to the next portrait shrinks with index. After index 0 it is 650, so
				// index 1 starts at 650. After index 1 it is 600, so index 2 starts at 1250. At
				// index 10 the gap is 150.
				delay += 500 * ((10 - i) / 10.0f) + 150;
			}
		}
	}
}
