/*
 * Fills the popup on each push from the profile's active co-op boss event: the boss name, then a
 * column of multiline texts, descriptions first and weekly strategies after. With no active event
 * the name is empty and no texts are created. The children are built in the constructor, so they
 * exist before the first push fills them.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Coop
{
	/// <summary>
	/// The co-op strategy popup (plain): the running co-op boss event's boss, its descriptions and
	/// this week's strategy tips, as the profile's event holds them, one text each; the close
	/// button closes it.
	/// </summary>
	public class CoopStrategyPopUp : PopUpMenu
	{
		private TextBase tf_bossName;
		private Sprite mc_texts;
		private CloseButton btn_close;

		public CoopStrategyPopUp()
		{
			Name = "menu_coopStrategyPopUp";

			tf_bossName = new TextBase();
			tf_bossName.Name = "tf_bossName";
			tf_bossName.Width = 1000f;
			tf_bossName.FontSize = 60;
			mc_content.AddChild(tf_bossName);

			mc_texts = new Sprite();
			mc_texts.Name = "mc_texts";
			mc_texts.Y = 100f;
			mc_content.AddChild(mc_texts);

			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 1100f;
			mc_content.AddChild(btn_close);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			TimeLimitedCOOPBossEvent coopEvent = Root.Profile.GetActiveCOOPBossEvent();
			tf_bossName.StringID = coopEvent?.BossNameStringId ?? string.Empty;
			// Earlier texts are removed first, so pushing again does not stack a second set of
			// texts under the first.
			mc_texts.RemoveAllChildren();
			IEnumerable<string> texts = coopEvent == null ? Enumerable.Empty<string>() : coopEvent.BossDescriptionStringId.Concat(coopEvent.BossWeeklyStrategyStringId);
			float y = 0f;
			foreach (string stringId in texts)
			{
				var text = new TextBase();
				// Named by the child count before the text is added, so the names run tf_text0,
				// tf_text1 and so on.
				text.Name = "tf_text" + mc_texts.NumChildren;
				text.Y = y;
				text.Width = 1100f;
				text.Multiline = true;
				text.FontSize = 32;
				text.StringID = stringId;
				mc_texts.AddChild(text);
				// Each text starts 20 below the previous one's height, so heights 40 and 80 put
				// the first three texts at 0, 60 and 160.
				y += text.TextHeight + 20f;
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Pop();
		}
	}
}
