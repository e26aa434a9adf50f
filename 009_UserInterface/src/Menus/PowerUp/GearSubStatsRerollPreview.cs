/*
 * A pop-up comparing a gear's old sub stats with the rerolled ones, pushed with a
 * GearSubStatsRerollPreviewParam. OnPush keeps the reroll response. Each focus-in sets both lists'
 * row counts and centres the pop-up. The lists fill their rows from the response through ShowStat.
 * Either button sends the profile's selection request, false for the old stats and true for the
 * new. The request runs detached, and its result either pops the pop-up or shows an alert.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// The preview of a gear's rerolled sub stats, pushed with its GearSubStatsRerollPreviewParam:
	/// the gear's sub stats beside the rolled ones; the player keeps either, which the profile's
	/// selection request applies, and the preview closes.
	/// </summary>
	public class GearSubStatsRerollPreview : PopUpMenu
	{
		/// <summary>
		/// The reroll's outcome; null when the params are missing or of another type, and then
		/// Select does nothing.
		/// </summary>
		private GearSubStatsRerollResponse _response;
		private ScrollableListBase list_oldStats;
		private ScrollableListBase list_newStats;
		private SimpleButton btn_keepOld;
		private SimpleButton btn_keepNew;

		public GearSubStatsRerollPreview()
		{
			Name = "menu_gearSubStatsRerollPreview";
		}

		protected override void Init()
		{
			base.Init();
			var bounds = new Rectangle(0, 0, 700, 400);
			list_oldStats = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TextBase), bounds, bounds, 1f, 1, 0f, 10f);
			list_oldStats.Name = "list_oldStats";
			mc_content.AddChild(list_oldStats);

			list_newStats = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TextBase), bounds, bounds, 1f, 1, 0f, 10f);
			list_newStats.Name = "list_newStats";
			list_newStats.X = 800;
			mc_content.AddChild(list_newStats);

			btn_keepOld = new SimpleButton(commonButton.btn_large);
			btn_keepOld.Name = "btn_keepOld";
			btn_keepOld.Y = 460;
			// Keeping the old stats is labelled cancel and keeping the new ones is labelled ok.
			btn_keepOld.LabelID = "menu.common_btn_cancel";
			mc_content.AddChild(btn_keepOld);

			btn_keepNew = new SimpleButton(commonButton.btn_large_orange);
			btn_keepNew.Name = "btn_keepNew";
			btn_keepNew.X = 800;
			btn_keepNew.Y = 460;
			btn_keepNew.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_keepNew);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Row filling and taps are only hooked while the pop-up has focus.
			list_oldStats.ItemData += OldStatsItemDataHandler;
			list_newStats.ItemData += NewStatsItemDataHandler;
			btn_keepOld.TouchEnd += KeepOldTouchEndHandler;
			btn_keepNew.TouchEnd += KeepNewTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_oldStats.ItemData -= OldStatsItemDataHandler;
			list_newStats.ItemData -= NewStatsItemDataHandler;
			btn_keepOld.TouchEnd -= KeepOldTouchEndHandler;
			btn_keepNew.TouchEnd -= KeepNewTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_response = (e.Param as GearSubStatsRerollPreviewParam)?.Response;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Missing stat lists give zero rows, so the row handlers, which read _response without
			// checks, are not called.
			list_oldStats.ItemCount = _response?.OldSubStats?.Count ?? 0;
			list_newStats.ItemCount = _response?.NewSubStats?.Count ?? 0;
			Center();
		}

		private static void ShowStat(ListViewItemEventArgs e, List<SubStats> stats)
		{
			// A row shows the stat type's name and its value, separated by a space.
			SubStats stat = stats[e.ItemIndex];
			((TextBase)e.DisplayItem).Text = stat.Type + " " + stat.Value;
		}

		private void OldStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ShowStat(e, _response.OldSubStats);
		}

		private void NewStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ShowStat(e, _response.NewSubStats);
		}

		private void KeepOldTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Select(false);
		}

		private void KeepNewTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Select(true);
		}

		private void Select(bool selectsNewSubStats)
		{
			if (_response == null)
				return;
			// The request runs detached; the tap handler returns at once and the result is handled
			// in SelectTask.
			MoreAsync.FireAndForgetTask(SelectTask(selectsNewSubStats));
		}

		private async System.Threading.Tasks.Task SelectTask(bool selectsNewSubStats)
		{
			RerolledGearSubStatsSelectionResponse response = await Root.Profile.SelectRerolledGearSubStatsRequest(_response.GearUID, selectsNewSubStats);
			// The menu may have been removed while the request was pending; with no Root left, the
			// result is dropped.
			if (Root == null)
				return;
			// The pop-up closes only on success; on failure it stays and an alert shows the sub
			// status's name.
			if (response.SubStatus == RerolledGearSubStatsSelectionStatus.Success)
				MenuStack.Pop();
			else
				Root.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "menu.upgradegear_orb_error_reroll_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel");
		}
	}
}
