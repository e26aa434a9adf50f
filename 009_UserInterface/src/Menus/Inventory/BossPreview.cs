/*
 * Shows a read-only preview popup for a boss or champion: its name and type, element, star tier,
 * level with optional progress bar, and a fixed list of stats. Init builds and positions every
 * child control, and the ChampionVO setter either refreshes them at once when this menu is on top
 * of MenuStack or marks the data stale so that OnFocusIn refreshes it later. The stats list asks
 * for each row through StatsItemDataHandler, which reads the stat at the same index in
 * _shownStats. SetFastValue, GetFastValue and ckn map fields to integer tokens, so that fields can
 * be read and written by number.
 */
#pragma warning disable 414
#pragma warning disable 109

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using System;
using System.Collections.Generic;
using T = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;

namespace UserInterface.Menus.Inventory
{
	public class BossPreview : Components.PopUpMenu, IFastAccess
	{
        /// <summary>
        /// The order of this list sets the order of the stat rows, and its Count is the list's item
        /// count.
        /// </summary>
        private List<Game.Stats.Type> _shownStats;

		private Components.NineSliceBase mc_background;
		private Components.BitmapBase mc_levelBg;
		private UserInterface.Controls.CommonButtons.CloseButton btn_close;
		private UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem btn_champion;
		private Components.TextBase tf_name;
		private UserInterface.Controls.CommonMisc.ElementIcon mc_element;
		private UserInterface.Controls.StarComponent.LinearStarComponent cmp_tier;
		private Components.TextBase tf_level;
		private Components.TextBase tf_title;
		private Components.ProgressBar cmp_levelProgression;
		private Components.TextBase tf_levelPercent;
		private Components.ScrollableListBase list_stats;
		
		/// <summary>
		/// Setting this through SetFastValue token 14 runs the same refresh-or-mark-stale logic as
		/// a direct assignment.
		/// </summary>
		public T ChampionVO
		{
			get { return btn_champion.ChampionVO; }
			set
			{
				btn_champion.ChampionVO = value;
				
				// A menu that is not on top only clears IsDataUpToDate, and OnFocusIn redraws it
				// once it gains focus.
				if (MenuStack.Top == this)
				{
					RefreshData();
				}
				else
				{
					IsDataUpToDate = false;
				}
			}
		}
		
		/// <summary>
		/// Creates no controls here; Init does that, so btn_champion must exist before ChampionVO
		/// is read or set.
		/// </summary>
		public BossPreview()
		{
			Name = "menu_bossPreview";
            _shownStats = new List<Game.Stats.Type>();
            _shownStats.Add(Game.Stats.Type.Attack);
            _shownStats.Add(Game.Stats.Type.Health);
            _shownStats.Add(Game.Stats.Type.HealthPerSecond);
            _shownStats.Add(Game.Stats.Type.Accuracy);
            _shownStats.Add(Game.Stats.Type.AttackSpeed);
            _shownStats.Add(Game.Stats.Type.Defense);
            _shownStats.Add(Game.Stats.Type.CritRate);
            _shownStats.Add(Game.Stats.Type.Resistance);
		}
		
