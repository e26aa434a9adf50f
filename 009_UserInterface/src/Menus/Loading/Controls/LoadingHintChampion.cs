/*
 * Builds a champion loading panel from a LoadingHintVO: a name title, a fixed five-star tier row,
 * a separator, a vertical list of text hints and a champion image. Assigning LoadingHintVO runs
 * RefreshDisplay, which sets the name and the list's item count, then loads the VO's first image
 * path and pins the image to the right edge. The list builds its rows through
 * HintsItemCreationHandler and fills them through HintsItemDataHandler, which reads only the hint
 * text for each index. The ItemData subscription is dropped when the sprite leaves the stage.
 */
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.StarComponent;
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
	public class LoadingHintChampion : global::Ixtarex.Engine.UI.Flash.Display.Sprite
	{
		private LoadingHintVO _loadingHintVO;

		private global::UserInterface.Components.TextBase tf_championName;

		private global::UserInterface.Controls.StarComponent.LinearStarComponent list_tier;

		private global::UserInterface.Components.ListBase list_hints;

		private global::UserInterface.Components.ImageLoaderBase mc_champion;

		/// <summary>
		/// The setter returns before the image load inside RefreshDisplay finishes, because that
		/// method is async void and the call is not awaited.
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

		public LoadingHintChampion()
		{
			global::UserInterface.Components.BitmapBase bitmapBase = new global::UserInterface.Components.BitmapBase(global::UserInterface.Assets.menuLoadingScreens.loading_separator);
			bitmapBase.Name = "mc_separator";
			bitmapBase.X = 106f;
			bitmapBase.Y = 366f;
			base.AddChild(bitmapBase);
			// No X is given here. RefreshDisplay sets it after each load, once the loaded width is
			// known.
			this.mc_champion = new global::UserInterface.Components.ImageLoaderBase();
			this.mc_champion.Name = "mc_champion";
			this.mc_champion.ScaleMode = global::Ixtarex.Engine.UI.Controls.ImageLoader.ScaleModes.ScaleToFill;
			base.AddChild(this.mc_champion);
			this.list_hints = new global::UserInterface.Components.ListBase();
			this.list_hints.Name = "list_hints";
			this.list_hints.X = 106f;
			this.list_hints.Y = 403f;
			this.list_hints.CreateItemFunction = new global::Ixtarex.Engine.UI.Controls.ListView.CreateItemDelegate(this.HintsItemCreationHandler);
			base.AddChild(this.list_hints);
			this.list_tier = new global::UserInterface.Controls.StarComponent.LinearStarComponent(global::UserInterface.Controls.StarComponent.StarType.Awakened, 61f, true, false);
			this.list_tier.Name = "list_tier";
			this.list_tier.X = 136f;
			this.list_tier.Y = 296f;
			// The tier is fixed at 5 and is never taken from the VO.
			this.list_tier.Tier = 5;
			base.AddChild(this.list_tier);
			this.tf_championName = new global::UserInterface.Components.TextBase();
			this.tf_championName.Name = "tf_championName";
			this.tf_championName.X = 102f;
			this.tf_championName.Y = 204f;
			this.tf_championName.Width = 1200f;
			this.tf_championName.FontName = "BebasNeue";
			this.tf_championName.FontSize = 140;
			this.tf_championName.TextColor = 15396086u;
			this.tf_championName.Filters = global::UserInterface.Config.TextColors.LightBlueShadowLarge;
			this.tf_championName.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
			base.AddChild(this.tf_championName);
			this.list_hints.ItemData += new global::Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.HintsItemDataHandler);
			base.RemovedFromStage += new global::System.EventHandler(this.RemovedFromStageHandler);
		}

		/// <summary>
		/// This detaches the only two subscriptions the constructor makes. A later return to the
		/// stage does not restore them.
		/// </summary>
		private void RemovedFromStageHandler(object sender, global::System.EventArgs e)
		{
			this.list_hints.ItemData -= new global::Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.HintsItemDataHandler);
			base.RemovedFromStage -= new global::System.EventHandler(this.RemovedFromStageHandler);
		}

		private global::Ixtarex.Engine.UI.Flash.Display.DisplayObject HintsItemCreationHandler(int itemIndex, params object[] args)
		{
			return new global::UserInterface.Menus.Loading.Controls.LoadingHintChampionItem
			{
				// Rows stack downward 212 units apart inside the list: index 0 at 0, 1 at 212 and
				// 2 at 424. With the list at Y 403, the third row starts at 827 on this panel.
				Name = "item_" + itemIndex,
				Y = itemIndex * 212
			};
		}

		/// <summary>
		/// Only TextStrId is set, so the VO's subtitle and image path for each index are not shown
		/// in these rows.
		/// </summary>
		private void HintsItemDataHandler(object sender, global::Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
			(e.DisplayItem as global::UserInterface.Menus.Loading.Controls.LoadingHintChampionItem).TextStrId = this._loadingHintVO.GetText(e.ItemIndex);
		}

		private async void RefreshDisplay()
		{
			this.tf_championName.StringID = this._loadingHintVO.TitleStrId;
			this.list_hints.ItemCount = this._loadingHintVO.GetHintCount();
			// This always loads index 0's image path, however many hints there are.
			ImageLoadingResult imageLoadingResult = await this.mc_champion.Load(this._loadingHintVO.GetImagePath(0));
			// This right-aligns the image. With a loaded width W, it starts at master width minus
			// W, so its right edge meets the master width. It runs only after the await resumes.
			this.mc_champion.X = global::UserInterface.Config.Global.Master.Width - this.mc_champion.Width;
		}
	}
}
