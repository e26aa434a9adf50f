/*
 * Restyles the inherited champion stat row for the gacha result screen by enlarging its
 * background, moving its text and adding a progress bar whose fill follows the stat value relative
 * to its modifier.
 */
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;

using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaChampionStatItem : ChampionStatItem
	{
		private ProgressBar                cmp_statsProgress;
		
		public GachaChampionStatItem () : base()
		{
			mc_background.Width       = 580;
			mc_background.Height      = 60;
			
			tf_statName.X             = 18;
			
			tf_statValue.Y            = 27;
			
			cmp_statsProgress         = new ProgressBar(menuGacha.gacha_result_stats_empty, menuGacha.gacha_result_stats_full);
			cmp_statsProgress.Name    = "cmp_statsProgress";
			cmp_statsProgress.X       = 225;
			cmp_statsProgress.Y       = 17;
			AddChild (cmp_statsProgress);
			
			// Taken after the background is resized to 580 by 60, so the clickable area matches
			// the enlarged row rather than the base size.
			HitBounds                 = mc_background.GetBounds(this);
		}
		
		protected override void RefreshData ()
		{
			// Overrides the base refresh hook and only updates the bar, whose fill is StatValue
			// divided by StatModifier.
			cmp_statsProgress.Percent = StatValue/StatModifier;
		}
	}
}
