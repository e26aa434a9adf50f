/*
 * Draws the guild war road inside a horizontal scroll pane and turns each opponent in ListOpponent
 * into a button. Show rebuilds everything from the current list. A touch on a button maps back to
 * its opponent by the button's position in _opponentButtons. Nothing rebuilds on its own, so Show
 * has to run again after ListOpponent changes.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// The guild war hub's map: a horizontal road from the start to the end of the opposing
	/// guild's bench, one stop per opponent (name on a button). Touching an opponent opens the
	/// attack on it (GuildWarBattle with the opponent). Show lays the road out for ListOpponent.
	/// </summary>
	public class GuildwarMap : Sprite
	{
		private const float TileWidth = 400f;

		/// <summary>
		/// Kept in the same order as ListOpponent, so a button's index is also its opponent's
		/// index.
		/// </summary>
		private readonly List<SimpleButton> _opponentButtons = new List<SimpleButton>();

		public ScrollPaneBase MapSrollPane { get; private set; }

		public List<PlayerProfileComponent.GuildwarOpponent> ListOpponent { get; set; } = new List<PlayerProfileComponent.GuildwarOpponent>();

		public GuildwarMap()
		{
			MapSrollPane = new ScrollPaneBase { Name = "mc_mapScrollPane", ScrollVertically = false };
			AddChild(MapSrollPane);
		}

		public void Show()
		{
			// Handlers come off before the old buttons are dropped, so a removed button no longer
			// calls back.
			foreach (SimpleButton button in _opponentButtons)
				button.TouchEnd -= OpponentTouchEndHandler;
			_opponentButtons.Clear();
			Sprite content = MapSrollPane.Content;
			while (content.NumChildren > 0)
				content.RemoveChildAt(0);
			content.AddChild(new BitmapBase(Assets.menuGuildwars.map_guild_start) { Name = "mc_start" });
			// A null list counts as empty, which leaves only the start and end pieces, 400 apart.
			int count = ListOpponent?.Count ?? 0;
			for (int i = 0; i < count; i++)
			{
				// The start sits at 0 and opponent i at (i + 1) × 400. With three opponents the
				// stops are at 400, 800 and 1200, the end is at 1600, and the pane is 2000 wide.
				float x = (i + 1) * TileWidth;
				content.AddChild(new BitmapBase(Assets.menuGuildwars.map_guild_tile) { Name = "mc_tile_" + i, X = x });
				SimpleButton button = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_opponent_" + i, X = x, Y = 300f };
				button.Textfield.Text = LocalizationManager.ApplyFontAsLengthEncode(ListOpponent[i].Name ?? string.Empty);
				button.TouchEnd += OpponentTouchEndHandler;
				_opponentButtons.Add(button);
				content.AddChild(button);
			}
			content.AddChild(new BitmapBase(Assets.menuGuildwars.map_guild_end) { Name = "mc_end", X = (count + 1) * TileWidth });
			MapSrollPane.SetBounds(new Rectangle(0f, 0f, (count + 2) * TileWidth, 900f));
		}

		public void MoveMapBy(Vector2 move)
		{
			MapSrollPane.MoveBy(move);
		}

		private void OpponentTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			int index = _opponentButtons.IndexOf(sender as SimpleButton);
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			// The list may have changed since Show ran, so the index is checked against its
			// current size. A sender that is not one of these buttons gives -1 and is ignored.
			if (root == null || index < 0 || index >= ListOpponent.Count)
				return;
			root.MenuStack.Push(typeof(GuildWarBattle), ListOpponent[index]);
		}
	}
}
