/*
 * Builds and runs a debug victory screen for a boss mission. Init creates the stripes, the dimmed
 * panel, the two buttons, the champion and reward lists, the texts and the energy button. Each
 * time the menu gains focus, OnFocusIn reads the current mission and its currency rewards into
 * RewardsByCurrency and sets both lists' item counts; the lists then position their items through
 * CreateListRewardsItem and fill them through the ItemData handlers. Listeners are attached only
 * while the menu is focused and detached as the same set. Replay and World Map leave by popping
 * the menu stack.
 */
using UserInterface.Components;
using UserInterface.Bridges.Mission;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Mission.VO;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Menus.ActionResult.Controls;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using Game;
using System;
using UserInterface.Controls.Background;

namespace UserInterface.Debug.Menus.TeamSelectionBoss
{
	class VictoryBoss : MenuBase
	{
		/// <summary>
		/// Supplies currency amounts, the team loadout and energy-change events; both bridges are
		/// cleared in Destroy.
		/// </summary>
		private PlayerProfileBridge _playerProfile;
		private MissionBridge _missionBridge;
		public MissionVO MissionData { get; private set; }

		private FreemiumBarCurrencyButton btn_energy;

		private TextBase tf_victory;
		private TextBase tf_missionName;
		private TextBase tf_rewards;

		private ListBase list_rewards;
		private ScrollableListBase list_champions;

		private PlaceholderButton btn_replay;
		private PlaceholderButton btn_worldMap;

		/// <summary>
		/// Maps currency id to amount and is rebuilt on every focus. Its enumeration order decides
		/// which reward each list_rewards item shows.
		/// </summary>
		public Dictionary<string, int> RewardsByCurrency { get; private set; }
		public string MissionName 
		{ 
			get 
			{ 
				// Reads and writes the text field directly, so this property only works once Init
				// has created tf_missionName.
				return tf_missionName.Text; 
			}
			set 
			{
				tf_missionName.Text = value;
			}
		}


		public VictoryBoss() : base()
		{
			Name = "menu_victory_boss";

			ShowFreemiumBar = false;
			BackgroundType = BackgroundType.Default;
		}

