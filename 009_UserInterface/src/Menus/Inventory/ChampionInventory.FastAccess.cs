/*
 * Gives ChampionInventory a lookup from member names to small integer tokens, and from tokens back
 * to the members' current values, handing names and tokens it does not hold to MenuBase. cli turns
 * a (type, member) key into a token and builds its 60-entry table on the first call. A miss goes
 * to MenuBase.dsl with the level raised by one, and a hit comes back with the level packed into
 * bits 24 and above. GetFastValue runs the other way: a nonzero level is passed to the base class
 * lowered by one, and level 0 picks the member by token from a switch, so the numbers 1 to 60 in
 * both places must name the same members.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Game;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
	public partial class ChampionInventory : MenuBase, IFastAccess
	{
		/// <summary>
		/// Reads one member's current value by token. The level counts the steps between this class
		/// and the class that owns the token, matching the level cli packs into its result. This
		/// method answers only level 0 itself, and it returns object, so callers must cast to the
		/// member's type.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			// A nonzero level is passed to base.__n7e112281d370f3d69a0cd4d1 lowered by one, so
			// level 2 arrives there as 1. This undoes one step of cli, which raises the level by
			// one each time it hands a key to MenuBase.dsl.
			if (level != 0)
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);

			// Level 0 means the token belongs to this class. Each case number must equal the value
			// cli stores for the same member name: for example, cli maps "_shownStats" to 5, and
			// case 5 returns _shownStats. Adding, removing or renumbering a member means changing
			// both tables together, or lookups return the wrong member.
			switch (token)
			{
				// Cases 1 to 48 follow the same order as the names in cli's table, so the Nth name
				// listed there is returned by case N.
				case 1:
					return this._param;
				case 2:
					return this._inventoryBridge;
				case 3:
					return this._animationBridge;
				case 4:
					return this._previewSkinData;
				case 5:
					return this._shownStats;
				case 6:
					return this._reservedDisplayItemIndex;
				case 7:
					return this.metaComponent;
				case 8:
					return this.isFirstTime;
				case 9:
					return this._gamepadComponent;
				case 10:
					return this.PlayVo;
				case 11:
					return this._currentTab;
				case 12:
					return this.tf_noChampionSelected;
				case 13:
					return this.tf_noChampionAvailable;
				case 14:
					return this.mc_tabButtonHolder;
				case 15:
					return this.btn_stats;
				case 16:
					return this.btn_skills;
				case 17:
					return this.btn_gear;
				case 18:
					return this.btn_awaken;
				case 19:
					return this.btn_rating;
				case 20:
					return this.btn_outfits;
				case 21:
					return this.mc_filterHolder;
				case 22:
					return this.btn_elementFilter;
				case 23:
					return this.btn_starFilter;
				case 24:
					return this.btn_levelFilter;
				case 25:
					return this.btn_mobaFilter;
				case 26:
					return this.btn_classFilter;
				case 27:
					return this.btn_filterReset;
				case 28:
					return this.mc_filterSeparator;
				case 29:
					return this.btn_tabGrid;
				case 30:
					return this.btn_tabList;
				case 31:
					return this.mc_gridBackground;
				case 32:
					return this.mc_mainHolder;
				case 33:
					return this.mc_ratingTab;
				case 34:
					return this.mc_infosTab;
				case 35:
					return this.mc_statsTab;
				case 36:
					return this.mc_skillsTab;
				case 37:
					return this.mc_gearTab;
				case 38:
					return this.mc_awakenTab;
				case 39:
					return this.mc_outfitsTab;
				case 40:
					return this.btn_collectionBook;
				case 41:
					return this.list_champions;
				case 42:
					return this.mc_modelHitzone;
				case 43:
					return this.btn_option;
				case 44:
					return this.mc_gradientBackground;
				case 45:
					return this.mc_speciaLogo;
				case 46:
					return this.btn_hint;
				case 47:
					return this.tf_championCount;
				case 48:
					return this.IsDataUpToDate;
				// Cases 49 to 60 are the members the other pieces of this class declare (filters, the
				// champion list and selection, the rating, the current tab, the gear tab).
				case 49:
					return this.Filter;
				case 50:
					return this.GridFilter;
				case 51:
					return this.Champions;
				case 52:
					return this.SelectedChampion;
				case 53:
					return this.SelectedChampionUniqueID;
				case 54:
					return this.UserVote;
				case 55:
					return this.Rating;
				case 56:
					return this.CurrentTab;
				case 57:
					return this.BackgroundVFXPath;
				case 58:
					return this.TabGear;
				case 59:
					return this.GearTabButton;
				case 60:
					return this.ListChampions;
				// Any token outside 1 to 60 at level 0 lands here, including 0 and negative
				// values. It throws FastAccessException carrying the token rather than returning
				// null.
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on a static method locks on the type. Concurrent first callers therefore
		/// cannot both build the table or read it half filled, and every later call also takes that
		/// lock.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int cli(FastTokenKey fastTokenKey, int level)
		{
			// The table is built on the first call and kept for all later calls; its capacity of
			// 60 equals its entry count. Each key pairs the assembly-qualified type name with one
			// member name, and its value is the token that GetFastValue switches on.
			if (__FastAccessMap == null)
				__FastAccessMap = new Dictionary<FastTokenKey, int>(60)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_param")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_inventoryBridge")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_animationBridge")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_previewSkinData")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_shownStats")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_reservedDisplayItemIndex")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "metaComponent")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "isFirstTime")] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_gamepadComponent")] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "PlayVo")] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "_currentTab")] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "tf_noChampionSelected")] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "tf_noChampionAvailable")] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_tabButtonHolder")] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_stats")] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_skills")] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_gear")] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_awaken")] = 18,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_rating")] = 19,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_outfits")] = 20,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_filterHolder")] = 21,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_elementFilter")] = 22,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_starFilter")] = 23,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_levelFilter")] = 24,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_mobaFilter")] = 25,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_classFilter")] = 26,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_filterReset")] = 27,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_filterSeparator")] = 28,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_tabGrid")] = 29,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_tabList")] = 30,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_gridBackground")] = 31,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_mainHolder")] = 32,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_ratingTab")] = 33,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_infosTab")] = 34,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_statsTab")] = 35,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_skillsTab")] = 36,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_gearTab")] = 37,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_awakenTab")] = 38,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_outfitsTab")] = 39,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_collectionBook")] = 40,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "list_champions")] = 41,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_modelHitzone")] = 42,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_option")] = 43,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_gradientBackground")] = 44,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "mc_speciaLogo")] = 45,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "btn_hint")] = 46,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "tf_championCount")] = 47,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "IsDataUpToDate")] = 48,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "Filter")] = 49,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "GridFilter")] = 50,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "Champions")] = 51,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "SelectedChampion")] = 52,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "SelectedChampionUniqueID")] = 53,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "UserVote")] = 54,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "Rating")] = 55,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "CurrentTab")] = 56,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "BackgroundVFXPath")] = 57,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "TabGear")] = 58,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "GearTabButton")] = 59,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.ChampionInventory", "ListChampions")] = 60
				};

			// On a miss, the key names no member listed here, so it goes to MenuBase.dsl with the
			// level raised by one, and that result is returned unchanged. On a hit, the token sits
			// in the low bits and the level starts at bit 24. Token 5 at level 0 gives 5, and
			// token 5 at level 2 gives 5 | 0x02000000 = 33554437. Tokens up to 60 stay far below
			// bit 24, so the two parts never overlap.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out int value))
				return MenuBase.dsl(fastTokenKey, level + 1);
			else
				return value | (level << 24);
		}
	}
}
