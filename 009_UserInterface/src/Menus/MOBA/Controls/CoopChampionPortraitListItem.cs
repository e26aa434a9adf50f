using System;
using UserInterface.Components;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.MOBA.Controls
{
	/// <summary>
	/// A champion tile of the co-op lists (champion selection, the bot picker): a champion used in
	/// co-op rests until its next possible use; meanwhile the tile is greyed out and shows the time
	/// left, and it shows how often the champion was used.
	/// </summary>
	public class CoopChampionPortraitListItem : TeamSelectionChampionPortrait
	{
		private TextBase tf_timer;
		private TextBase tf_useCount;

		public CoopChampionPortraitListItem()
		{
			tf_timer = new TextBase
			{
				Name = "tf_timer",
				Width = 280f,
				Y = 150f,
				FontName = "BebasNeue",
				FontSize = 45,
				TextColor = 15396086u,
				Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center,
				Visible = false
			};
			AddChild(tf_timer);
			tf_useCount = new TextBase
			{
				Name = "tf_useCount",
				Width = 80f,
				X = 200f,
				Y = 10f,
				FontName = "BebasNeue",
				FontSize = 40,
				TextColor = 15396086u,
				Visible = false
			};
			AddChild(tf_useCount);
		}

		/// <summary>
		/// remaining is the time until the champion's next possible co-op use; none left frees
		/// the tile.
		/// </summary>
		public void RefreshTimer(TimeSpan remaining)
		{
			bool resting = remaining > TimeSpan.Zero;
			IsGrayedOut = resting;
			tf_timer.Visible = resting;
			if (resting)
				tf_timer.Text = TextUtilities.FormatTime(remaining.TotalMilliseconds);
		}

		public void RefreshUseCount()
		{
			int count = ChampionVO?.CoopUseCount ?? 0;
			tf_useCount.Visible = count > 0;
			tf_useCount.Text = count.ToString();
		}
	}
}