		protected override void Init()
		{
			base.Init();

			_playerProfile = Root.GetBridge<PlayerProfileBridge>();
			_missionBridge = Root.GetBridge<MissionBridge>();

			// Header
			BitmapBase topStripe = new BitmapBase(Assets.menuResultScreen.victoryStripe);
			topStripe.Name = "topStripe";
			AddChild(topStripe);

			BitmapBase bottomStripe = new BitmapBase(Assets.menuResultScreen.victoryStripe);
			bottomStripe.Name = "bottomStripe";
			// Flipping vertically about its origin makes this stripe extend upward from the bottom
			// edge set on the next line.
			bottomStripe.ScaleY = -1f;
			bottomStripe.Y = Config.Global.Master.Height;
			AddChild(bottomStripe);

			// Covers x 32 to 2016 and y 350 to 870 behind the texts and lists; the 0.4 alpha only
			// dims what lies beneath it.
			Sprite background = Draw.DrawRectangle(32f, 350f, 1984f, 520f, 0u);
			background.Name = "background";
			background.Alpha = 0.4f;
			AddChild(background);

			// Buttons
			btn_worldMap = new PlaceholderButton(404f, 102f, 0xD36300, 36, false);
			btn_worldMap.Name = "btn_worldMap";
			// 1228 + 344 = 1572, which with the 404 width puts the right edge at 1976.
			btn_worldMap.X = 1228f + 344f;
			btn_worldMap.Y = 904f;
			btn_worldMap.Label = "World Map";
			AddChild(btn_worldMap);

			btn_replay = new PlaceholderButton(404f, 102f, 0xD36300, 36, false);
			btn_replay.Name = "btn_replay";
			btn_replay.X = 48f;
			btn_replay.Y = 904f;
			btn_replay.Label = "Replay";
			AddChild(btn_replay);

			// Rewards

			Rectangle viewportSize = new Rectangle(0, 0, 1984f, 287f);
			LeftAlignedList listStrategy = new LeftAlignedList();
			Type itemClass = typeof(VictoryRewardChampionItem);
			ListSettings listSettings = new ListSettings(listStrategy, itemClass, viewportSize, viewportSize, 1, 1, 0, 60);
			list_champions = new ScrollableListBase(listSettings);
			list_champions.Name = "list_champions";
			list_champions.X = 64f;
			list_champions.Y = 584f;
			AddChild(list_champions);

			list_rewards = new ListBase(typeof(VictoryRewardItem));
			list_rewards.Name = "list_rewards";
			list_rewards.X = 540f;
			list_rewards.Y = 450f;
			list_rewards.CreateItemFunction = CreateListRewardsItem;

			Sprite mc_rewardsBackground = Draw.DrawRoundRectangle(0f, 0f, 945f, 122f, 30f, 0x333333);
			mc_rewardsBackground.Name = "mc_rewardsBackground";
			// Index 0 keeps the rounded panel beneath the reward items the list adds later.
			list_rewards.AddChildAt(mc_rewardsBackground, 0);

			AddChild(list_rewards);

			// Victory
			tf_rewards = new TextBase();
			tf_rewards.Name = "tf_instruction";
			tf_rewards.X = 100f;
			tf_rewards.Y = 400f;
			tf_rewards.FontSize = 46;
			tf_rewards.TextColor = 0xEAECF6;
			tf_rewards.Width = 1848f;
			tf_rewards.Text = "REWARDS";
			AddChild(tf_rewards);

			tf_missionName = new TextBase();
			tf_missionName.Name = "tf_missionName";
			tf_missionName.X = 50f;
			tf_missionName.Y = 305f;
			tf_missionName.FontSize = 36;
			tf_missionName.TextColor = 0x3A3532;
			tf_missionName.Width = 1948f;
			tf_missionName.UseDefaultShadow = false;
			AddChild(tf_missionName);

			tf_victory = new TextBase();
			tf_victory.Name = "tf_defeat";
			tf_victory.X = 50f;
			tf_victory.Y = 205f;
			tf_victory.FontSize = 182;
			tf_victory.TextColor = 0x3A3532;
			tf_victory.Width = 1948f;
			tf_victory.Text = "VICTORY";
			tf_victory.UseDefaultShadow = false;
			AddChild(tf_victory);

			// Freemium Bar
			btn_energy = new FreemiumBarCurrencyButton();
			btn_energy.Name = "btn_energy";
			// The enum name serves as the currency key for GetCurrencyAmount and for the match in
			// ProfileEnergyChangedHandler.
			btn_energy.Currency = Energy.Type.Energy.ToString();
			btn_energy.IconPath = CurrencyData.GetCurrencyIconPath(Energy.Type.Energy.ToString());
			btn_energy.X = 1720f + 14f;
			btn_energy.Y = 32f;
			AddChild(btn_energy);
		}

