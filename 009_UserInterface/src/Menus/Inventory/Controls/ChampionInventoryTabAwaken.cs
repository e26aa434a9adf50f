/*
 * Lays out a champion's awakening tab and shows whatever state the caller has set on it. The
 * champion, the awakened form and the three flags are plain properties, so setting them changes
 * nothing on screen until RefreshDisplay reads them all at once. The materials list builds
 * AwakeningMaterialItem rows and is exposed along with both buttons. The bonus list is filled here
 * from the texts that DisplayAwakeningBonus stores.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A champion's awakening: the champion and what it becomes, the materials it takes, the
	/// bonuses it brings; the awaken button (enabled with every material at hand) for a champion
	/// that can awaken, a note for one already awakened, and the way to the elixir lab.
	/// </summary>
	public class ChampionInventoryTabAwaken : ContainerBase
	{
		private readonly ChampionPortraitItem mc_champion;
		private readonly ChampionPortraitItem mc_awakened;
		private readonly TextBase tf_status;
		private readonly ScrollableListBase list_bonuses;
		private readonly List<string> _bonusTexts = new List<string>();

		public ChampionVO ChampionVO { get; set; }
		public ChampionVO AwakenedVO { get; set; }
		public bool CanBeAwakened { get; set; }
		public bool Awakened { get; set; }
		public bool HasEnoughMaterials { get; set; }

		public ScrollableListBase ListMaterials { get; private set; }
		public RedDotButton ButtonAwaken { get; private set; }
		public SimpleButton ButtonElixirLab { get; private set; }

		public ChampionInventoryTabAwaken()
		{
			mc_champion = new ChampionPortraitItem() { Name = "mc_champion" };
			mc_content.AddChild(mc_champion);
			mc_awakened = new ChampionPortraitItem() { Name = "mc_awakened", X = 500 };
			mc_content.AddChild(mc_awakened);
			tf_status = new TextBase() { Name = "tf_status", Y = 260 };
			mc_content.AddChild(tf_status);

			var materialsBounds = new Rectangle(0, 0, 900, 200);
			// The list creates its rows itself as AwakeningMaterialItem instances, laid out
			// horizontally.
			ListMaterials = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(AwakeningMaterialItem), materialsBounds, materialsBounds, 1f, 1, 20f) { Name = "list_materials", Y = 320 };
			mc_content.AddChild(ListMaterials);

			var bonusBounds = new Rectangle(0, 0, 900, 200);
			list_bonuses = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TextBase), bonusBounds, bonusBounds, 1f, 1, 0f, 5f) { Name = "list_bonuses", Y = 540 };
			// Setting ItemCount makes the list ask for each row through BonusItemDataHandler,
			// which reads _bonusTexts. That list must therefore be filled before ItemCount is set.
			list_bonuses.ItemData += BonusItemDataHandler;
			mc_content.AddChild(list_bonuses);

			ButtonAwaken = new RedDotButton(Assets.commonButton.btn_large_orange) { Name = "btn_awaken", Y = 760, LabelID = "menu.champions_tab_ascend" };
			mc_content.AddChild(ButtonAwaken);
			ButtonElixirLab = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_elixirLab", X = 450, Y = 760, LabelID = "menu.elixir_lab_title" };
			mc_content.AddChild(ButtonElixirLab);
		}

		/// <summary>
		/// The bonus the awakening brings (none for a champion that cannot awaken).
		/// </summary>
		public void DisplayAwakeningBonus(AwakeningBonusDisplayInfo bonus, Element element)
		{
			// At most one text is kept. A null bonus leaves the list with ItemCount 0, so it shows
			// no rows.
			_bonusTexts.Clear();
			if (bonus != null)
			{
				_bonusTexts.Add(LocalizationManager.FromStringID(bonus.DisplayText));
			}
			list_bonuses.ItemCount = _bonusTexts.Count;
		}

		public void RefreshDisplay()
		{
			mc_champion.ChampionVO = ChampionVO;
			mc_awakened.ChampionVO = AwakenedVO;
			mc_awakened.Visible = AwakenedVO != null;
			ButtonAwaken.Visible = CanBeAwakened;
			// The button shows whenever the champion can awaken, but it only takes clicks with
			// every material at hand. Without them it stays visible at half opacity.
			ButtonAwaken.MouseEnabled = CanBeAwakened && HasEnoughMaterials;
			ButtonAwaken.Alpha = ButtonAwaken.MouseEnabled ? 1f : 0.5f;
			ListMaterials.Visible = CanBeAwakened;
			// Awakened takes precedence over CanBeAwakened. A champion that can awaken and is not
			// yet awakened shows no status text, and one that is neither shows the unavailable
			// note.
			tf_status.StringID = Awakened ? "menu.champions_awaken_done" : CanBeAwakened ? "" : "menu.champions_awaken_unavailable";
		}

		private void BonusItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((TextBase)e.DisplayItem).Text = _bonusTexts[e.ItemIndex];
		}

		public void Animate()
		{
			Alpha = 1f;
		}
	}
}
