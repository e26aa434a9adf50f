using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.Gacha.Controls;

namespace UserInterface.Menus.Gacha
{
	/// <summary>
	/// The summons screen: the gachas' holder, the holder the results play in, and the fusion panel
	/// that btn_fusionToggle shows and hides; the news icon tells of a new gacha.
	/// </summary>
	public class Gacha : MenuBase
	{
		private Sprite mc_gachaHolder;
		private Sprite mc_gachaResultHolder;
		private SimpleButton btn_fusionToggle;
		private GachaFusion mc_fusion;
		private NewsIcon mc_news;

		public Gacha()
		{
			Name = "menu_gacha";
			ViewId = "menu_gacha";
			BackgroundType = BackgroundType.SeeThrough;
		}

		protected override void Init()
		{
			base.Init();
			mc_gachaHolder = new Sprite();
			mc_gachaHolder.Name = "mc_gachaHolder";
			AddChild(mc_gachaHolder);
			mc_gachaResultHolder = new Sprite();
			mc_gachaResultHolder.Name = "mc_gachaResultHolder";
			AddChild(mc_gachaResultHolder);
			// The fusion panel is added when the toggle opens it (its start takes the fusion room's camera).
			mc_fusion = new GachaFusion();
			mc_fusion.Name = "mc_fusion";
			btn_fusionToggle = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_fusionToggle.Name = "btn_fusionToggle";
			btn_fusionToggle.LabelID = "menu.summon_fusion";
			AddChild(btn_fusionToggle);
			mc_news = new NewsIcon(NewsIconType.New);
			mc_news.Name = "mc_news";
			mc_news.Visible = false;
			btn_fusionToggle.AddChild(mc_news);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_fusionToggle.TouchEnd += FusionToggleTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_fusionToggle.TouchEnd -= FusionToggleTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			RefreshNewsIcons();
		}

		public void RefreshNewsIcons()
		{
			var gachaBridge = Root.GetBridge<GachaBridge>();
			mc_news.Visible = gachaBridge != null && gachaBridge.HasNewGachaAvailable();
		}

		private void FusionToggleTouchEndHandler(object sender, TouchEventArgs e)
		{
			bool show = mc_fusion.Parent == null;
			mc_gachaHolder.Visible = !show;
			if (show)
			{
				// The fusion plays in its own room: its camera and spawn positions are the current room's.
				Root.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.FusionRoom);
				AddChildAt(mc_fusion, GetChildIndex(btn_fusionToggle));
				mc_fusion.RefreshData();
			}
			else
			{
				RemoveChild(mc_fusion);
			}
		}
	}
}