		protected override void Destroy()
		{
			base.Destroy();

			_playerProfile = null;
			_missionBridge = null;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// These handlers exist only while focused; UnregisterFocusedListeners must remove
			// exactly this set, or handlers would stack on each refocus.
			list_rewards.ItemData += RewardsItemDataHandler;
			list_champions.ItemData += ChampionsItemDataHandler;

			btn_energy.TouchEnd += EnergyTouchEndHandler;
			btn_replay.TouchEnd += ReplayTouchEndHandler;
			btn_worldMap.TouchEnd += WorldMapTouchEndHandler;

			_playerProfile.EnergyChanged += ProfileEnergyChangedHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_rewards.ItemData -= RewardsItemDataHandler;
			list_champions.ItemData -= ChampionsItemDataHandler;

			btn_energy.TouchEnd -= EnergyTouchEndHandler;
			btn_replay.TouchEnd -= ReplayTouchEndHandler;
			btn_worldMap.TouchEnd -= WorldMapTouchEndHandler;

			_playerProfile.EnergyChanged -= ProfileEnergyChangedHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			MissionBridge missionBridge = Root.GetBridge<MissionBridge>();
			MissionData = Root.GetBridge<MissionBridge>().GetMission();
			// For example, a Mission value of 3 shows "Mission 3".
			MissionName = "Mission " + MissionData.Mission;

			RewardsByCurrency = new Dictionary<string, int>();
			if (missionBridge.GetRewards() != null)
			{
				// Only the CurrencyReward entries are kept. Two such entries with the same
				// Id make Add throw, so each currency may appear once per mission.
				foreach (LevelRewardData r in from r in missionBridge.GetRewards() where r is CurrencyReward select r)
				{
					// Amounts are copied as given, with no summing across entries.
					RewardsByCurrency.Add(r.Id, r.Amount);
				}
			}

			// Always four champion slots; ChampionsItemDataHandler marks slots beyond the loadout
			// as empty.
			list_champions.ItemCount = 4;
			list_rewards.ItemCount = RewardsByCurrency.Count;

			// Sets the starting value here, since ProfileEnergyChangedHandler only reacts to later
			// changes.
			btn_energy.CurrencyValue = _playerProfile.GetCurrencyAmount(btn_energy.Currency);
		}

		private void EnergyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Debug top-up of 20 per tap. The button is not refreshed here; the shown value
			// follows only through the EnergyChanged event.
			_playerProfile.DebugAddCurrency(btn_energy.Currency, 20);
		}

		private void ReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Replaces this menu with a fresh team selection rather than stacking a new one on
			// top.
			MenuStack.Pop();
			MenuStack.Push(typeof(TeamSelectionBoss), null);
		}

		private void WorldMapTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Two pops remove this menu and the one beneath it.
			MenuStack.Pop();
			MenuStack.Pop();
		}

		private DisplayObject CreateListRewardsItem(int itemIndex, object[] args)
		{
			// Items sit 300 apart from a base of 110, and the offset centres short rows. One item
			// lands at 410; two at 260 and 560; three or more start at 110, 410 and 710.
			float xOffset = 0f;

			if (list_rewards.ItemCount == 1)
			{
				xOffset = 300f;
			}
			else if (list_rewards.ItemCount == 2)
			{
				xOffset = 150f;
			}

			VictoryRewardItem victoryRewardItem = new VictoryRewardItem();
			victoryRewardItem.Name = "item_" + itemIndex;
			victoryRewardItem.X = xOffset + 110f + 300 * itemIndex;
			victoryRewardItem.Y = 60f;

			return victoryRewardItem;
		}

		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Turns the item index into the n-th entry of the dictionary's enumeration, copying
			// the whole dictionary for each item.
			string currency = RewardsByCurrency.ToList()[e.ItemIndex].Key;

			VictoryRewardItem victoryRewardItem = (VictoryRewardItem)e.DisplayItem;
			victoryRewardItem.CurrencyIcon = currency;
			victoryRewardItem.CurrencyValue = RewardsByCurrency[currency];

			return;
		}

		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			VictoryRewardChampionItem victoryRewardChampionItem = (VictoryRewardChampionItem)e.DisplayItem;

			// The loadout is looked up again for every slot that is filled.
			List<ChampionVO> teamLoadout = _playerProfile.GetTeamLoadoutVO(_playerProfile.GetLoadoutName());
			// With a loadout of two, slots 0 and 1 get champions and slots 2 and 3 are marked
			// empty.
			if (e.ItemIndex >= teamLoadout.Count)
			{
				victoryRewardChampionItem.IsEmpty = true;
				return;
			}

			victoryRewardChampionItem.ChampionVO = teamLoadout[e.ItemIndex];

			return;
		}

		private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args)
		{
			// The event fires for any currency change, so only a change to this button's currency
			// triggers a refresh.
			if (args.ChangedEnergy == btn_energy.Currency)
			{
				btn_energy.CurrencyValue = _playerProfile.GetCurrencyAmount(btn_energy.Currency);
			}

			return;
		}
	}
}
