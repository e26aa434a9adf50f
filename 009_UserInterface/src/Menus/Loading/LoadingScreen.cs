using System;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Menus.Loading.Controls;

namespace UserInterface.Loading
{
	/// <summary>
	/// The loading screen between two levels: one of the design's loading hints, drawn by the view
	/// of its kind (tips, champion, splash), on the loading hints' background.
	/// </summary>
	public class LoadingScreen : MenuBase
	{
		private Sprite mc_loadingHint;

		public LoadingScreen()
		{
			Name = "menu_loadingScreen";
			ShowFreemiumBar = false;
			BackgroundType = Controls.Background.BackgroundType.LoadingHint;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			LoadingHintsBridge hints = Root.GetBridge<LoadingHintsBridge>();
			int count = hints?.DebugGetLoadingHintCount() ?? 0;
			if (count == 0)
				return;

			LoadingHintVO hint = hints.DebugGetLoadingHintFromIndex(new Random().Next(count));
			switch (hint.Type)
			{
				case LoadingHintType.Champion:
					mc_loadingHint = new LoadingHintChampion { LoadingHintVO = hint };
					break;
				case LoadingHintType.Splash:
					mc_loadingHint = new LoadingHintSplash { LoadingHintVO = hint };
					break;
				default:
					mc_loadingHint = new LoadingHint { LoadingHintVO = hint };
					break;
			}
			mc_loadingHint.Name = "mc_loadingHint";
			AddChild(mc_loadingHint);
		}
	}
}
