using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA.Controls
{
	/// <summary>
	/// The MOBA progression: the daily and weekly achievements that MOBA matches advance
	/// (MOBAProgressionAchievement), each with the player's progress. Completed ones that are not
	/// claimed yet show the claim button, which claims them through the achievements.
	/// </summary>
	public class MobaProgression : ContainerBase
	{
		private readonly List<KeyValuePair<AchievementType, AchievementData>> _items = new List<KeyValuePair<AchievementType, AchievementData>>();
		private readonly ScrollableListBase list_progress;
		private readonly SimpleButton btn_claim;

		public MobaProgression()
		{
			var bounds = new Rectangle(0, 0, 1400, 700);
			list_progress = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TextBase), bounds, bounds, 1f, 1, 0f, 20f);
			list_progress.Name = "list_progress";
			list_progress.ItemData += ProgressItemDataHandler;
			mc_content.AddChild(list_progress);

			btn_claim = new SimpleButton(Assets.commonButton.btn_large_orange, true);
			btn_claim.Name = "btn_claim";
			btn_claim.LabelID = "menu.common_btn_claim";
			btn_claim.Y = 760;
			btn_claim.Visible = false;
			btn_claim.TouchEnd += ClaimTouchEndHandler;
			mc_content.AddChild(btn_claim);
		}

		private AchievementComponent Achievements => Root?.Stage.World.GetGlobalComponent<AchievementComponent>();

		private AchievementState StateOf(KeyValuePair<AchievementType, AchievementData> item)
		{
			return Root.Profile.AchievementSection?.GetAchievement(item.Key, item.Value.Id);
		}

		/// <summary>
		/// Reads the MOBA achievements and the player's progress again.
		/// </summary>
		public void RefreshData(bool isEndOfMatch = false)
		{
			_items.Clear();
			var achievements = Achievements;
			if (achievements != null && Root?.Profile != null)
			{
				_items.AddRange(achievements.GetActiveDailyList(Root.Profile).Where(x => x.Matcher is MOBAProgressionAchievement).Select(x => new KeyValuePair<AchievementType, AchievementData>(AchievementType.Daily, x)));
				_items.AddRange(achievements.GetActiveWeeklyList(Root.Profile).Where(x => x.Matcher is MOBAProgressionAchievement).Select(x => new KeyValuePair<AchievementType, AchievementData>(AchievementType.Weekly, x)));
			}
			list_progress.ItemCount = _items.Count;
			CheckUnclaimedReward();
		}

		/// <summary>
		/// After a match: the progress the match added shows at once.
		/// </summary>
		public void ProcessEndOfMobaMatch(bool isVictory = false)
		{
			RefreshData(true);
		}

		/// <summary>
		/// Shows the claim button while a completed MOBA achievement waits to be claimed.
		/// </summary>
		public void CheckUnclaimedReward()
		{
			btn_claim.Visible = _items.Any(x => StateOf(x) is AchievementState state && state.Completed && !state.Claimed);
		}

		private void ProgressItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = _items[e.ItemIndex];
			var state = StateOf(item);
			((TextBase)e.DisplayItem).Text = Managers.LocalizationManager.FromStringID(item.Value.StringIdDesc) + "  " + (state?.progression ?? 0) + " / " + (state?.RequiredAmount ?? 0);
		}

		private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var achievements = Achievements;
			foreach (var item in _items.Where(x => StateOf(x) is AchievementState state && state.Completed && !state.Claimed).ToList())
			{
				achievements.Claim(Root.Profile, item.Key, item.Value.Id);
			}
			RefreshData();
		}
	}
}
