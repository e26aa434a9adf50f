/*
 * Builds two lists, phases across the top and milestones below, and both are filled from the quest
 * bridge on demand through ItemData handlers. On focus the bridge's raw data is parsed again, the
 * phase count is set and a phase is selected, and then the milestone list is sized for that phase.
 * Selecting a phase resizes the milestone list, so the milestone handler always reads through the
 * current phase index. The pushed RoadmapParam is used here only to pick the starting phase.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using UserInterface.Menus.ActivityJournal.Controls;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// The journal's roadmap tab, pushed with a RoadmapParam naming the phase and milestone it
	/// opens on: a tab per phase (the quest bridge's roadmaps) and a card per milestone of the
	/// selected one, which opens its goals.
	/// </summary>
	public class Roadmap : JournalMenu
	{
		private QuestBridge _questBridge;
		private RoadmapParam _param;
		private ScrollableListBase list_phases;
		private ScrollableListBase list_milestones;

		public Roadmap()
		{
			Name = "menu_roadmap";
			Tab = JournalTab.Roadmap;
		}

		protected override void Init()
		{
			base.Init();
			var phases = new Rectangle(0, 0, 1952, 144);
			list_phases = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(RoadmapPhaseItem), phases, phases, 1f, 1, 0f, 40f);
			list_phases.Name = "list_phases";
			list_phases.X = 48;
			list_phases.Y = 176;
			AddChild(list_phases);

			var milestones = new Rectangle(0, 0, 1952, 700);
			list_milestones = new ScrollableListBase(ListStrategies.VERTICAL, typeof(RoadmapMilestoneItem), milestones, milestones, 1f, 1, 0f, 20f);
			list_milestones.Name = "list_milestones";
			list_milestones.X = 48;
			list_milestones.Y = 340;
			AddChild(list_milestones);

			_questBridge = Root.GetBridge<QuestBridge>();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_phases.ItemData += PhaseItemDataHandler;
			list_phases.ItemSelect += PhaseItemSelectHandler;
			list_phases.ItemDeselect += PhaseItemDeselectHandler;
			list_milestones.ItemData += MilestoneItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_phases.ItemData -= PhaseItemDataHandler;
			list_phases.ItemSelect -= PhaseItemSelectHandler;
			list_phases.ItemDeselect -= PhaseItemDeselectHandler;
			list_milestones.ItemData -= MilestoneItemDataHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_param = e.Param as RoadmapParam;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The goals' states are the player's (the bridge's parse reads them onto the roadmaps).
			_questBridge.ParseRawData();
			// The parse must come first, because the counts and items read next come from the
			// freshly parsed roadmaps.
			list_phases.ItemCount = _questBridge.GetRoadmapsCount();
			if (list_phases.ItemCount > 0)
				list_phases.SelectedIndex = Math.Min(_param?.PhaseIndex ?? Math.Max(list_phases.SelectedIndex, 0), list_phases.ItemCount - 1);
			RefreshMilestones();
		}

		private void RefreshMilestones()
		{
			// A negative selection means no phase is chosen, so the milestone list is emptied
			// instead of asking the bridge for phase -1.
			list_milestones.ItemCount = list_phases.SelectedIndex < 0 ? 0 : _questBridge.GetMilestonesCount(list_phases.SelectedIndex);
		}

		private void PhaseItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (RoadmapPhaseItem)e.DisplayItem;
			item.RefreshData(_questBridge.GetRoadmapsItem(e.ItemIndex));
			// List items are reused for other indices, so the selected flag is set every time data
			// is pushed, not only in the select handlers.
			item.IsSelected = list_phases.SelectedIndex == e.ItemIndex;
			item.RefreshDisplay();
		}

		private void PhaseItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			((RoadmapPhaseItem)e.DisplayItem).IsSelected = true;
			RefreshMilestones();
		}

		private void PhaseItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			((RoadmapPhaseItem)e.DisplayItem).IsSelected = false;
		}

		private void MilestoneItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (RoadmapMilestoneItem)e.DisplayItem;
			// Milestones are fetched by the pair (selected phase, item index), so this must run
			// only after RefreshMilestones has sized the list for that same phase.
			item.RefreshData(_questBridge.GetMilestoneItem(list_phases.SelectedIndex, e.ItemIndex), Root.GetBridge<InventoryBridge>(), list_phases.SelectedIndex, e.ItemIndex);
			item.RefreshDisplay();
		}
	}
}
