/*
 * Builds a centred 1024 by 600 popup with the champion's name, a summon button and a close button,
 * and attaches their listeners only while it has focus. On push it fills in the champion passed as
 * the param. The summon button replaces this popup with the Gacha menu, and close pops it.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The popup telling where a champion is found, pushed by the collection book with the selected
	/// ChampionVO: the champion's name and, when the design lets it be won in the gacha, a button to
	/// the summons; a close button.
	/// </summary>
	public class ChampionLocation : PopUpMenu
	{
		private NineSliceBase mc_background;
		private TextBase tf_championName;
		private SimpleButton btn_gacha;
		private CloseButton btn_close;

		public ChampionLocation()
		{
			Name = "menu_championLocation";
		}

		protected override void Init()
		{
			base.Init();

			mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1024, 600, 2) { Name = "mc_background" };
			mc_content.AddChild(mc_background);

			tf_championName = new TextBase
			{
				Name = "tf_championName",
				Y = 76,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0xEAECF6,
				Width = mc_background.Width,
				IsUpperCase = true,
			};
			mc_content.AddChild(tf_championName);

			btn_gacha = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_gacha", LabelID = "menu.main_btn_summon", Y = 320 };
			btn_gacha.X = (mc_background.Width - btn_gacha.Width) * 0.5f;
			mc_content.AddChild(btn_gacha);

			btn_close = new CloseButton { Name = "btn_close", ScaleX = 1.25f, ScaleY = 1.25f, X = 940, Y = 80 };
			mc_content.AddChild(btn_close);

			// Centres the panel horizontally and vertically: a master width of 1920 gives X =
			// (1920 - 1024) / 2 = 448.
			mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (Config.Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_gacha.TouchEnd += GachaTouchEndHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_gacha.TouchEnd -= GachaTouchEndHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// The param must be a ChampionVO: another type throws on the cast, and null throws on
			// the next line.
			ChampionVO champion = (ChampionVO)e.Param;
			tf_championName.StringID = champion.NameStrId;
			btn_gacha.Visible = champion.CanBeWonInGacha;
		}

		private void GachaTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The stack is kept in a local before Pop, so the Gacha push goes to the same stack
			// this popup has just left.
			MenuStack menuStack = MenuStack;
			menuStack.Pop();
			menuStack.Push(typeof(Gacha.Gacha), null);
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
	}
}
