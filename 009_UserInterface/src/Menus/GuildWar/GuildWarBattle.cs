/*
 * Lets the player build two guild war attack teams, one for round 1 and one for round 2, from
 * their champion inventory, and shows the opposing defense team for each round. Init builds the
 * display tree. OnPush stores the opponent, and OnFocusIn refills everything when the data is
 * stale. While the menu is focused, list events move champions into or out of the two AttackTeam
 * blocks, by tap or by drag and drop. Each AttackTeam keeps Team_selectedIndexes, which maps a
 * champion UniqueID to its data index in list_champions; this dictionary must stay in step with
 * list_champions.SelectedIndexes. The battle button gathers both teams' UniqueIDs and sends an
 * async start request, then reacts to the returned status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using static Game.PlayerProfileComponent;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform.CustomMiscAPI;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace UserInterface.Menus.GuildWar
{
	internal class GuildWarBattle : MenuBase
	{
		private ListSettings listSettings;
		private List<ChampionVO> _championList;

		private InventoryBridge _inventoryBridge;
		private ChampionFilter combatChampionFilter = new ChampionFilter();
		private ChampionPortraitItem mc_draggingItem;
		private int _dragItemIndexOfChampionsList;
		private PurchaseButton btn_battle;
		/// <summary>
		/// Tri-state routing flag that only ChampionsItemSelectHandler reads. RefreshData sets it
		/// to true while it replays the saved round 2 loadout, so those champions go into the round
		/// 2 team, and sets it back to null afterwards. Only the value true changes the routing.
		/// </summary>
		private bool? forceAddToR2List;
		private GuildwarOpponent _OpponentArgs;
		/// <summary>
		/// Passed as playVo whenever a champion joins a team. It is still false during the first
		/// RefreshData and is set to true only after that call returns, so champions restored on
		/// the first focus do not trigger voice playback.
		/// </summary>
		private bool PlayVo;
		private DragDropScrollList list_champions;
		private AttackTeam list_attackTeamR1;
		private AttackTeam list_attackTeamR2;
		private Sprite mc_championsHolder;
		private TextBase tf_myChampion;
		private Sprite mc_contentHolder;
		/// <summary>
		/// Matchup end time read in OnFocusIn. BattleTouchEndHandler compares it with the server
		/// time to block attacks once the war is ending.
		/// </summary>
		private DateTime matchupTime;
		public int R1TotalLeaders { get; private set; }
		public int R2TotalLeaders { get; private set; }
		/// <summary>
		/// Sets the menu identity. ViewId is also the value passed to DispatchExitView when a
		/// battle starts successfully.
		/// </summary>
		public GuildWarBattle()
		{
			Name = "menu_guild_warBattle";
			TitleStrId = "guildwar.attack_tab_battle";
			Energies = new List<string>()
			{
				"Energy"
			};
			ViewId = "menu_guild_war_battle";
		}

		/// <summary>
		/// Builds the display tree once: a champion inventory panel on the left, the two round
		/// blocks in mc_contentHolder, and the battle button. Event wiring happens separately in
		/// RegisterFocusedListeners.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			//Draw the content
			mc_contentHolder = new Sprite
			{
				Name = "mc_contentHolder",
				Visible = false
			};
			AddChild(mc_contentHolder);

			//Draw the inventory
			mc_championsHolder = new Sprite { Name = "mc_championsHolder" };
			AddChild(mc_championsHolder);

			//Draw inventory background       
			Sprite mc_bg = Utilities.Draw.DrawRectangle(0, 0, 563, 1153,
				0x202642);
			mc_bg.Name = "mc_bg";
			mc_championsHolder.AddChild(mc_bg);

			Sprite mc_border = Utilities.Draw.DrawRectangle(0, 0, 3, 1153, 0x526ea9);
			mc_border.Name = "mc_border";
			mc_border.X = 563;
			mc_championsHolder.AddChild(mc_border);

			BitmapBase mc_arrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
			mc_arrow.Name = "mc_arrow";
			mc_arrow.Center(0.5f);
			mc_arrow.X = 573;
			mc_arrow.Y = 515;

			mc_championsHolder.AddChild(mc_arrow);

			//Draw Text
			tf_myChampion = new TextBase
			{
				Name = "tf_myChampion",
				X = 48,
				Y = 80,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xEAECF6,
				StringID = "menu.scenario_your_champs",
				Align = TextFormatAlign.LEFT
			};
			mc_championsHolder.AddChild(tf_myChampion);

			//List
			Rectangle listshowing = new Rectangle(0, 0, 450, 1014);
			// The mask rectangle starts 25 left and 20 above the visible list area and is wider,
			// so portraits near the edges are not clipped.
			Rectangle mask = new Rectangle(-25, -20, 515, 1034);

			listSettings = new ListSettings(
				new TopAlignedList(),
				typeof(TeamSelectionChampionPortrait),
				listshowing,
				listshowing,
				0.8f,
				3,
				16,
				16,
				false,
				0.1f,
				0.1f,
				0.75f,
				20
				);
			list_champions = new DragDropScrollList(listSettings)
			{
				Name = "list_champions",
				X = 48,
				Y = 140
			};

			list_champions.AddMask(mask);
			list_champions.DeselectWhenSelected = true;
			list_champions.DeselectOldest = false;
			list_champions.SfxItemSelect = "sfx_ui_confirm";
			list_champions.SfxItemDeselect = "sfx_ui_item_deselect";
			mc_championsHolder.AddChild(list_champions);


			list_attackTeamR1 = new AttackTeam
			{
				Name = "list_attackTeamR1",
				X = 0,
				Y = 372
			};
			list_attackTeamR1.LabelAsset.Text = string.Format("{0} 1", LocalizationManager.FromStringID("menu.ultimateblitz_round"));
			mc_contentHolder.AddChild(list_attackTeamR1);
			list_attackTeamR1.Show();

			list_attackTeamR2 = new AttackTeam
			{
				Name = "list_attackTeamR2",
				X = 0,
				Y = 855
			};
			// Round 2 is the bottom block, so its separator is hidden.
			list_attackTeamR2.SeparatorAsset.Visible = false;
			list_attackTeamR2.LabelAsset.Text = string.Format("{0} 2", LocalizationManager.FromStringID("menu.ultimateblitz_round"));
			mc_contentHolder.AddChild(list_attackTeamR2);
			list_attackTeamR2.Show();


			//Draw the buttons
			btn_battle = new PurchaseButton(
			commonButton.btn_large_orange,
			110, 110,
			268,
			11,
			200, 64, 10, 90,
			64, false, 0.74f)
			{
				Name = "btn_battle",
				X = 1505,
				Y = 1160,
				CurrencyId = "Energy"
			};
			btn_battle.Textfield.Y = 64;
			btn_battle.LabelID = "menu.common_btn_battle";
			btn_battle.Cost = 10;
			btn_battle.Alpha = 0;
			btn_battle.SfxTouchEnd = "sfx_ui_button_special";
			AddChild(btn_battle);

			_inventoryBridge = Root.GetBridge<InventoryBridge>();

		}

		/// <summary>
		/// Each handler added here has a matching removal in UnregisterFocusedListeners, so list
		/// and team events reach this menu only while it has focus.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_champions.ItemData += ChampionsItemDataHandler;
			list_champions.ItemSelect += ChampionsItemSelectHandler;
			list_champions.ItemDeselect += ChampionsItemDeselectHandler;
			list_champions.ItemDragBegin += ChampionsItemDragBeginHandler;
			list_champions.ItemDragMove += ChampionsItemDragMoveHandler;
			list_champions.ItemDragEnd += ChampionsItemDragEndHandler;
			list_champions.ItemHold += ChampionsItemHoldHandler;

			// Both round blocks share the same handlers. TeamItemTouchEndHandler tells them apart
			// by comparing the sender with each block's TeamLoadouot.
			list_attackTeamR1.TeamLoadouot.ItemTouchEnd += TeamItemTouchEndHandler;
			list_attackTeamR1.TeamLoadouot.ItemHold += TeamItemHoldHandler;
			list_attackTeamR1.OpponentLoadouot.ItemHold += OpponentItemHoldHandler;

			list_attackTeamR2.TeamLoadouot.ItemTouchEnd += TeamItemTouchEndHandler;
			list_attackTeamR2.TeamLoadouot.ItemHold += TeamItemHoldHandler;
			list_attackTeamR2.OpponentLoadouot.ItemHold += OpponentItemHoldHandler;
			btn_battle.TouchEnd += BattleTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_champions.ItemData -= ChampionsItemDataHandler;
			list_champions.ItemSelect -= ChampionsItemSelectHandler;
			list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
			list_champions.ItemDragBegin -= ChampionsItemDragBeginHandler;
			list_champions.ItemDragMove -= ChampionsItemDragMoveHandler;
			list_champions.ItemDragEnd -= ChampionsItemDragEndHandler;
			list_champions.ItemHold -= ChampionsItemHoldHandler;
			list_attackTeamR1.TeamLoadouot.ItemTouchEnd -= TeamItemTouchEndHandler;
			list_attackTeamR1.TeamLoadouot.ItemHold -= TeamItemHoldHandler;
			list_attackTeamR1.OpponentLoadouot.ItemHold -= OpponentItemHoldHandler;
			list_attackTeamR2.TeamLoadouot.ItemTouchEnd -= TeamItemTouchEndHandler;
			list_attackTeamR2.TeamLoadouot.ItemHold -= TeamItemHoldHandler;
			list_attackTeamR2.OpponentLoadouot.ItemHold -= OpponentItemHoldHandler;
			btn_battle.TouchEnd -= BattleTouchEndHandler;
		}

		/// <summary>
		/// Releases the bridge reference and the inventory list that RefreshData filled.
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy();

			_inventoryBridge = null;

			_championList.Clear();
			_championList = null;
		}

		/// <summary>
		/// Data is rebuilt only when IsDataUpToDate is false, so coming back to this menu from a
		/// pushed child such as ChampionPreview keeps the current team choices.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				RefreshData();
				StartIntroAnimation();
				matchupTime = Root.Profile.GW_GetMatchupEndDate();
				// Set after RefreshData, so only selections made later by the player pass playVo
				// as true.
				PlayVo = true;
			}
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
			Root.GetBridge<SoundBridge>().StopVOSFX();
		}

		/// <summary>
		/// A drag can still be in progress when the menu is popped. The floating ghost portrait is
		/// removed and the reference cleared so that it neither stays on screen nor blocks the next
		/// drag.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			Root.GetBridge<SoundBridge>().StopMusic("m_ui_vs_singleplayer_stinger", true);
			if (mc_draggingItem != null)
			{
				if (mc_draggingItem.Parent != null)
				{
					RemoveChild(mc_draggingItem);
				}

				mc_draggingItem = null;
			}
			list_champions.ClearInteractions();
		}

		/// <summary>
		/// A GuildwarOpponent parameter means a real attack. Any other parameter leaves
		/// _OpponentArgs unchanged, and when it is null RefreshData shows the player's own defense
		/// teams as the opponent.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			if (e.Param != null && e.Param is GuildwarOpponent)
			{
				_OpponentArgs = e.Param as GuildwarOpponent;
			}

			Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle_start");
			Root.GetBridge<SoundBridge>().PlayMusic("m_ui_vs_singleplayer_stinger");
			list_attackTeamR1.LoadVfx();
			list_attackTeamR2.LoadVfx();
		}

		#region Refresh Methods
		/// <summary>
		/// Loads the inventory and gives each team three slots. It restores the saved Round0 and
		/// Round1 loadouts as list selections, fills the opponent side, and then updates the leader
		/// skills and the battle button.
		/// </summary>
		private void RefreshData()
		{
			_championList = _inventoryBridge.GetInventory(combatChampionFilter);
			list_champions.ItemCount = _championList.Count;
			// Three slots for each round, which matches the 3-champion checks in
			// ChampionsItemSelectHandler and the six-champion total in RefreshCapacities.
			list_attackTeamR1.TeamLoadouot.ItemCount = list_attackTeamR2.TeamLoadouot.ItemCount = 3;
			list_attackTeamR1.OpponentLoadouot.ItemCount = list_attackTeamR2.OpponentLoadouot.ItemCount = 3;

			// The loadout named Round0 belongs to the round 1 team (list_attackTeamR1) and Round1
			// belongs to the round 2 team.
			string loadoutNameRound0 = Root.GetBridge<PlayerProfileBridge>().GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Round0");
			string loadoutNameRound1 = Root.GetBridge<PlayerProfileBridge>().GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Round1");

			Loadout loadoutRound0 = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout(loadoutNameRound0);
			Loadout loadoutRound1 = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout(loadoutNameRound1);

			// Round 2 is replayed first with the flag set, so its champions are routed to
			// list_attackTeamR2 instead of filling round 1. The flag only has an effect if
			// AddToSelectedIndexes reaches ChampionsItemSelectHandler.
			forceAddToR2List = true;
			foreach (int id in loadoutRound1.TeamIds)
			{
				//Skip empty slots and champions that are dead in this war
				if (id >= 0 && !Root.Profile.GW_IsChampionsDead(id))
				{
					// If a saved ID is not in _championList, FindIndex returns -1 and that value
					// is passed on as it is.
					int uIndex = _championList.FindIndex(y => y.UniqueID == id);
					list_champions.AddToSelectedIndexes(uIndex);
				}
			}
			list_attackTeamR2.SetLeaderIndex(loadoutRound1.LeaderTraitIdx);
			// Cleared before the Round0 replay, so those champions follow the normal rule: round 1
			// first, round 2 once round 1 holds three.
			forceAddToR2List = null;

			foreach (int id in loadoutRound0.TeamIds)
			{
				//Skip empty slots and champions that are dead in this war
				if (id >= 0 && !Root.Profile.GW_IsChampionsDead(id))
				{
					int uIndex = _championList.FindIndex(y => y.UniqueID == id);
					list_champions.AddToSelectedIndexes(uIndex);
				}
			}
			list_attackTeamR1.SetLeaderIndex(loadoutRound0.LeaderTraitIdx);

			// Builds preview VOs for both opponent defense lists and sums their battle ratings
			// into OpponentBR for each round.
			if (_OpponentArgs != null)
			{
				List<ChampionVO> defenseVO = new List<ChampionVO>();
				List<ChampionVO> defenseVO2 = new List<ChampionVO>();
				int opponnentR1BR = 0;
				int opponnentR2BR = 0;
				foreach (LoadoutDataSimplified dataAssigned in _OpponentArgs.Defense.HeroesDefenseList)
				{
					ChampionVO opponentChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(dataAssigned.ChampionID);
					opponentChampion.Level = dataAssigned.Level;
					// Tier is one-based and Star is zero-based. For example, a tier 3 entry shows
					// as Star 2; the same Tier - 1 goes into MakeHeroDef.
					opponentChampion.Star = dataAssigned.Tier - 1;
					// A battle rating sent with the entry is used as it is. Otherwise it is
					// computed from a hero definition built from ID, tier and level, and counts as
					// 0 when Root is null. For example, entries rated 1200, 1500 and 900 give
					// OpponentBR 3600.
					if (dataAssigned.HasBattleRate())
					{
						opponnentR1BR += dataAssigned.BR;
						opponentChampion.BattleRating = dataAssigned.BR;
					}
					else
					{
						HeroDef heroDef = Root?.Stage.World.GetGameDatabase()?.MakeHeroDef(dataAssigned.ChampionID, dataAssigned.Tier - 1, dataAssigned.Level);
						opponnentR1BR += Root?.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(heroDef) ?? 0;
						opponentChampion.BattleRating = Root?.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(heroDef) ?? 0;
					}
					defenseVO.Add(opponentChampion);
				}

				foreach (LoadoutDataSimplified dataAssigned in _OpponentArgs.Defense.HeroesDefenseList2)
				{
					ChampionVO opponentChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(dataAssigned.ChampionID);
					opponentChampion.Level = dataAssigned.Level;
					opponentChampion.Star = dataAssigned.Tier - 1;
					if (dataAssigned.HasBattleRate())
					{
						opponnentR2BR += dataAssigned.BR;
						opponentChampion.BattleRating = dataAssigned.BR;
					}
					else
					{
						HeroDef heroDef = Root?.Stage.World.GetGameDatabase()?.MakeHeroDef(dataAssigned.ChampionID, dataAssigned.Tier - 1, dataAssigned.Level);
						opponnentR2BR += Root?.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(heroDef) ?? 0;
						opponentChampion.BattleRating = Root?.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(heroDef) ?? 0;
					}
					defenseVO2.Add(opponentChampion);
				}

				list_attackTeamR1.OpponentLoadouot.SetLoadout(defenseVO, 5);
				list_attackTeamR1.OpponentLoadouot.SetLeader(_OpponentArgs.Defense.LeaderTraitIdxDefense);
				list_attackTeamR1.OpponentBR = opponnentR1BR;
				list_attackTeamR2.OpponentLoadouot.SetLoadout(defenseVO2, 5);
				list_attackTeamR2.OpponentLoadouot.SetLeader(_OpponentArgs.Defense.LeaderTraitIdxDefense2);
				list_attackTeamR2.OpponentBR = opponnentR2BR;
			}
			else
			{
				List<ChampionVO> defenseVO2 = new List<ChampionVO>();
				List<ChampionVO> defenseVO = new List<ChampionVO>();

				PlayerProfileBridge playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
				Loadout defenseLoadout2 = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Defense"));
				Loadout defenseLoadout = playerProfileBridge.GetTeamLoadout(playerProfileBridge.GetLoadoutName(LevelType.GuildWar, "unassigned", "unassigned", "Defense2"));

				foreach (int champID in defenseLoadout2.TeamIds)
				{
					defenseVO.Add(Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(champID));
				}
				foreach (int champID in defenseLoadout.TeamIds)
				{
					defenseVO2.Add(Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(champID));
				}
				list_attackTeamR1.OpponentLoadouot.SetLoadout(defenseVO, 5);
				list_attackTeamR1.OpponentLoadouot.SetLeader(defenseLoadout2.LeaderTraitIdx);
				list_attackTeamR2.OpponentLoadouot.SetLoadout(defenseVO2, 5);
				list_attackTeamR2.OpponentLoadouot.SetLeader(defenseLoadout.LeaderTraitIdx);
			}

			list_attackTeamR1.RefreshLeaderSkill();
			list_attackTeamR2.RefreshLeaderSkill();

			RefreshBattleState();
		}

		/// <summary>
		/// Caps the list at six selections, three per round, and then updates the battle button.
		/// Every selection change ends here.
		/// </summary>
		private void RefreshCapacities()
		{
			list_champions.MaxSelectableItems = 6;
			RefreshBattleState();
		}

		/// <summary>
		/// The button accepts input only when each round has at least one champion. Teams that are
		/// not full are handled later by the partial-loadout prompt in BattleTouchEndHandler.
		/// </summary>
		private void RefreshBattleState()
		{
			btn_battle.MouseEnabled =
				list_attackTeamR1.TeamLoadouot.Champions.Any(x => x != null)
			&& list_attackTeamR2.TeamLoadouot.Champions.Any(x => x != null);
		}
		#endregion

		#region Animations
		/// <summary>
		/// The content slides right from X 460 to 745, and the inventory panel slides in from fully
		/// off-screen on the left (X = -Width) to 0. The two round blocks receive different start
		/// values, 0 and 100. The battle button fades from the zero alpha set in Init.
		/// </summary>
		private void StartIntroAnimation()
		{
			mc_contentHolder.X = 460f;
			mc_contentHolder.Visible = true;
			TweenMax.To(mc_contentHolder, 300, new
			{
				Precision = 1000,
				X = 745
			});
			list_attackTeamR1.Animate(0);
			list_attackTeamR2.Animate(100);

			mc_championsHolder.X = -mc_championsHolder.Width;
			TweenMax.To(mc_championsHolder, 260, new
			{
				Precision = 1000,
				X = 0
			});

			TweenMax.To(btn_battle, 260, new
			{
				Precision = 1000,
				Alpha = 1,
				Scale = 990
			});
		}
		#endregion
		#region AttackTeam Handlers

		/// <summary>
		/// Opens ChampionPreview for an opponent portrait after clearing IsChampion on that VO.
		/// Empty or hold-disabled portraits are ignored.
		/// </summary>
		private void OpponentItemHoldHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
			if (Root == null || item.ChampionVO is null || item.IsHoldDisabled || item.ChampionVO == null)
			{
				return;
			}
			item.ChampionVO.IsChampion = false;
			Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(item.ChampionVO));
		}

		private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
			if (Root == null || item.ChampionVO is null || item.IsHoldDisabled || item.ChampionVO == null)
			{
				return;
			}
			Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(item.ChampionVO));
		}

		/// <summary>
		/// Tapping a filled team slot removes that champion from the team and from the inventory
		/// selection. Empty slots are ignored.
		/// </summary>
		private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			TeamLoadoutList list = sender as TeamLoadoutList;
			if (list.Champions[e.ItemIndex] is null)
			{
				return;
			}
			TeamSelectionChampionPortrait item;
			ChampionVO champ = (e.DisplayItem as TeamSelectionChampionPortrait).ChampionVO;
			// AttackTeam can be stored here because it is assignable to DefenseTeam. Any sender
			// other than the round 1 list is treated as round 2.
			DefenseTeam TeamList;
			if (list == list_attackTeamR1.TeamLoadouot)
			{
				TeamList = list_attackTeamR1;
			}
			else
			{
				TeamList = list_attackTeamR2;
			}

			// The dictionary lookups must happen before the Remove below, because that Remove
			// deletes the UniqueID-to-data-index entry these lines read.
			item = list_champions.GetItemByDataIndex(TeamList.Team_selectedIndexes[champ.UniqueID]) as TeamSelectionChampionPortrait;

			list_champions.SelectedIndexes.Remove(TeamList.Team_selectedIndexes[champ.UniqueID]);
			TeamList.Team_selectedIndexes.Remove(champ.UniqueID);
			TeamList.RemoveChampionFromTeam(champ, item);
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");

			RefreshCapacities();
		}
		#endregion

		/// <summary>
		/// Blocks the attack when the matchup ends in under a second or has already ended: a gap of
		/// 400 ms, or any negative gap, brings up the war-ended alert. The check only applies
		/// against a real opponent.
		/// </summary>
		private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			//Check if the war hasn't ended
			DateTime CurrDate = Root.Profile.GetServerTime();
			TimeSpan temp = matchupTime - CurrDate;
			if (temp.TotalMilliseconds < 1000f && _OpponentArgs != null)
			{
				Root.GetControl<GenericAlert>().Alert(
					"guildwar.battle_error_war_ended",
					"guildwar.error_war_ended_title",
					"menu.common_btn_ok",
					"menu.common_btn_cancel",
					ConfirmationEndWarCallBack, showCloseButton: false);
			}
			else
			{
				List<int> team1 = new List<int>();
				List<int> team2 = new List<int>();

				// Only filled slots contribute. For example, two full rounds give 3 + 3 = 6 IDs,
				// and each list keeps slot order with empty slots skipped.
				var team1champions = list_attackTeamR1.TeamLoadouot.GetAllItems();
				var team2champions = list_attackTeamR2.TeamLoadouot.GetAllItems();


				foreach (ChampionPortraitItem champItem in team1champions)
				{
					if (champItem.ChampionVO != null)
					{
						team1.Add(champItem.ChampionVO.UniqueID);
					}
				}

				foreach (ChampionPortraitItem champItem in team2champions)
				{
					if (champItem.ChampionVO != null)
					{
						team2.Add(champItem.ChampionVO.UniqueID);
					}
				}

				// Fewer than six champions in total, such as 3 + 2, asks for confirmation first.
				// BattleValidationCallback then rebuilds the ID lists and sends the request only
				// on Confirm.
				if (team1.Count + team2.Count < 6)
				{

					Root.GetControl<GenericAlert>().Alert(
						"menu.teamselection_warning_partial_loadout",
						"menu.common_alert_title_warning",
						"menu.common_btn_yes",
						"menu.common_btn_no",
						BattleValidationCallback, true);
					return;
				}
				MoreAsync.FireAndForgetTask(StartBattleRequest(taskTokenSource.Token, team1, team2));
			}
		}

		/// <summary>
		/// Root is null once the menu is no longer attached, and then the answer is ignored. The
		/// team lists are read again here because they are read at answer time.
		/// </summary>
		private void BattleValidationCallback(object sender, PopUpAnswer args)
		{
			if (Root == null)
			{
				return;
			}
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				List<int> team1 = new List<int>();
				List<int> team2 = new List<int>();

				var team1champions = list_attackTeamR1.TeamLoadouot.GetAllItems();
				var team2champions = list_attackTeamR2.TeamLoadouot.GetAllItems();


				foreach (var champItem in team1champions)
				{
					if (champItem.ChampionVO != null)
					{
						team1.Add(champItem.ChampionVO.UniqueID);
					}
				}

				foreach (var champItem in team2champions)
				{
					if (champItem.ChampionVO != null)
					{
						team2.Add(champItem.ChampionVO.UniqueID);
					}
				}

				MoreAsync.FireAndForgetTask(StartBattleRequest(taskTokenSource.Token, team1, team2));
			}
		}

		/// <summary>
		/// Sends the start request while the throbber covers the battle button. Root is cached
		/// first, so the catch and finally blocks can still reach the throbber and the alerts.
		/// TransactionEnd in finally always pairs with TransactionBegin under the same key.
		/// </summary>
		private async Task StartBattleRequest(CancellationToken ct, List<int> team1, List<int> team2)
		{
			var root = Root;
			try
			{
				root?.GetControl<Throbber>().TransactionBegin("StartGuildwarBattle", btn_battle);
				// The target is the opponent's FedId, or the player's own FedId when no opponent
				// was passed. Each round's leader index is sent with its team.
				var result = await Root.Profile.StartGuildWarMissionTask(ct
																		, _OpponentArgs?.FedId ?? (string)Root.Profile.FedId
																		, team1
																		, list_attackTeamR1.DefenseTeamLeaderIndex
																		, team2
																		, list_attackTeamR2.DefenseTeamLeaderIndex);
				// A cancellation here, or one thrown by the request, is caught by the catch block
				// below, which shows the generic unknown-transaction alert like any other
				// exception.
				ct.ThrowIfCancellationRequested();

				switch (result.SubStatus)
				{
					case GuildWarMissionStatus.Success:

						Root.GetBridge<SoundBridge>().StopVOSFX();
						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle");
						TutorialBridgeRef.DispatchExitView(ViewId);

						Root.GetBridge<SoundBridge>().RemoveReverbOverride();
						// On success the chosen opponent is stored in the profile and the guild
						// war data flag is set to false.
						Root.Profile.GW_SetPreSelectedOpponent(_OpponentArgs);
						Root.Profile.GW_SetGuildwarDataOutdated(false);
						break;
					case GuildWarMissionStatus.NotEnoughEnergy:
						NotEnoughCurrencyPopUp popUp = new NotEnoughCurrencyPopUp("Energy", MenuStack, null, Root);
						popUp.Name = "mc_notEnoughEnergy";
						Root.LayerPopUps.AddChild(popUp);
						popUp.Show();
						break;

					case GuildWarMissionStatus.Failed:
						root?.GetControl<GenericAlert>().Alert(
							"guildwar.battle_error_war_ended",
							"guildwar.error_war_ended_title",
							"menu.common_btn_ok",
							"menu.common_btn_cancel",
							ConfirmationCallBack, showCloseButton: false);
						break;
					case GuildWarMissionStatus.OppNotInClan:
						root?.GetControl<GenericAlert>().Alert(
							"guildwar.error_player_not_in_guild_body",
							"guildwar.error_player_not_in_guild_title",
							"menu.common_btn_ok",
							"menu.common_btn_cancel",
							ConfirmationCallBack, showCloseButton: false);
						break;

					// Same effect as ConfirmationCallBack but without an alert: the hub is forced
					// to update and this menu is popped.
					case GuildWarMissionStatus.InvalidTeam:
						Root?.MenuStack?.GetMenuByType<GuildWarHub>()?.ForceCriticalUpdate();
						MenuStack.Pop();
						break;

					default:
						root?.UnknownAlert(isTransaction: false, debugMsg: result.SubStatus.ToString());
						break;
				}
			}
			catch
			{
				root?.GetControl<GenericAlert>().Alert(
				"menu.error_transaction_unknown_body",
				"menu.error_transaction_unknown_title",
				"menu.common_btn_ok",
				"menu.common_btn_cancel", showCloseButton: false);
			}
			finally
			{
				root?.GetControl<Throbber>().TransactionEnd("StartGuildwarBattle");
			}
		}

		/// <summary>
		/// Either button has the same effect: the guild war hub is forced into a critical update
		/// and this menu is popped.
		/// </summary>
		private void ConfirmationCallBack(object sender, PopUpAnswer args)
		{
			if (Root == null)
			{
				return;
			}
			MenuStack?.GetMenuByType<GuildWarHub>()?.ForceCriticalUpdate();
			MenuStack.Pop();
		}
		/// <summary>
		/// Either answer clears the hub's IsDataUpToDate flag and pops this menu.
		/// </summary>
		private void ConfirmationEndWarCallBack(object sender, PopUpAnswer args)
		{
			if (Root == null)
			{
				return;
			}
			var guildWarHub = MenuStack.GetMenuByType<GuildWarHub>();
			if (guildWarHub != null)
				guildWarHub.IsDataUpToDate = false;
			MenuStack.Pop();
		}

		#region ChampionsList Handlers

		/// <summary>
		/// Binds a recycled list portrait to the champion at its data index. Selection state comes
		/// from SelectedIndexes, so scrolling keeps highlights correct.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO champion = _championList[e.ItemIndex];
			TeamSelectionChampionPortrait item = (TeamSelectionChampionPortrait)e.DisplayItem;
			item.ShowLeaderSkillIcon = true;
			item.UseBitmapBase = true;
			item.ChampionVO = champion;
			item.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
			// Champions dead in this war are greyed out, locked and unable to take input, so they
			// can be neither selected nor dragged.
			item.IsGrayedOut = item.IsLocked = Root.Profile.GW_IsChampionsDead(champion.UniqueID);
			item.MouseChildren = item.MouseEnabled = !Root.Profile.GW_IsChampionsDead(champion.UniqueID);
			// Cleared because list_champions plays its own select and deselect sounds, which are
			// set in Init.
			item.SfxTouchEnd = "";
		}

		/// <summary>
		/// Routing: during the forced round 2 replay, the champion goes to round 2 while it has
		/// fewer than three. Otherwise it goes to round 1 until that team holds three, and then to
		/// round 2. For example, with round 1 full and round 2 holding one, the champion goes to
		/// round 2. The data index is recorded so that later removal can find the list portrait.
		/// </summary>
		private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO champion = _championList[e.ItemIndex];
			TeamSelectionChampionPortrait item = e.DisplayItem as TeamSelectionChampionPortrait;
			if (forceAddToR2List == true
				&& list_attackTeamR2.TeamLoadouot.Champions.Count(x => x != null) < 3)
			{
				list_attackTeamR2.AddChampionToTeam(champion, item, playVo: PlayVo);
				list_attackTeamR2.Team_selectedIndexes[champion.UniqueID] = e.ItemIndex;
			}
			else
			{
				if (list_attackTeamR1.TeamLoadouot.Champions.Count(x => x != null) < 3)
				{
					list_attackTeamR1.AddChampionToTeam(champion, item, playVo: PlayVo);
					list_attackTeamR1.Team_selectedIndexes[champion.UniqueID] = e.ItemIndex;
				}
				else
				{
					list_attackTeamR2.AddChampionToTeam(champion, item, playVo: PlayVo);
					list_attackTeamR2.Team_selectedIndexes[champion.UniqueID] = e.ItemIndex;
				}
			}
			RefreshCapacities();
		}

		/// <summary>
		/// Membership is checked only in round 1's dictionary; any champion not found there is
		/// removed from round 2.
		/// </summary>
		private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO champion = _championList[e.ItemIndex];
			TeamSelectionChampionPortrait item = e.DisplayItem as TeamSelectionChampionPortrait;
			//Check if item is present in the round 1 team
			if (list_attackTeamR1.Team_selectedIndexes.Any(x => x.Key == champion.UniqueID))
			{
				list_attackTeamR1.RemoveChampionFromTeam(champion, item);
				list_attackTeamR1.Team_selectedIndexes.Remove(champion.UniqueID);
			}
			else
			{
				list_attackTeamR2.RemoveChampionFromTeam(champion, item);
				list_attackTeamR2.Team_selectedIndexes.Remove(champion.UniqueID);
			}
			RefreshCapacities();
		}

		/// <summary>
		/// Starts a drag only if none is active and the portrait is not already selected. Selected
		/// champions are already in a team and are removed by tapping instead.
		/// </summary>
		private void ChampionsItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
		{
			if (mc_draggingItem == null)
			{
				ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
				if (item.IsSelected) return;

				// The ghost is a new portrait with hold disabled, so a long press on it does not
				// open a preview. It starts 5 pixels up and left of the source portrait's center.
				mc_draggingItem = new TeamSelectionChampionPortrait
				{
					IsHoldDisabled = true,
					UseBitmapBase = true,
					ChampionVO = item.ChampionVO
				};

				Rectangle itemBounds = item.GetBounds(Stage);
				Vector2 itemPos = GlobalToLocal(itemBounds.Center);
				mc_draggingItem.X = itemPos.X - 5;
				mc_draggingItem.Y = itemPos.Y - 5;
				AddChild(mc_draggingItem);
				// Remembered because the drop handler needs the data index of the dragged champion
				// in list_champions.
				_dragItemIndexOfChampionsList = e.ItemIndex;

				// Scrolling is stopped so the drag gesture does not also scroll the list.
				// ChampionsItemDragEndHandler turns it back on.
				list_champions.IsScrollable = false;

				TweenMax.From(mc_draggingItem, 100, new
				{
					ScaleX = .8f,
					ScaleY = .8f,
					ease = new EaseDelegate(Easing.Back.EaseOut)
				});
			}
		}

		/// <summary>
		/// Moves the ghost to the touch point, clamped to a protected area. With Flash-style (x, y,
		/// width, height) arguments, the area spans x from 50 to Global.Master.Right and y from 190
		/// to Global.Master.Bottom - 75. For example, a touch at local x 20 puts the ghost at x 50.
		/// </summary>
		private void ChampionsItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
		{
			if (mc_draggingItem != null)
			{
				Vector2 stagePos = e.StagePos;
				Vector2 localPos = GlobalToLocal(stagePos);

				const int PROTECT_OFFSET = 50;
				Rectangle restrictedRect = new Rectangle(
					PROTECT_OFFSET,
					190,
					Global.Master.Right - PROTECT_OFFSET,
					Global.Master.Bottom - 265);

				if (!restrictedRect.ContainsPoint(localPos))
				{
					if (localPos.X < restrictedRect.X)
						localPos.X = restrictedRect.X;
					else if (localPos.X > restrictedRect.Right)
						localPos.X = restrictedRect.Right;
					if (localPos.Y < restrictedRect.Y)
						localPos.Y = restrictedRect.Y;
					else if (localPos.Y > restrictedRect.Bottom)
						localPos.Y = restrictedRect.Bottom;
				}

				mc_draggingItem.X = localPos.X;
				mc_draggingItem.Y = localPos.Y;
			}
		}

		/// <summary>
		/// Drops the ghost on the first team slot whose center lies within 150 pixels of the
		/// ghost's center on both axes, checking round 1 first. A drop anywhere else adds nothing.
		/// Either way the ghost is removed, scrolling is turned back on and capacities are
		/// refreshed.
		/// </summary>
		private void ChampionsItemDragEndHandler(object sender, EventArgs e)
		{
			if (mc_draggingItem != null)
			{
				Rectangle itemBounds = mc_draggingItem.GetBounds(Stage);
				Vector2 itemPos = GlobalToLocal(itemBounds.Center);

				var team1champions = list_attackTeamR1.TeamLoadouot.GetAllItems();
				foreach (ChampionPortraitItem teamMemberItem in team1champions)
				{
					Rectangle memberBounds = teamMemberItem.GetBounds(Stage);
					Vector2 memberPos = GlobalToLocal(memberBounds.Center);

					const float SNAP_DISTANCE = 150;
					if (Math.Abs(itemPos.X - memberPos.X) < SNAP_DISTANCE && Math.Abs(itemPos.Y - memberPos.Y) < SNAP_DISTANCE)
					{
						// An occupied slot is emptied first: its champion loses its dictionary
						// entry and its list selection, then leaves the team, before the dragged
						// champion takes its place.
						if (teamMemberItem.ChampionVO != null)
						{
							int champToRemovedLoadoutDataIndex = list_attackTeamR1.Team_selectedIndexes[teamMemberItem.ChampionVO.UniqueID];
							list_attackTeamR1.Team_selectedIndexes.Remove(teamMemberItem.ChampionVO.UniqueID);
							list_champions.SelectedIndexes.Remove(champToRemovedLoadoutDataIndex);
							TeamSelectionChampionPortrait item =
								list_champions.GetItemByDataIndex(champToRemovedLoadoutDataIndex) as
									TeamSelectionChampionPortrait;
							list_attackTeamR1.RemoveChampionFromTeam(teamMemberItem.ChampionVO, item);
						}

						teamMemberItem.ChampionVO = mc_draggingItem.ChampionVO;
						TweenMax.To(teamMemberItem,
							30, new { AlphaFrom = .15f, Alpha = .15f, RepeatCount = 1, Yoyo = true, Reverse = true });
						TweenMax.From(teamMemberItem, 60, new { ScaleX = .8f, ScaleY = .8f, ease = new EaseDelegate(Easing.Back.EaseOut) });

						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");

						// Selection is written straight into SelectedIndexes, and
						// AddChampionToTeam is called with this slot's index instead of going
						// through ChampionsItemSelectHandler. As a result, the champion lands in
						// the exact slot it was dropped on.
						list_attackTeamR1.Team_selectedIndexes[mc_draggingItem.ChampionVO.UniqueID] =
							_dragItemIndexOfChampionsList;
						list_champions.SelectedIndexes.Add(_dragItemIndexOfChampionsList);

						TeamSelectionChampionPortrait selectedChampionItem =
							list_champions.GetItemByDataIndex(_dragItemIndexOfChampionsList) as
								TeamSelectionChampionPortrait;

						if (selectedChampionItem.IsStrongest)
						{
							selectedChampionItem.IsStrongest = false;
						}

						list_attackTeamR1.AddChampionToTeam(mc_draggingItem.ChampionVO,
						   selectedChampionItem,
						   list_attackTeamR1.TeamLoadouot.GetItemIndex(teamMemberItem), PlayVo);
						break;
					}
				}

				// Same drop logic for round 2. This loop runs even after a round 1 match.
				var team2champions = list_attackTeamR2.TeamLoadouot.GetAllItems();
				foreach (ChampionPortraitItem teamMemberItem in team2champions)
				{
					Rectangle memberBounds = teamMemberItem.GetBounds(Stage);
					Vector2 memberPos = GlobalToLocal(memberBounds.Center);

					const float SNAP_DISTANCE = 150;
					if (Math.Abs(itemPos.X - memberPos.X) < SNAP_DISTANCE && Math.Abs(itemPos.Y - memberPos.Y) < SNAP_DISTANCE)
					{
						if (teamMemberItem.ChampionVO != null)
						{
							int champToRemovedLoadoutDataIndex = list_attackTeamR2.Team_selectedIndexes[teamMemberItem.ChampionVO.UniqueID];
							list_attackTeamR2.Team_selectedIndexes.Remove(teamMemberItem.ChampionVO.UniqueID);
							list_champions.SelectedIndexes.Remove(champToRemovedLoadoutDataIndex);
							TeamSelectionChampionPortrait item =
								list_champions.GetItemByDataIndex(champToRemovedLoadoutDataIndex) as
									TeamSelectionChampionPortrait;
							list_attackTeamR2.RemoveChampionFromTeam(teamMemberItem.ChampionVO, item);
						}

						teamMemberItem.ChampionVO = mc_draggingItem.ChampionVO;
						TweenMax.To(teamMemberItem,
							30, new { AlphaFrom = .15f, Alpha = .15f, RepeatCount = 1, Yoyo = true, Reverse = true });
						TweenMax.From(teamMemberItem, 60, new { ScaleX = .8f, ScaleY = .8f, ease = new EaseDelegate(Easing.Back.EaseOut) });

						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");

						list_attackTeamR2.Team_selectedIndexes[mc_draggingItem.ChampionVO.UniqueID] =
							_dragItemIndexOfChampionsList;
						list_champions.SelectedIndexes.Add(_dragItemIndexOfChampionsList);

						TeamSelectionChampionPortrait selectedChampionItem =
							list_champions.GetItemByDataIndex(_dragItemIndexOfChampionsList) as
								TeamSelectionChampionPortrait;

						if (selectedChampionItem.IsStrongest)
						{
							selectedChampionItem.IsStrongest = false;
						}

						list_attackTeamR2.AddChampionToTeam(mc_draggingItem.ChampionVO,
						   selectedChampionItem, list_attackTeamR2.TeamLoadouot.GetItemIndex(teamMemberItem), PlayVo);
						break;
					}
				}
				RemoveChild(mc_draggingItem);
				mc_draggingItem = null;
			}

			if (list_champions.IsScrollable == false)
			{
				list_champions.IsScrollable = true;
			}

			RefreshCapacities();
		}

		/// <summary>
		/// A long press on an inventory portrait stops list scrolling and opens ChampionPreview for
		/// that champion. Scrolling is turned back on in ChampionsItemDragEndHandler.
		/// </summary>
		private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
		{
			list_champions.IsScrollable = false;
			TeamSelectionChampionPortrait item = e.DisplayItem as TeamSelectionChampionPortrait;
			if (item != null)
				if (Root != null)
					Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(item.ChampionVO));
		}
		#endregion
	}
}
