/*
 * Shows the two teams' loadouts side by side while a MOBA match loads, with a VS badge, a throbber
 * and a fixed localized tip. Init builds the static layout. On the first focus after the data goes
 * stale, both team lists are pulled from Root's cache, and setting each list's ItemCount makes
 * that list call its create handler, which builds one MobaLoadingLoadoutItem per player. The
 * throbber transaction opened on focus-in is closed on focus-out under the same key.
 */
namespace UserInterface.Menus.Loading
{
	using Bridges.PlayerProfile.VO;
	using Components;
	using UserInterface.Controls.Throbber;
	using Managers;
	using System;
	using System.Collections.Generic;
	using UserInterface.Config;
	using UserInterface.Controls.Background;
	using Utilities;

	public class MobaLoadingScreen : MenuBase
	{
		/// <summary>
		/// Set only by RefreshData and read by index in the item create handlers, so each must hold
		/// at least as many entries as its list's ItemCount.
		/// </summary>
		private List<PlayerVO> _userTeamPlayers;

		private List<PlayerVO> _opponentTeamPlayers;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_teamLoadout;

		private UserInterface.Components.ListBase list_team;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_opponentLoadout;

		private UserInterface.Components.ListBase list_opponent;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_vs;

		private Throbber mc_throbber;

		private UserInterface.Components.TextBase tf_tip;

		public MobaLoadingScreen()
		{
			base.Name = "menu_mobaLoadingScreen";
			Mockup = "dh6_moba_loading01.png";
			ShowFreemiumBar = false;
			BackgroundType = UserInterface.Controls.Background.BackgroundType.MobaLoading;
		}