		protected override void Init()
		{
			base.Init();

			mc_background = new Components.NineSliceBase(Assets.menuPopup.popup_strechable, 1024, 1064, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			
			mc_levelBg = new Components.BitmapBase(Assets.menuHeroInventory.infos_bg);
			mc_levelBg.Name = "mc_levelBg";
			mc_levelBg.X = 95;
			mc_levelBg.Y = 405;
			mc_content.AddChild(mc_levelBg);

			// Each row is built by StatItemCreateHandler and filled by StatsItemDataHandler; rows
			// stay empty until RefreshData sets ItemCount.
			list_stats = new Components.ScrollableListBase(ListStrategies.HORIZONTAL, typeof(Controls.ChampionStatItem), new Rectangle(0, 0, 1015, 425), new Rectangle(0, 0, 1015, 425), 1, 2, 15, 30);
			list_stats.Name = "list_stats";
			list_stats.X = 96;
			list_stats.Y = 600;
			list_stats.AddMask();
			list_stats.CreateItemFunction = StatItemCreateHandler;
            mc_content.AddChild(list_stats);

			tf_title = new Components.TextBase();
			tf_title.Name = "tf_title";
			tf_title.Y = 76;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 0xEAECF6;
			// Takes the background's width so that the title can span the whole popup.
			tf_title.Width = mc_background.Width;
			tf_title.IsUpperCase = true;
			tf_title.UseDefaultShadow = false;
			tf_title.StringID = "menu.popup_champion_preview_title";
			tf_title.Filters = Config.TextColors.DeepBlueShadowLarge;
			mc_content.AddChild(tf_title);
			
			tf_levelPercent = new Components.TextBase();
			tf_levelPercent.Name = "tf_levelPercent";
			tf_levelPercent.X = 670;
			tf_levelPercent.Y = 499;
			tf_levelPercent.FontSize = 50;
			tf_levelPercent.TextColor = 0xEF80FF;
			tf_levelPercent.Width = 120;
			tf_levelPercent.Align = TextFormatAlign.LEFT;
			tf_levelPercent.IsUpperCase = true;
			tf_levelPercent.UseDefaultShadow = false;
			mc_content.AddChild(tf_levelPercent);
			
			cmp_levelProgression = new Components.ProgressBar(Assets.menuHeroInventory.xpBarBackground, Assets.menuHeroInventory.xpBarFill);
			cmp_levelProgression.Name = "cmp_levelProgression";
			cmp_levelProgression.X = 315;
			cmp_levelProgression.Y = 488;
			cmp_levelProgression.SetSize(325, 30);
			mc_content.AddChild(cmp_levelProgression);
			
			tf_level = new Components.TextBase();
			tf_level.Name = "tf_level";
			tf_level.X = 135;
			tf_level.Y = 501;
			tf_level.FontSize = 50;
			tf_level.TextColor = 0xEF80FF;
			tf_level.Width = 200;
			tf_level.Align = TextFormatAlign.LEFT;
			tf_level.IsUpperCase = true;
			tf_level.UseDefaultShadow = false;
			mc_content.AddChild(tf_level);

			cmp_tier = new UserInterface.Controls.StarComponent.LinearStarComponent(61, true, false);
			cmp_tier.Name = "cmp_tier";
			cmp_tier.ScaleX = cmp_tier.ScaleY = 0.9f;
			cmp_tier.X = 155;
			cmp_tier.Y = 448;
			mc_content.AddChild(cmp_tier);
			
			mc_element = new UserInterface.Controls.CommonMisc.ElementIcon();
			mc_element.Name = "mc_element";
			mc_element.ScaleX = mc_element.ScaleY = 0.85f;
			mc_element.X = 175;
			mc_element.Y = 475;
			mc_content.AddChild(mc_element);

			tf_name = new Components.TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 325;
			tf_name.Y = 270;
			tf_name.FontSize = 100;
			tf_name.TextColor = 0xEAECF6;
			tf_name.Width = 610;
			tf_name.Align = TextFormatAlign.LEFT;
			tf_name.IsUpperCase = true;
			tf_name.UseDefaultShadow = false;
			tf_name.Filters = Config.TextColors.LightBlueShadowLarge;
			mc_content.AddChild(tf_name);
			
			btn_champion = new UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem();
			btn_champion.Name = "btn_champion";
			btn_champion.X = 210;
			btn_champion.Y = 320;
			// The portrait is display only and takes no touch input.
			btn_champion.MouseEnabled = false;
			mc_content.AddChild(btn_champion);
			
			btn_close = new UserInterface.Controls.CommonButtons.CloseButton();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = btn_close.ScaleY = 1.25f;
			btn_close.X = 940;
			btn_close.Y = 80;
			mc_content.AddChild(btn_close);

			// Centres the popup horizontally: for a master width W, X is (W minus background
			// width) / 2. Vertically it is centred and then moved 10 pixels down.
			mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = ((Config.Global.Master.Height - mc_background.Height) * 0.5f + 10f);
		}

		/// <summary>
		/// Ignores the index and args, so every row gets the same item type and background.
		/// </summary>
		private DisplayObject StatItemCreateHandler(int itemIndex, object[] args)
		{
			return new Controls.ChampionStatItem(Assets.menuHeroInventory.infos_stats_bg);
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// These handlers are attached only while the menu has focus; UnregisterFocusedListeners
		/// must remove the same handlers so that none of them is attached twice.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			
			btn_close.TouchEnd += CloseTouchEndHandler;
			
			list_stats.ItemData += StatsItemDataHandler;
		}
		
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			
			btn_close.TouchEnd -= CloseTouchEndHandler;
			
			list_stats.ItemData -= StatsItemDataHandler;
		}
		
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			
			// An explicit cast, so a Param of another type throws, while a null Param leaves the
			// current ChampionVO unchanged.
			BossPreviewParams param = (BossPreviewParams)e.Param;
			
