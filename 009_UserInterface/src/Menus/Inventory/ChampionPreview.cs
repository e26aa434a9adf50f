/*
 * Builds and runs a popup that shows one champion's name and type, battle rating, element, star
 * tier, level progress, a list of eight stats and a scrollable list of preview skills. Init
 * creates and positions every display child once. The champion arrives through the push parameter
 * or the ChampionVO setter, and RefreshData fills the widgets right away if the popup is on top of
 * the menu stack, or later in OnFocusIn through the IsDataUpToDate flag. Both lists fill their
 * rows on demand through ItemData handlers, which are attached only while the popup has focus and
 * read ChampionVO by row index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Game.Stats;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using Type = Game.Stats.Type;

namespace UserInterface.Menus.Inventory {

	[FastAccessProvider]
	public class ChampionPreview : PopUpMenu {

		/// <summary>
		/// Stat row order for list_stats: the row count is set from its Count and each row reads
		/// its stat type by item index.
		/// </summary>
		private List<Type> _shownStats;

		/// <summary>
		/// Holds the last non-null push parameter; while it is null, UseMobaStat counts as false.
		/// </summary>
		private ChampionPreviewParams _params;

		private NineSliceBase mc_background;

		private BitmapBase mc_levelBg;

		private BitmapBase mc_separator;

		private CloseButton btn_close;

		private ChampionPortraitItem btn_champion;

		private TextBase tf_name;

		private ElementIcon mc_element;

		private LinearStarComponent cmp_tier;

		private TextBase tf_level;

		private TextBase tf_title;

		private ProgressBar cmp_levelProgression;

		private TextBase tf_levelPercent;

		private ScrollableListBase list_stats;

		private ScrollableListBase list_skills;

		private BattleRating mc_battleRating;

		/// <summary>
		/// The champion is stored in the portrait item, so the portrait and the rest of the popup
		/// read the same object. Assigning it refreshes at once if this popup is the top of
		/// MenuStack; otherwise the data is marked stale for OnFocusIn.
		/// </summary>
		public ChampionVO ChampionVO {
			get {
				return btn_champion.ChampionVO;
			}
			set {
				btn_champion.ChampionVO = value;
				if (MenuStack.Top == this) {
					RefreshData();
					return;
				}
				IsDataUpToDate = false;
			}
		}

		/// <summary>
		/// The order of the Add calls sets the order of the stat rows.
		/// </summary>
		public ChampionPreview() {
			Name = "menu_championPreview";
			Mockup = "dh6_popupChampionPreview_02.png";
			_shownStats = new List<Type>();
			_shownStats.Add(Type.Attack);
			_shownStats.Add(Type.Health);
			_shownStats.Add(Type.Defense);
			_shownStats.Add(Type.Resistance);
			_shownStats.Add(Type.HealthPerSecond);
			_shownStats.Add(Type.SkillCooldownSpeed);
			_shownStats.Add(Type.MoveSpeed);
			_shownStats.Add(Type.CritRate);
		}

		protected override void Init() {
			base.Init();
			// The 1960 by 1064 background size is reused for the title width and for centering the
			// content at the end of Init.
			mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1960f, 1064f, 2f);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			mc_separator = new BitmapBase(Assets.menuHeroInventory.gear_bg_frame02_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 995f;
			mc_separator.Y = 250f;
			mc_content.AddChild(mc_separator);
			mc_levelBg = new BitmapBase(Assets.menuHeroInventory.infos_bg);
			mc_levelBg.Name = "mc_levelBg";
			mc_levelBg.X = 95f;
			mc_levelBg.Y = 405f;
			mc_content.AddChild(mc_levelBg);
			// The scroll bounds run from y = (0 - 2) * 1024 = -2048 with height 2 * 2048 = 4096,
			// so they cover -2048 to +2048 around the 860 high clip area.
			Rectangle scrollBounds = new Rectangle(0f, (0f - 2f) * 1024f, 890f, 2f * 2048f);
			Rectangle clipRect = new Rectangle(0f, 0f, 890f, 860f);
			list_skills = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionPreviewSkillItem), scrollBounds, clipRect, 1f, 1, 40f);
			list_skills.Name = "list_skills";
			list_skills.X = 1050f;
			list_skills.Y = 177f;
			list_skills.CreateItemFunction = SkillItemCreateHandler;
			// The mask starts 30 above the list origin and is 940 wide, so it reaches past the 890
			// wide clip rectangle.
			list_skills.AddMask(new Rectangle(0f, -30f, 940f, 893f));
			mc_content.AddChild(list_skills);
			// clipRect is reassigned to 1015 by 425, and that rectangle serves as both the drag
			// bounds and the clip area of the stats list.
			Rectangle statsClipRect = (clipRect = new Rectangle(0f, 0f, 1015f, 425f));
			Rectangle dragBounds = clipRect;
			list_stats = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionStatItem), dragBounds, statsClipRect, 1f, 2, 15f, 30f, false, 0.1f);
			list_stats.Name = "list_stats";
			list_stats.X = 96f;
			list_stats.Y = 600f;
			list_stats.AddMask();
			list_stats.CreateItemFunction = StatItemCreateHandler;
			mc_content.AddChild(list_stats);
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.Y = 76f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 15396086u;
			tf_title.Width = mc_background.Width;
			tf_title.IsUpperCase = true;
			tf_title.UseDefaultShadow = false;
			tf_title.StringID = "menu.popup_champion_preview_title";
			tf_title.Filters = TextColors.DeepBlueShadowLarge;
			mc_content.AddChild(tf_title);
			tf_levelPercent = new TextBase();
			tf_levelPercent.Name = "tf_levelPercent";
			tf_levelPercent.X = 670f;
			tf_levelPercent.Y = 499f;
			tf_levelPercent.FontSize = 50;
			tf_levelPercent.TextColor = 15696127u;
			tf_levelPercent.Width = 120f;
			tf_levelPercent.Align = TextFormatAlign.Left;
			tf_levelPercent.IsUpperCase = true;
			tf_levelPercent.UseDefaultShadow = false;
			mc_content.AddChild(tf_levelPercent);
			cmp_levelProgression = new ProgressBar(Assets.menuHeroInventory.xpBarBackground, Assets.menuHeroInventory.xpBarFill);
			cmp_levelProgression.Name = "cmp_levelProgression";
			cmp_levelProgression.X = 315f;
			cmp_levelProgression.Y = 488f;
			cmp_levelProgression.SetSize(325f, 30f);
			mc_content.AddChild(cmp_levelProgression);
			tf_level = new TextBase();
			tf_level.Name = "tf_level";
			tf_level.X = 135f;
			tf_level.Y = 501f;
			tf_level.FontSize = 50;
			tf_level.TextColor = 15696127u;
			tf_level.Width = 200f;
			// Level text is right aligned only for Modern Standard Arabic.
			tf_level.Align = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left);
			tf_level.IsUpperCase = true;
			tf_level.UseDefaultShadow = false;
			mc_content.AddChild(tf_level);
			cmp_tier = new LinearStarComponent(61f);
			cmp_tier.Name = "cmp_tier";
			cmp_tier.ScaleX = 0.9f;
			cmp_tier.ScaleY = 0.9f;
			cmp_tier.X = 155f;
			cmp_tier.Y = 448f;
			mc_content.AddChild(cmp_tier);
			mc_element = new ElementIcon();
			mc_element.Name = "mc_element";
			mc_element.ScaleX = 0.85f;
			mc_element.ScaleY = 0.85f;
			mc_element.X = 175f;
			mc_element.Y = 475f;
			mc_content.AddChild(mc_element);
			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 325f;
			tf_name.Y = 270f;
			tf_name.FontSize = 100;
			tf_name.TextColor = 15396086u;
			tf_name.Width = 610f;
			tf_name.Align = TextFormatAlign.Left;
			tf_name.IsUpperCase = true;
			tf_name.UseDefaultShadow = false;
			// Turkish gets no shadow filter on the name.
			tf_name.Filters = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.Turkish.LanguageCode) ? new Filter[0] : TextColors.LightBlueShadowLarge);
			mc_content.AddChild(tf_name);
			mc_battleRating = new BattleRating();
			mc_battleRating.Name = "mc_battleRating";
			mc_battleRating.ScaleX = (mc_battleRating.ScaleY = 0.7f);
			mc_battleRating.X = 325f;
			mc_battleRating.Y = 226f;
			mc_content.AddChild(mc_battleRating);
			btn_champion = new ChampionPortraitItem();
			btn_champion.Name = "btn_champion";
			btn_champion.X = 210f;
			btn_champion.Y = 320f;
			btn_champion.MouseEnabled = false;
			mc_content.AddChild(btn_champion);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = (btn_close.ScaleY = 1.25f);
			btn_close.X = 1880f;
			btn_close.Y = 80f;
			mc_content.AddChild(btn_close);
			// Centers the background on the master screen; with a master width of 2048, X = (2048
			// - 1960) * 0.5 = 44. The vertical position gets a further 10 offset downward.
			mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (Config.Global.Master.Height - mc_background.Height) * 0.5f + 10f;
		}

		/// <summary>
		/// Row data is filled later by StatsItemDataHandler, so the index is not used here.
		/// </summary>
		private DisplayObject StatItemCreateHandler(int itemIndex, object[] args) {
			return new ChampionStatItem(Assets.menuHeroInventory.infos_stats_bg);
		}

		protected override void Destroy() {
			base.Destroy();
		}

		/// <summary>
		/// The close button and row handlers are attached only while focused and removed in the
		/// same order in UnregisterFocusedListeners.
		/// </summary>
		protected override void RegisterFocusedListeners() {
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
			list_stats.ItemData += StatsItemDataHandler;
			list_skills.ItemData += SkillsItemDataHandler;
		}

		protected override void UnregisterFocusedListeners() {
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
			list_stats.ItemData -= StatsItemDataHandler;
			list_skills.ItemData -= SkillsItemDataHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e) {
			base.OnPush(sender, e);
			// A push with a null parameter keeps the previous parameters and champion. Assigning
			// ChampionVO here goes through the setter's refresh-or-mark-stale logic.
			ChampionPreviewParams championPreviewParams = (ChampionPreviewParams)e.Param;
			if (championPreviewParams != null) {
				_params = championPreviewParams;
				ChampionVO = championPreviewParams.ChampionVO;
			}
			// Registered for the popup's lifetime and unregistered in OnPop before the base pop
			// runs.
			TutorialBridgeRef.RegisterExceptionTarget(this);
		}

		protected override void OnFocusIn(object sender, EventArgs e) {
			base.OnFocusIn(sender, e);
			// Applies a refresh deferred by the ChampionVO setter when the popup was not on top.
			if (!IsDataUpToDate) {
				RefreshData();
				IsDataUpToDate = true;
			}
		}

		protected override void OnPop(object sender, EventArgs e) {
			TutorialBridgeRef.UnregisterExceptionTarget(this);
			base.OnPop(sender, e);
		}

		/// <summary>
		/// Needs a non-null ChampionVO. An index past the end of the preview skills yields a null
		/// SkillVO through ElementAtOrDefault.
		/// </summary>
		private DisplayObject SkillItemCreateHandler(int itemIndex, object[] args) {
			return new ChampionPreviewSkillItem {
				SkillVO = ChampionVO.GetPreviewSkills().ElementAtOrDefault(itemIndex)
			};
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			MenuStack.Pop();
		}

		private void StatsItemDataHandler(object sender, ListViewItemEventArgs e) {
			ChampionStatItem championStatItem = (ChampionStatItem)e.DisplayItem;
			// The moba mode shows the start base stat with the start bonus as a modifier; for base
			// 100 and bonus 120 the row shows 100 with +20. The other mode shows the base stat
			// with the difference to the final stat.
			if (_params?.UseMobaStat ?? false) {
				float mobaStartBaseStat = ChampionVO.GetMobaStartBaseStat(_shownStats[e.ItemIndex]);
				float mobaStartBonusStat = ChampionVO.GetMobaStartBonusStat(_shownStats[e.ItemIndex]);
				championStatItem.StatName = ChampionVO.GetStatName(_shownStats[e.ItemIndex]);
				championStatItem.StatType = _shownStats[e.ItemIndex];
				championStatItem.StatValue = mobaStartBaseStat;
				championStatItem.StatModifier = mobaStartBonusStat - mobaStartBaseStat;
			} else {
				float finalStat = ChampionVO.GetFinalStat(_shownStats[e.ItemIndex]);
				float baseStat = ChampionVO.GetBaseStat(_shownStats[e.ItemIndex]);
				championStatItem.StatName = ChampionVO.GetStatName(_shownStats[e.ItemIndex]);
				championStatItem.StatType = _shownStats[e.ItemIndex];
				championStatItem.StatValue = baseStat;
				championStatItem.StatModifier = finalStat - baseStat;
			}
		}

		private void SkillsItemDataHandler(object sender, ListViewItemEventArgs e) {
			ChampionPreviewSkillItem championPreviewSkillItem = (ChampionPreviewSkillItem)e.DisplayItem;
			// Rows can be reused for other indexes, so SkillVO is reassigned on every data
			// request. Mouse input is disabled so the rows do not react to touch.
			championPreviewSkillItem.SkillVO = ChampionVO.GetPreviewSkills().ElementAtOrDefault(e.ItemIndex);
			championPreviewSkillItem.MouseEnabled = false;
		}

		/// <summary>
		/// The back key closes the popup the same way the close button does.
		/// </summary>
		public override void OnBackKeyPress() {
			CloseTouchEndHandler(null, null);
		}

		private void RefreshData() {
			// With no champion, nothing is updated and the widgets keep their previous contents.
			if (ChampionVO != null) {
				// The localized type name follows the name in brackets, in a smaller font.
				tf_name.Text = LocalizationManager.FromStringID(ChampionVO.NameStrId) + " <font size='50'>[" + LocalizationManager.FromStringID(ChampionVO.TypeStrId) + "]</font>";
				// The amount is set even when hidden, which happens for a rating of zero or below
				// or for a champion that cannot be used in combat.
				mc_battleRating.Visible = ChampionVO.BattleRating > 0 && ChampionVO.CanBeUsedInCombat;
				mc_battleRating.BattleRatingAmount = ChampionVO.BattleRating;
				// Places the rating just above the bottom of the name text, raising it 70 instead
				// of 55 when the name wraps onto several lines.
				mc_battleRating.Y = tf_name.Y + tf_name.TextHeight - ((tf_name.NumLines > 1) ? 70 : 55);
				mc_element.Element = ChampionVO.Element;
				// A visible element icon shifts the level row right: the tier, level text and
				// percent move by 100 and the bar moves by 105. These positions are not changed
				// back when the icon is hidden.
				if (mc_element.Visible) {
					cmp_tier.X = 255f;
					tf_level.X = 235f;
					cmp_levelProgression.X = 420f;
					tf_levelPercent.X = 770f;
				}
				cmp_tier.Tier = ChampionVO.DisplayStar;
				cmp_tier.TierMax = ChampionVO.DisplayMaxStar;
				// Awakened takes precedence over weak when both are set.
				if (ChampionVO.Awakened) {
					cmp_tier.Type = StarType.Awakened;
				} else if (ChampionVO.IsWeak) {
					cmp_tier.Type = StarType.Weak;
				} else {
					cmp_tier.Type = StarType.Regular;
				}
				// Setting the item counts makes the lists request rows through the ItemData
				// handlers.
				list_stats.ItemCount = _shownStats.Count;
				list_skills.ItemCount = ChampionVO.GetPreviewSkills().Count;
				if (ChampionVO.IsChampion) {
					cmp_levelProgression.Visible = true;
					tf_levelPercent.Visible = true;
					tf_level.Text = string.Format("{0} {1}<font size='30' color='#8c6691'>/{2}</font>", LocalizationManager.FromStringID("menu.common_level_caps"), ChampionVO.DisplayLevel, ChampionVO.DisplayMaxLevel);
					// Keeps the bar at least 10 past the end of the level text. For example, level
					// text at 235 with a width of 200 ends at 435, and 435 + 10 = 445 is past 420,
					// so the bar moves to 445.
					if (tf_level.X + tf_level.TextWidth + 10f > cmp_levelProgression.X) {
						cmp_levelProgression.X = tf_level.X + tf_level.TextWidth + 10f;
					}
					cmp_levelProgression.Percent = ChampionVO.LevelPercent;
					// LevelPercent is used as a fraction: 0.456 * 100 rounds to 46, which shows as
					// "46%".
					tf_levelPercent.Text = $"{Math.Round(ChampionVO.LevelPercent * 100f)}%";
				} else {
					// Non-champions show only the level, without a maximum, progress bar or
					// percent.
					cmp_levelProgression.Visible = false;
					tf_levelPercent.Visible = false;
					tf_level.Text = string.Format("{0} {1}", LocalizationManager.FromStringID("menu.common_level_caps"), ChampionVO.DisplayLevel);
				}
			}
		}
	}
}