		protected override void Init()
		{
			base.Init();
			base.Y = -16f;
			mc_teamLoadout = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_teamLoadout.Name = "mc_teamLoadout";
			AddChild(mc_teamLoadout);
			UserInterface.Components.BitmapBase t = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuMoba.moba_loading_circle);
			t.Name = "mc_loadoutBackground";
			t.X = 0f;
			t.Y = 90f;
			mc_teamLoadout.AddChild(t);
			list_team = new UserInterface.Components.ListBase();
			list_team.Name = "list_team";
			list_team.X = 84f;
			list_team.Y = 58f;
			list_team.CreateItemFunction = PlayerTeamItemCreateHandler;
			mc_teamLoadout.AddChild(list_team);
			mc_opponentLoadout = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_opponentLoadout.Name = "mc_opponentLoadout";
			AddChild(mc_opponentLoadout);
			t = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuMoba.moba_loading_circle);
			t.Name = "mc_loadoutBackground";
			// Mirrored copy of the team backdrop: it is rotated 180 degrees about Y and placed at
			// X 2048, so the flipped image sits on the right-hand side.
			t.RotationY = 180f;
			t.X = 2048f;
			t.Y = 90f;
			mc_opponentLoadout.AddChild(t);
			mc_vs = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_vs.Name = "mc_vs";
			UserInterface.Components.BitmapBase s = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuTeamSelection.icon_vs);
			s.ScaleX = 0.85f;
			s.ScaleY = 0.85f;
			mc_vs.AddChild(s);
			// Centers the scaled VS badge on X 1024, then nudges it 30 to the right; the tip and
			// the throbber are positioned relative to its Y.
			mc_vs.X = 1024f - s.Width * 0.5f;
			mc_vs.Y = 205f;
			AddChild(mc_vs);
			mc_vs.X += 30f;
			list_opponent = new UserInterface.Components.ListBase();
			list_opponent.Name = "list_opponent";
			list_opponent.X = 1398f;
			list_opponent.Y = 58f;
			list_opponent.CreateItemFunction = OpponentTeamItemCreateHandler;
			mc_opponentLoadout.AddChild(list_opponent);
			// The screen takes no pointer input at all.
			base.MouseChildren = false;
			base.MouseEnabled = false;
			tf_tip = new UserInterface.Components.TextBase();
			tf_tip.Name = "tf_tip";
			// With a width of 600, starting 290 left of center puts the box 10 right of true
			// center.
			tf_tip.X = UserInterface.Config.Global.Master.Width * 0.5f - 290f;
			tf_tip.Y = mc_vs.Y + 635f;
			tf_tip.Width = 600f;
			tf_tip.Height = 60f;
			tf_tip.FontName = "Roboto";
			tf_tip.FontSize = 30;
			tf_tip.TextColor = 13686517u;
			tf_tip.Multiline = true;
			tf_tip.UseDefaultShadow = false;
			tf_tip.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.CLIP;
			base.AddChild(tf_tip);
			mc_throbber = new Throbber();
			mc_throbber.Name = "mc_throbber";
			mc_throbber.ScaleX = 0.5f;
			mc_throbber.ScaleY = 0.5f;
			mc_throbber.X = 505f;
			mc_throbber.Y = mc_vs.Y + 570f;
			base.AddChild(mc_throbber);
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Data is reloaded only when flagged stale, so repeated focus changes reuse the lists
			// already built.
			if (!IsDataUpToDate)
			{
				RefreshData();
				IsDataUpToDate = true;
			}
			tf_tip.HtmlText = UserInterface.Managers.LocalizationManager.FromStringID("loadingHints.moba_tip_title") + " " + UserInterface.Managers.LocalizationManager.FromStringID("loadingHints.moba_tip_elemental_advantages");
			// Must be paired with TransactionEnd in OnFocusOut using the same "MobaLoadingScreen"
			// key.
			mc_throbber.TransactionBegin("MobaLoadingScreen", null, true);
			mc_throbber.ShowBlocker = false;
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			mc_throbber.TransactionEnd("MobaLoadingScreen");
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
		}

		private Ixtarex.Engine.UI.Flash.Display.DisplayObject PlayerTeamItemCreateHandler(int itemIndex, params object[] args)
		{
			MobaLoadingLoadoutItem playerLoadoutMc = new MobaLoadingLoadoutItem();
			playerLoadoutMc.Name = "item_" + itemIndex;
			// Staggers rows horizontally: indexes 0 to 4 get X values 0, 50, 100, 50, 0, and each
			// row sits 211 below the previous one.
			if (itemIndex < 3)
			{
				playerLoadoutMc.X = 1 * itemIndex * 50;
			}
			else
			{
				playerLoadoutMc.X = 1 * (4 - itemIndex) * 50;
			}
			playerLoadoutMc.Y = itemIndex * 211;
			playerLoadoutMc.RefreshDisplay(true);
			// Assumes _userTeamPlayers is set; this holds because ItemCount is only assigned after
			// the null check in RefreshData.
			playerLoadoutMc.RefreshData(this._userTeamPlayers[itemIndex]);
			return playerLoadoutMc;
		}

		private Ixtarex.Engine.UI.Flash.Display.DisplayObject OpponentTeamItemCreateHandler(int itemIndex, params object[] args)
		{
			MobaLoadingLoadoutItem playerLoadoutMc = new MobaLoadingLoadoutItem();
			playerLoadoutMc.Name = "item_" + itemIndex;
			if (itemIndex < 3)
			{
				// Same stagger mirrored leftward, giving X values 0, -50, -100, -50, 0.
				playerLoadoutMc.X = 1 * itemIndex * -50;
			}
			else
			{
				playerLoadoutMc.X = 1 * (4 - itemIndex) * -50;
			}
			playerLoadoutMc.Y = itemIndex * 211;
			playerLoadoutMc.RefreshDisplay(false);
			playerLoadoutMc.RefreshData(this._opponentTeamPlayers[itemIndex]);
			return playerLoadoutMc;
		}

		/// <summary>
		/// Back navigation is refused while loading.
		/// </summary>
		public override void OnBackKeyPress()
		{
			Ixtarex.Engine.MenuManager.ShowCannotGoBack();
		}

		private void RefreshData()
		{
			// Both lists come from Root's cache under fixed keys; a null result leaves that list's
			// ItemCount unchanged.
			_userTeamPlayers = Root.GetAndReleaseCachedData<List<PlayerVO>>("UI_MobaTeam1", null);
			_opponentTeamPlayers = Root.GetAndReleaseCachedData<List<PlayerVO>>("UI_MobaTeam2", null);
			if (_userTeamPlayers != null)
			{
				list_team.ItemCount = _userTeamPlayers.Count;
			}
			if (_opponentTeamPlayers != null)
			{
				list_opponent.ItemCount = _opponentTeamPlayers.Count;
			}
		}
	}
}