			if (param != null)
			{
				ChampionVO = param.ChampionVO;
			}
		}
		
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			
			// Catches any ChampionVO change that arrived while another menu was on top.
			if (!IsDataUpToDate)
			{
				RefreshData();
				IsDataUpToDate = true;
			}
		}
		
		#region Field updaters
		
		/// <summary>
		/// Pops whatever menu is on top of MenuStack, and ignores both arguments.
		/// </summary>
		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// e.ItemIndex ranges over 0 to ItemCount - 1, which RefreshData sets to
			// _shownStats.Count, so indexing _shownStats stays in range.
			Controls.ChampionStatItem item = (Controls.ChampionStatItem)e.DisplayItem;

			item.StatName = ChampionVO.GetStatName(_shownStats[e.ItemIndex]);
			item.StatType = _shownStats[e.ItemIndex];
            item.StatValue = ChampionVO.GetBaseStat(_shownStats[e.ItemIndex]);
            // Shows only the bonus above the base value. For example, a base of 100 and a final
            // value of 130 give a modifier of 30.
            item.StatModifier = ChampionVO.GetFinalStat(_shownStats[e.ItemIndex]) - ChampionVO.GetBaseStat(_shownStats[e.ItemIndex]);
		}

		public override void OnBackKeyPress()
		{
			// Passes nulls, which is harmless because CloseTouchEndHandler reads neither argument.
			CloseTouchEndHandler(null, null);
		}

		
		#endregion
		
		/// <summary>
		/// Does nothing when ChampionVO is null, so the controls keep whatever they last showed.
		/// </summary>
		private void RefreshData()
		{
			if (ChampionVO != null)
			{
				// The type name is appended in a smaller font tag, for example "Name [Type]" with
				// the bracketed part at size 50.
				tf_name.Text = Managers.LocalizationManager.FromStringID(ChampionVO.NameStrId) + " <font size='50'>[" + Managers.LocalizationManager.FromStringID(ChampionVO.TypeStrId) + "]</font>";
				
				mc_element.Element = ChampionVO.Element;

				// With an element icon present, four level-row controls shift 100 pixels right of
				// their Init positions (315 to 415, 155 to 255, 670 to 770, 135 to 235). No branch
				// here moves them back.
				if (ChampionVO.Element != Game.Element.NONE)
				{
					cmp_levelProgression.X = 415;
					cmp_tier.X = 255;
					tf_levelPercent.X = 770;
					tf_level.X = 235;
				}
				
				cmp_tier.Tier = ChampionVO.DisplayStar;
				cmp_tier.TierMax = ChampionVO.DisplayMaxStar;
				// Awakened wins over Weak when both flags are set.
				if (ChampionVO.Awakened)
				{
					cmp_tier.Type = UserInterface.Controls.StarComponent.StarType.Awakened;
				}
				else if (ChampionVO.IsWeak)
				{
					cmp_tier.Type = UserInterface.Controls.StarComponent.StarType.Weak;
				}
				else
				{
					cmp_tier.Type = UserInterface.Controls.StarComponent.StarType.Regular;
				}
				
				// Stats
				list_stats.ItemCount = _shownStats.Count;

				// Level
				if (ChampionVO.IsChampion)
				{
					cmp_levelProgression.Visible = true;
					tf_levelPercent.Visible = true;
					tf_level.Text = string.Format("{0} {1} <font size='30' color='#8c6691'>/{2}</font>", Managers.LocalizationManager.FromStringID("menu.common_level_caps"), ChampionVO.DisplayLevel, ChampionVO.DisplayMaxLevel);
                    cmp_levelProgression.Percent = ChampionVO.LevelPercent;
                    // LevelPercent is a 0 to 1 fraction, so 0.456 gives "46%" and also fills the
                    // bar to the same share.
                    tf_levelPercent.Text = string.Format("{0}%", Math.Round(ChampionVO.LevelPercent * 100));
				}
				else
				{
					cmp_levelProgression.Visible = false;
					tf_levelPercent.Visible = false;
					// Non-champions show only the current level, with no maximum and no progress
					// bar.
					tf_level.Text = string.Format("{0} {1}", Managers.LocalizationManager.FromStringID("menu.common_level_caps"), ChampionVO.DisplayLevel);
				}
			}
		}
		#region "mc.automatically_generated"

