/*
 * Shows a loading-screen title above a row of hint panels, all filled from a LoadingHintVO.
 * Assigning the LoadingHintVO property runs RefreshDisplay, which copies the title string id and
 * sets the list's item count. The list builds each panel through HintsItemCreationHandler and
 * fills it through HintsItemDataHandler, which pulls that index's subtitle, text and image path
 * from the same VO. Both handler subscriptions are removed when the sprite leaves the stage.
 */
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Config;
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Errors;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Utils;
using Ixtarex.Util;
namespace UserInterface.Menus.Loading.Controls
{
	public class LoadingHint : global::Ixtarex.Engine.UI.Flash.Display.Sprite
	{
		/// <summary>
		/// Holds every string id and image path shown here. It is read on each refresh and in each
		/// item-data callback, so it must be set before the list asks for item data.
		/// </summary>
		private LoadingHintVO _loadingHintVO;

		private global::UserInterface.Components.TextBase tf_title;

		private global::UserInterface.Components.ListBase list_hints;

		/// <summary>
		/// The setter has no change check, so assigning the same object again still runs a full
		/// refresh.
		/// </summary>
		public LoadingHintVO LoadingHintVO
		{
			get
			{
				return this._loadingHintVO;
			}
			set
			{
				this._loadingHintVO = value;
				this.RefreshDisplay();
			}
		}

		public LoadingHint()
		{
			this.list_hints = new global::UserInterface.Components.ListBase();
			this.list_hints.Name = "list_hints";
			this.list_hints.X = 0f;
			this.list_hints.Y = 358f;
			this.list_hints.CreateItemFunction = new global::Ixtarex.Engine.UI.Controls.ListView.CreateItemDelegate(this.HintsItemCreationHandler);
			base.AddChild(this.list_hints);
			this.tf_title = new global::UserInterface.Components.TextBase();
			this.tf_title.Name = "tf_title";
			this.tf_title.X = 50f;
			this.tf_title.Y = 140f;
			// With X at 50, this leaves a 50-unit margin on both sides of the master width.
			this.tf_title.Width = global::UserInterface.Config.Global.Master.Width - 100f;
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 140;
			this.tf_title.TextColor = 15396086u;
			this.tf_title.Filters = global::UserInterface.Config.TextColors.LightBlueShadowLarge;
			base.AddChild(this.tf_title);
			this.list_hints.ItemData += new global::Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.HintsItemDataHandler);
			// Both subscriptions are made only here, so once RemovedFromStageHandler detaches
			// them, they stay detached for the life of this sprite.
			base.RemovedFromStage += new global::System.EventHandler(this.RemovedFromStageHandler);
		}

		private void RemovedFromStageHandler(object sender, global::System.EventArgs e)
		{
			this.list_hints.ItemData -= new global::Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.HintsItemDataHandler);
			base.RemovedFromStage -= new global::System.EventHandler(this.RemovedFromStageHandler);
		}

		private global::Ixtarex.Engine.UI.Flash.Display.DisplayObject HintsItemCreationHandler(int itemIndex, params object[] args)
		{
			global::UserInterface.Menus.Loading.Controls.LoadingHintItem loadingHintItem = new global::UserInterface.Menus.Loading.Controls.LoadingHintItem();
			loadingHintItem.Name = "item_" + itemIndex;
			// Slots are 656 units apart: index 0 sits at 368 and index 1 at 1024. Every later
			// index shares 1680.
			if (itemIndex == 0)
			{
				loadingHintItem.X = 368f;
			}
			else
			{
				if (itemIndex == 1)
				{
					loadingHintItem.X = 1024f;
				}
				else
				{
					loadingHintItem.X = 1680f;
				}
			}
			return loadingHintItem;
		}

		private void HintsItemDataHandler(object sender, global::Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
			global::UserInterface.Menus.Loading.Controls.LoadingHintItem loadingHintItem = e.DisplayItem as global::UserInterface.Menus.Loading.Controls.LoadingHintItem;
			loadingHintItem.SubtitleStrId = this._loadingHintVO.GetSubTitle(e.ItemIndex);
			loadingHintItem.TextStrId = this._loadingHintVO.GetText(e.ItemIndex);
			loadingHintItem.ImagePath = this._loadingHintVO.GetImagePath(e.ItemIndex);
		}

		private void RefreshDisplay()
		{
			this.tf_title.StringID = this._loadingHintVO.TitleStrId;
			this.list_hints.ItemCount = this._loadingHintVO.GetHintCount();
			// The whole list shifts so that fewer panels sit centred on the three-slot row. With
			// one panel, it moves from 368 to 368 + 656 = 1024, which is the middle slot. With
			// two, a shift of 328 puts them at 696 and 1352, either side of 1024. Any other count
			// leaves X as it was.
			switch (this.list_hints.ItemCount)
			{
			case 1:
				this.list_hints.X = 656f;
				break;
			case 2:
				this.list_hints.X = 328f;
				break;
			}
		}
	}
}
