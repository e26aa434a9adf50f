/*
 * Shows one milestone's goals in a horizontal list inside the popup's content. OnPush only stores
 * the parameter. OnFocusIn rebuilds the goal view objects from the milestone, merges in the
 * player's saved state for each goal, then sizes the list and centres the popup. The list's
 * ItemData handler gives each card its view object and the start callback, which passes the goal
 * to the challenge bridge's redirection.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// The popup of a roadmap milestone, pushed with its RoadmapGoalPopUpParam: the milestone's
	/// title and a card per goal with the player's progress (the current one ready to start, the
	/// done ones to claim); a goal's start goes where it is played, the close button closes.
	/// </summary>
	public class RoadmapGoalPopUp : PopUpMenu
	{
		private RoadmapGoalPopUpParam _param;
		private List<ChallengeItemVO> _goals = new List<ChallengeItemVO>();
		private TextBase tf_title;
		private ScrollableListBase list_goals;
		private SimpleButton btn_close;

		public RoadmapGoalPopUp()
		{
			Name = "menu_roadmapGoalPopUp";
		}

		protected override void Init()
		{
			base.Init();
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.Width = 1700f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			mc_content.AddChild(tf_title);

			var bounds = new Rectangle(0, 0, 1700, 420);
			list_goals = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(RoadmapGoalItem), bounds, bounds, 1f, 1, 0f, 20f);
			list_goals.Name = "list_goals";
			list_goals.Y = 100;
			mc_content.AddChild(list_goals);

			btn_close = new SimpleButton(commonButton.btn_large);
			btn_close.Name = "btn_close";
			btn_close.X = 1500;
			btn_close.Y = 560;
			btn_close.LabelID = "menu.common_btn_close";
			mc_content.AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_goals.ItemData += GoalItemDataHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_goals.ItemData -= GoalItemDataHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_param = e.Param as RoadmapGoalPopUpParam;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			MilestoneTab milestone = _param?.MilestoneData;
			tf_title.StringID = milestone?.StringIdTitle;
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			// The list is rebuilt on every focus, so coming back to the popup shows changed goal
			// states. With no param or no goal list it stays empty and the list shows nothing.
			_goals = new List<ChallengeItemVO>();
			// The first active goal is the current one. Only it is marked ready, and in progress
			// when its progression is above 0; if no goal is active, no card is ready.
			AchievementData current = milestone?.GoalList?.Find(x => x.Active);
			foreach (AchievementData goal in milestone?.GoalList ?? new List<AchievementData>())
			{
				// The goal's state is the player's (the profile holds it).
				AchievementState state = Root.Profile.AchievementSection?.GetAchievement(AchievementType.Goal, goal.Id);
				// A goal with no saved state keeps the values it already carries.
				if (state != null)
					goal.SetState(state);
				// Index follows insertion order, so it equals the list index that the data handler
				// uses to look the goal up.
				_goals.Add(new ChallengeItemVO(goal, inventory) { Index = _goals.Count, IsReady = goal == current, IsInProgress = goal == current && goal.progression > 0 });
			}
			list_goals.ItemCount = _goals.Count;
			Center();
		}

		private void GoalItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (RoadmapGoalItem)e.DisplayItem;
			item.Index = e.ItemIndex;
			item.ItemVO = _goals[e.ItemIndex];
			// RawData is cast with `as`, so a goal whose raw data is not GoalData gives the card a
			// null RawData.
			item.RawData = _goals[e.ItemIndex].RawData as GoalData;
			item.OnStartBtnTouchEnd = GoalStartHandler;
			item.RefreshDisplay(Root);
		}

		private void GoalStartHandler(RoadmapGoalItem item)
		{
			Root.GetBridge<ChallengeBridge>().MissionRedirection(item.ItemVO, false);
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Pops the top of the menu stack. That is this popup, since the handler is attached
			// only while it has focus.
			MenuStack.Pop();
		}
	}
}
