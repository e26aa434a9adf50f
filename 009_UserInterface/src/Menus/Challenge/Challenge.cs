/*
 * Lists the challenges in one vertical list filled from the challenge bridge. On focus, a bridge
 * that is not yet initialised is loaded first, with RefreshData as its completion callback;
 * otherwise the data is refreshed at once. Each card receives its index and view object when the
 * list asks for it.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Challenge;
using UserInterface.Components;
using UserInterface.Menus.Challenge.Controls;

namespace UserInterface.Menus.Challenge
{
	/// <summary>
	/// The challenges screen: a card per challenge of the challenge bridge, the current one ready
	/// to start, the finished ones to claim.
	/// </summary>
	public class Challenge : MenuBase
	{
		private ChallengeBridge _challengeBridge;
		private ScrollableListBase list_challenges;

		public Challenge()
		{
			Name = "menu_challenge";
		}

		protected override void Init()
		{
			base.Init();
			var bounds = new Rectangle(0, 0, 1952, 875);
			list_challenges = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChallengeItem), bounds, bounds, 1f, 1, 0f, 20f);
			list_challenges.Name = "list_challenges";
			list_challenges.X = 48;
			list_challenges.Y = 176;
			AddChild(list_challenges);
			_challengeBridge = Root.GetBridge<ChallengeBridge>();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_challenges.ItemData += ChallengeItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_challenges.ItemData -= ChallengeItemDataHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (_challengeBridge.IsInit)
				RefreshData();
			else
				_challengeBridge.InitRawData(RefreshData);
		}

		private void RefreshData()
		{
			// Parsing before reading the count keeps the count and the later GetChallenge reads on
			// the same parsed data.
			_challengeBridge.ParseRawData();
			list_challenges.ItemCount = _challengeBridge.GetChallengeCount();
		}

		private void ChallengeItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ChallengeItem)e.DisplayItem;
			item.Index = e.ItemIndex;
			// The view object is fetched on every fill, so a reused card always shows the
			// challenge at its current index.
			item.ItemVO = _challengeBridge.GetChallenge(e.ItemIndex);
			item.RefreshDisplay(Root);
		}
	}
}
