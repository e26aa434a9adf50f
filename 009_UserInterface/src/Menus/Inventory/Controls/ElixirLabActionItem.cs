/*
 * Shows one elixir recipe and reports taps on its button. The owner sets RecipeData, then calls
 * RefreshDisplay with the root to fill the texts. The button hands the whole item to
 * OnElixirCombined, so the owner reads RecipeData from it.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A recipe of the chosen group: what it takes (material and price) and what it makes, with
	/// the player's amount of the material; the action button tells OnElixirCombined.
	/// </summary>
	public class ElixirLabActionItem : Sprite
	{
		private readonly TextBase tf_material;
		private readonly TextBase tf_cost;
		private readonly TextBase tf_result;

		public ElixirRecipeData RecipeData { get; set; }

		public Action<ElixirLabActionItem> OnElixirCombined { get; set; }

		public SimpleButton ActionButton { get; private set; }

		public ElixirLabActionItem()
		{
			tf_material = new TextBase();
			tf_material.Name = "tf_material";
			AddChild(tf_material);

			tf_result = new TextBase();
			tf_result.Name = "tf_result";
			tf_result.X = 300;
			AddChild(tf_result);

			tf_cost = new TextBase();
			tf_cost.Name = "tf_cost";
			tf_cost.X = 600;
			AddChild(tf_cost);

			ActionButton = new SimpleButton(Assets.commonButton.btn_large_orange, true);
			ActionButton.Name = "btn_action";
			ActionButton.X = 780;
			// Attached once for the item's whole life, not per focus.
			ActionButton.TouchEnd += ActionTouchEndHandler;
			AddChild(ActionButton);
		}

		public void RefreshDisplay(RootManager root)
		{
			if (RecipeData == null)
				return;
			// Without a root or a profile bridge, the owned amount shows as 0.
			int owned = root?.GetBridge<PlayerProfileBridge>()?.GetCurrencyAmount(RecipeData.MaterialCurrencyId) ?? 0;
			// Currency ids are shown raw. For example, 3 of a material the player holds 10 of
			// reads "3 <id> (10)".
			tf_material.Text = RecipeData.MaterialQty + " " + RecipeData.MaterialCurrencyId + " (" + owned + ")";
			tf_result.Text = RecipeData.ResultQty + " " + RecipeData.ResultCurrencyId;
			tf_cost.Text = RecipeData.CostQty + " " + RecipeData.CostCurrencyId;
			// Combining (more materials than results) or splitting.
			ActionButton.LabelID = RecipeData.MaterialQty >= RecipeData.ResultQty ? "menu.elixir_lab_btn_combine" : "menu.elixir_lab_btn_split";
		}

		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			OnElixirCombined?.Invoke(this);
		}
	}
}
