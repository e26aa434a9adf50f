/*
 * Builds a pop-up grid of a drop table's possible rewards. The constructor makes one icon item per
 * entry, in a fixed order of kinds. Add gives each item the next grid cell. The close button is
 * only wired while the pop-up is on stage. Hiding it removes it from its parent.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// The pop-up of everything a scenario's (or a co-op boss's) missions may drop, from its drop
	/// table under a label: gear slots, champions, critters, champion shards, essences, stones, energies,
	/// currencies and gold, in rows of ItemsPerRow. The close button takes it down.
	/// </summary>
	public class DropInfosPopUp : PopUp
	{
		/// <summary>
		/// Eight cells per row, 165 units apart on both axes.
		/// </summary>
		private const int ItemsPerRow = 8;
		private const float ItemSpacing = 165f;

		private Sprite mc_content;
		private Sprite mc_items;
		private CloseButton btn_close;

		public DropTableVO DropTable { get; private set; }

		/// <summary>The label over the drops.</summary>
		public TextBase AssetGemsTF { get; private set; }

		public DropInfosPopUp(DropTableVO dropTable)
		{
			DropTable = dropTable;
			mc_content = new Sprite { Name = "mc_content", X = 280f, Y = 200f };
			AddChild(mc_content);
			// The 1400 by 700 frame sits behind everything else in mc_content.
			mc_content.AddChild(new NineSliceBase(commonMisc.bottom_frame, 1400f, 700f) { Name = "mc_bg" });
			btn_close = new CloseButton { Name = "btn_close", X = 1330f, Y = 20f };
			mc_content.AddChild(btn_close);
			AssetGemsTF = new TextBase { Name = "tf_gems", X = 60f, Y = 40f, Width = 1200f, FontName = "BebasNeue", FontSize = 50, UseDefaultShadow = false, IsUpperCase = true };
			mc_content.AddChild(AssetGemsTF);
			mc_items = new Sprite { Name = "mc_items", X = 60f, Y = 120f };
			mc_content.AddChild(mc_items);
			// A null table leaves the grid empty but still shows the frame and the close button.
			if (dropTable != null)
			{
				foreach (string icon in dropTable.GearIconList)
				{
					var item = new DropInfosGearItem();
					item.AssetGearIcon.Img = string.Format("_loaded/gear/slots/{0}.png", icon);
					Add(item);
				}
				foreach (ChampionVO champion in dropTable.ChampionList)
					Add(new DropInfosChampionItem(champion, false));
				foreach (ChampionVO critter in dropTable.CritterList)
					Add(new DropInfosChampionItem(critter, false));
				foreach (ChampionVO shards in dropTable.ChampionShardsList)
					Add(new DropInfosChampionShardsItem(shards, false));
				foreach (string essence in dropTable.EssenceList)
					Add(new DropInfoEssenceItem(essence));
				// Stones, energies, currencies and gold share one item type and are appended in
				// that order after the essences.
				foreach (List<string> currencies in new[] { dropTable.StoneList, dropTable.EnergyList, dropTable.CurrencyList, dropTable.GoldList })
					foreach (string currency in currencies)
						Add(new DropInfoCurrencyItem(currency));
			}
			// The close listener follows the stage, so a pop-up taken off stage by Hide drops it.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void Add(Sprite item)
		{
			// The child count so far is the new item's cell index.
			int index = mc_items.NumChildren;
			item.Name = "item_" + index;
			// Index 10 falls in column 10 % 8 = 2 and row 10 / 8 = 1, at X 330 and Y 165.
			item.X = (index % ItemsPerRow) * ItemSpacing;
			item.Y = (index / ItemsPerRow) * ItemSpacing;
			// The icons only display; they take no touches.
			item.MouseEnabled = item.MouseChildren = false;
			mc_items.AddChild(item);
		}

		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}

		public override void Hide()
		{
			base.Hide();
			// Removal fires RemovedFromStage, which detaches the close listener.
			Parent?.RemoveChild(this);
		}
	}
}