/// <summary>
/// Built lazily by ckn on its first call and shared by every instance.
/// </summary>
private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
{
// A nonzero level is passed on with level - 1 instead of being looked up here; only level 0 uses
// the token switch.
if (level != 0)
__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
else
switch (token)
{
// Token numbers match the values in ckn's map, so the two must change together.
case 1:
_shownStats = (System.Collections.Generic.List<Game.Stats.Type>)value;
break;
case 2:
mc_background = (UserInterface.Components.NineSliceBase)value;
break;
case 3:
mc_levelBg = (UserInterface.Components.BitmapBase)value;
break;
case 4:
btn_close = (UserInterface.Controls.CommonButtons.CloseButton)value;
break;
case 5:
btn_champion = (UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem)value;
break;
case 6:
tf_name = (UserInterface.Components.TextBase)value;
break;
case 7:
mc_element = (UserInterface.Controls.CommonMisc.ElementIcon)value;
break;
case 8:
cmp_tier = (UserInterface.Controls.StarComponent.LinearStarComponent)value;
break;
case 9:
tf_level = (UserInterface.Components.TextBase)value;
break;
case 10:
tf_title = (UserInterface.Components.TextBase)value;
break;
case 11:
cmp_levelProgression = (UserInterface.Components.ProgressBar)value;
break;
case 12:
tf_levelPercent = (UserInterface.Components.TextBase)value;
break;
case 13:
list_stats = (UserInterface.Components.ScrollableListBase)value;
break;
case 14:
ChampionVO = (UserInterface.Bridges.PlayerProfile.VO.ChampionVO)value;
break;
default:
// An unknown token throws instead of being ignored.
throw new Ixtarex.Aspects.FastAccessException(token);
};
}

object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
{
// Mirrors SetFastValue: level 0 reads a field by token, and any other level is passed on with one
// less.
if (level != 0)
return __n7e112281d370f3d69a0cd4d1(token, level - 1);
else
switch (token)
{
case 1:
return _shownStats;
case 2:
return mc_background;
case 3:
return mc_levelBg;
case 4:
return btn_close;
case 5:
return btn_champion;
case 6:
return tf_name;
case 7:
return mc_element;
case 8:
return cmp_tier;
case 9:
return tf_level;
case 10:
return tf_title;
case 11:
return cmp_levelProgression;
case 12:
return tf_levelPercent;
case 13:
return list_stats;
case 14:
return ChampionVO;
default:
throw new Ixtarex.Aspects.FastAccessException(token);
};
}

/// <summary>
/// Synchronized on a static method locks on the type, so two threads cannot both build
/// __FastAccessMap.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
protected static int ckn(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
{
if (__FastAccessMap == null)
__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(14) {
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "_shownStats"), 1},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "mc_background"), 2},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "mc_levelBg"), 3},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "btn_close"), 4},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "btn_champion"), 5},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_name"), 6},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "mc_element"), 7},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "cmp_tier"), 8},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_level"), 9},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_title"), 10},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "cmp_levelProgression"), 11},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_levelPercent"), 12},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "list_stats"), 13},
{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "ChampionVO"), 14},
};
int result;
// A key missing from this map is passed to dsr with level + 1.
if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
result = dsr(fastTokenKey, level + 1);
else
result |= (level << 24);
return result;
}
#endregion
	}
}
