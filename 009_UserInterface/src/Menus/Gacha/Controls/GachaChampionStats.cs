/*
 * Builds a gacha panel for one champion: background, glow, portrait, name, type, element icon,
 * star tier and a scrollable stat list. Assigning ChampionVO stores the value on the portrait.
 * When the new value differs from the current one, it also calls RefreshData, which fills the
 * text, element and stars and sets the list's item count. StatsItemDataHandler fills each list row
 * from that same ChampionVO, using the row's position in _shownStats. The IFastAccess members map
 * numbered tokens to these fields and pass higher levels to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using static Game.Stats;

using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Utilities;

using Type = Game.Stats.Type;

namespace UserInterface.Menus.Gacha.Controls
{
	// Gacha Champion Stats Info
	public class GachaChampionStats : ContainerBase, IFastAccess {
		#region Class Members
		/// <summary>
		/// Order matters here. Row i shows _shownStats[i], and StatsItemDataHandler chooses the
		/// modifier by that same index, so reordering this list moves the modifiers onto different
		/// stats. The list's Count becomes the list's item count.
		/// </summary>
		private List<Type> _shownStats = new List<Type>() { Type.Health, Type.Attack, Type.Defense, Type.HealthPerSecond };

		/// <summary>
		/// Background of the stats panel.
		/// </summary>
		private NineSliceBase mc_background;

		/// <summary>
		/// Bitmap that holds the glow below champion name.
		/// </summary>
		private BitmapBase mc_glow;

		/// <summary>
		/// Champion portrait.
		/// </summary>
		private ChampionPortraitItem mc_championPortrait;

		/// <summary>
		/// Text field showing champion name.
		/// </summary>
		private TextBase tf_name;

		/// <summary>
		/// Text field showing champion type.
		/// </summary>
		private TextBase tf_type;

		/// <summary>
		/// Element icon.
		/// </summary>
		private ElementIcon mc_element;

		/// <summary>
		/// Tier of champion.
		/// </summary>
		private LinearStarComponent cmp_tier;

		/// <summary>
		/// List of the shown champion stats.
		/// </summary>
		private ScrollableListBase list_stats;

		/// <summary>
		/// Rating button.
		/// </summary>
		private SimpleButton btn_rating;

		/// <summary>
		/// Created on the first call to ctu and shared by all instances. It maps a field key to a
		/// token from 1 to 11, matching the switch cases in SetFastValue and GetFastValue.
		/// </summary>
		private static Dictionary<FastTokenKey, Int32> __FastAccessMap;
					#endregion
		#region Properties

		/// <summary>
		/// Backed by the portrait's ChampionVO rather than by a field of its own, so
		/// mc_championPortrait must exist before this property is read or set.
		/// </summary>
		public ChampionVO ChampionVO {
			get { return mc_championPortrait.ChampionVO; }
			set {
				// Assigning the same reference again skips the refresh. Assigning null stores
				// null, but RefreshData then does nothing, so the previous name, type and stars
				// stay on screen.
				if (mc_championPortrait.ChampionVO != value) {
					mc_championPortrait.ChampionVO = value;
					RefreshData();
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of GachaChampionStats.
		/// </summary>
		public GachaChampionStats() {
			// Background
			mc_background = new NineSliceBase(UserInterface.Assets.menuGacha.gacha_info_bg, 1360.0f, 760.0f, 2.0f);
			mc_background.Name = "mc_background";
			this.AddChild(mc_background);

			// Glow
			mc_glow = new BitmapBase(UserInterface.Assets.commonMisc.line_glow);
			mc_glow.Name = "mc_glow";
			mc_glow.X = 50.0f;
			mc_glow.Y = -89.0f;
			mc_glow.ScaleX = 1.2f;
			mc_glow.Tint(0xC473E7, 100);
			mc_glow.Alpha = 0.5f;
			this.AddChild(mc_glow);

			// tier
			cmp_tier = new LinearStarComponent(61.0f, true, false);
			cmp_tier.Name = "cmp_tier";
			cmp_tier.X = 510.0f;
			cmp_tier.Y = 235.0f;
			mc_content.AddChild(cmp_tier);

			// element
			mc_element = new ElementIcon();
			mc_element.Name = "mc_element";
			mc_element.X = 425.0f;
			mc_element.Y = 248.0f;
			mc_content.AddChild(mc_element);

			Rectangle itemRect = new Rectangle(0.0f, 0.0f, 600.0f, 425.0f);
			list_stats = new ScrollableListBase(ListStrategies.SingleItemScrollSnapping, typeof(GachaChampionStatItem), itemRect, itemRect, 1.0f, 1, 12.0f, 27.0f, false, 0.1f, 0.1f, 0.75f, 20.0f);
			list_stats.Name = "list_stats";
			list_stats.X = 380.0f;
			list_stats.Y = 332.0f;
			list_stats.AddMask();
			mc_content.AddChild(list_stats);

			// champtype
			tf_type = new TextBase();
			tf_type.Name = "tf_type";
			tf_type.X = 380.0f;
			tf_type.Y = 142.0f;
			tf_type.FontName = "BebasNeue";
			tf_type.FontSize = 50;
			tf_type.TextColor = 0xEAECF6;
			tf_type.Width = 350.0f;
			// Right-aligned only when the current language code equals Arabic Modern Standard's;
			// otherwise left-aligned. The language is read once at construction, so a later
			// language change does not realign this field.
			tf_type.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
			tf_type.IsUpperCase = true;
			tf_type.UseDefaultShadow = false;
			mc_content.AddChild(tf_type);

			// championname
			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 380.0f;
			// The name sits 16 units above tf_type. RefreshData later moves tf_type so it starts
			// just after the rendered name.
			tf_name.Y = 126.0f;
			tf_name.FontName = "BebasNeue";
			tf_name.FontSize = 100;
			tf_name.TextColor = 0xEAECF6;
			tf_name.Width = 610.0f;
			tf_name.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
			tf_name.IsUpperCase = true;
			tf_name.UseDefaultShadow = false;
			mc_content.AddChild(tf_name);

			// portrait
			mc_championPortrait = new ChampionPortraitItem();
			// The display name is mc_champion, not the field name mc_championPortrait.
			mc_championPortrait.Name = "mc_champion";
			mc_championPortrait.X = 230.0f;
			mc_championPortrait.Y = 235.0f;
			mc_championPortrait.ScaleX = 1.25f;
			mc_championPortrait.ScaleY = 1.25f;
			mc_championPortrait.UseTapEvent = true;
			mc_content.AddChild(mc_championPortrait);

			// rating button
			btn_rating = new SimpleButton(commonButton.btn_large);
			btn_rating.Name = "btn_rating";
			btn_rating.Textfield.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2.0f, false) };
			btn_rating.Label = "Rating";
			btn_rating.ScaleX = 0.8f;
			btn_rating.ScaleY = 0.8f;
			btn_rating.X = 380.0f;
			btn_rating.Y = 640.0f;
			// The button is drawn at half alpha, and input is switched off for it and its
			// children.
			btn_rating.Alpha = 0.5f;
			btn_rating.MouseChildren = false;
			btn_rating.MouseEnabled = false;
			// Children from cmp_tier onward go into mc_content, which is added after the
			// background and glow so that the content draws above them.
			this.AddChild(mc_content);
		}

		/// <summary>
		/// Only forwards to the base class; this control does no extra work when it is added or
		/// removed.
		/// </summary>
		protected override void OnAdded() {
			base.OnAdded();
		}

		protected override void OnRemoved() {
			base.OnRemoved();
		}

		/// <summary>
		/// Method to override to register all event listeners in the subclasses.
		/// </summary>
		protected override void RegisterEventListeners() {
			base.RegisterEventListeners();

			// Each line here must have a matching removal in UnregisterEventListeners so that
			// every handler is detached once for each time it was attached.
			btn_rating.TouchEnd += RatingTouchEndHandler;
			list_stats.ItemData += StatsItemDataHandler;
		}
		
		/// <summary>
		/// Method to override to unregister all event listeners in the subclasses.
		/// </summary>
		protected override void UnregisterEventListeners() {
			base.UnregisterEventListeners();

			btn_rating.TouchEnd -= RatingTouchEndHandler;
			list_stats.ItemData -= StatsItemDataHandler;
		}

		private void StatsItemDataHandler(object sender, ListViewItemEventArgs e) {
			// The cast relies on the list having been built with GachaChampionStatItem as its item
			// type, as the constructor does.
			GachaChampionStatItem statView = (GachaChampionStatItem)e.DisplayItem;
			// With no champion set, the row keeps whatever values it already had.
			if (ChampionVO != null) {
				statView.StatName = ChampionVO.GetStatName(_shownStats[e.ItemIndex]);
				statView.StatType = _shownStats[e.ItemIndex];
				statView.StatValue = ChampionVO.GetBaseStat(_shownStats[e.ItemIndex]);
				// The modifier is chosen by row position, not by stat type. With the default list,
				// row 0 (Health) gets 13500, rows 1 and 2 (Attack, Defense) get 405, and row 3
				// (HealthPerSecond) gets 5. Any index above 3 leaves the row's previous modifier
				// unchanged.
				switch (e.ItemIndex) {
					case 0:
						statView.StatModifier = 13500.0f;
						break;
					case 1:
					case 2:
						statView.StatModifier = 405.0f;
						break;
					case 3:
						statView.StatModifier = 5.0f;
						break;
				}
			}
		}

		private void RatingTouchEndHandler(object sender, TouchEventArgs touchEvent) {
		}

		/// <summary>
		/// Refreshes the displayed champion data.
		/// </summary>
		private void RefreshData() {
			if (ChampionVO != null) {
				// The name is assigned as a string ID on the text field. The type is resolved here
				// and wrapped in brackets, so a type whose string reads Tank becomes [Tank].
				tf_name.StringID = ChampionVO.NameStrId;
				tf_type.Text = "[" + LocalizationManager.FromStringID(ChampionVO.TypeStrId) + "]";
				// This must run after the name is set so that TextWidth measures the new name. For
				// example, with the name at X 380 and a text width of 300, tf_type moves to X 690.
				tf_type.X = tf_name.X + tf_name.TextWidth + 10.0f;
				mc_element.Element = ChampionVO.Element;
				cmp_tier.Tier = ChampionVO.DisplayStar;
				cmp_tier.TierMax = ChampionVO.DisplayMaxStar;
				// Awakened takes precedence over IsWeak, so a champion flagged as both shows
				// awakened stars.
				if (ChampionVO.Awakened) {
					cmp_tier.Type = StarType.Awakened;
				} else if (ChampionVO.IsWeak) {
					cmp_tier.Type = StarType.Weak;
				} else {
					cmp_tier.Type = StarType.Regular;
				}
				// The list gets one row per shown stat. This is set after the other fields, and
				// StatsItemDataHandler fills the rows from the stored ChampionVO.
				list_stats.ItemCount = _shownStats.Count;
			}
		}
		
		#region IFastAccess

		void IFastAccess.SetFastValue(int token, int level, object value) {
			// Level 0 addresses this class's own fields. Each higher level is passed to the base
			// class with the level reduced by one.
			if (level == 0) {
				switch (token) {
				case 1: _shownStats = (List<Type>)value; break;
				case 2: mc_background = (NineSliceBase)value; break;
				case 3: mc_glow = (BitmapBase)value; break;
				case 4: mc_championPortrait = (ChampionPortraitItem)value; break;
				case 5: tf_name = (TextBase)value; break;
				case 6: tf_type = (TextBase)value; break;
				case 7: mc_element = (ElementIcon)value; break;
				case 8: cmp_tier = (LinearStarComponent)value; break;
				case 9: list_stats = (ScrollableListBase)value; break;
				case 10: btn_rating = (SimpleButton)value; break;
				// Token 11 goes through the property setter, so it also triggers RefreshData when
				// the value changes.
				case 11: ChampionVO = (ChampionVO)value; break;
				// An unknown token at this level throws instead of falling through to the base
				// class.
				default: throw new FastAccessException(token);
				}
			} else {
				base.SetFastValue(token, level - 1, value);
			}
		}

		/// <summary>
		/// Uses the same token numbers and level rule as SetFastValue, so the two switches must
		/// stay aligned with the map built in ctu.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level) {
			if (level == 0) {
				switch (token) {
				case 1: return _shownStats;
				case 2: return mc_background;
				case 3: return mc_glow;
				case 4: return mc_championPortrait;
				case 5: return tf_name;
				case 6: return tf_type;
				case 7: return mc_element;
				case 8: return cmp_tier;
				case 9: return list_stats;
				case 10: return btn_rating;
				case 11: return ChampionVO;
				default: throw new FastAccessException(token);
				}
			} else {
				return base.GetFastValue(token, level - 1);
			}
		}

		/// <summary>
		/// Synchronized lets only one caller at a time run the lazy map creation and the lookup.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static new Int32 ctu(FastTokenKey fastTokenKey, Int32 level) {
			if (__FastAccessMap == null) {
			__FastAccessMap = new Dictionary<FastTokenKey, Int32>(11) {
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "_shownStats")] = 1,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "mc_background")] = 2,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "mc_glow")] = 3,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "mc_championPortrait")] = 4,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "tf_name")] = 5,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "tf_type")] = 6,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "mc_element")] = 7,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "cmp_tier")] = 8,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "list_stats")] = 9,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "btn_rating")] = 10,
				[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionStats", "ChampionVO")] = 11,
			};
			}
			int token;
			// Keys not found here go to ContainerBase.dsk with the level raised by one. Keys found
			// here get the level packed into bits 24 and above; for example, token 9 at level 2
			// becomes 9 | (2 << 24) = 33554441.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) {
				token = ContainerBase.dsk(fastTokenKey, level+1);
			} else {
				token |= level << 24;
			}
			return token;
		}
		#endregion

		#endregion
	}
}
