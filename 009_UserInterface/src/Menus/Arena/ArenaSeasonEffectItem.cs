/*
 * Shows one arena season effect: an element icon for the dictionary key and a horizontal row of
 * stat texts, one per entry in the value dictionary. RefreshData stores the pair in _kv and sets
 * the icon. It then attaches EffectsItemDataHandler only while setting the list's item count, so
 * item text is filled from _kv during that call. The IFastAccess members and cyc map field names
 * to numeric tokens, get and set fields by token, and pass unknown tokens or deeper levels to
 * Sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena
{
	internal class ArenaSeasonEffectItem : Sprite, IFastAccess
	{
		private KeyValuePair<string, Dictionary<global::Game.Stats.Type, StatValue>> _kv;

		private ElementIcon mc_elementIcon;

		private ListBase list_effects;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public ArenaSeasonEffectItem()
		{
			// The icon is drawn at three-quarter scale, and the effect list starts 75 units to its
			// right.
			mc_elementIcon = new ElementIcon();
			mc_elementIcon.Name = "mc_elementIcon";
			mc_elementIcon.ScaleX = 0.75f;
			mc_elementIcon.ScaleY = 0.75f;
			AddChild(mc_elementIcon);
			list_effects = new ListBase();
			list_effects.Name = "list_effects";
			list_effects.X = 75f;
			list_effects.CreateItemFunction = EffectItemCreateHandler;
			AddChild(list_effects);
		}

		private DisplayObject EffectItemCreateHandler(int itemIndex, params object[] args)
		{
			Sprite sprite = new Sprite();
			sprite.Name = "item" + itemIndex;
			TextBase textBase = new TextBase();
			textBase.Name = "tf_effect";
			textBase.FontName = "BebasNeue";
			textBase.FontSize = 50;
			textBase.Width = 375f;
			// Items sit 380 units apart with 375-wide text, leaving a 5-unit gap, so item 2 starts
			// at X 760.
			sprite.X = itemIndex * 380;
			sprite.AddChild(textBase);
			return sprite;
		}

		public void RefreshData(KeyValuePair<string, Dictionary<global::Game.Stats.Type, StatValue>> kv)
		{
			_kv = kv;
			Element element = Element.Neutral;
			// If the key doesn't parse as an Element, TryParse sets the out value to the enum's
			// default, not to the value assigned above.
			Enum.TryParse<Element>(kv.Key, out element);
			mc_elementIcon.Element = element;
			// Item text is filled only while the handler is attached, so any ItemData raised while
			// ItemCount is set reaches it, and events raised later don't.
			list_effects.ItemData += EffectsItemDataHandler;
			list_effects.ItemCount = kv.Value.Count;
			list_effects.ItemData -= EffectsItemDataHandler;
		}

		private void EffectsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			TextBase textBase = ((Sprite)e.DisplayItem).GetChildByName("tf_effect") as TextBase;
			// Entries are fetched by position, so this relies on the dictionary enumerating in the
			// same order as when ItemCount was set.
			KeyValuePair<global::Game.Stats.Type, StatValue>[] source = _kv.Value.ToList().ToArray();
			KeyValuePair<global::Game.Stats.Type, StatValue> keyValuePair = source.ElementAt(e.ItemIndex);
			string itemName = "";
			// Four stats use fixed localization names, and any other stat uses its lower-cased
			// enum name.
			switch (keyValuePair.Key)
			{
			case global::Game.Stats.Type.AttackSpeed:
				itemName = "attack_speed";
				break;
			case global::Game.Stats.Type.CritDamage:
				itemName = "crit_damage";
				break;
			case global::Game.Stats.Type.CritRate:
				itemName = "crit_rate";
				break;
			case global::Game.Stats.Type.Health:
				itemName = "max_hp";
				break;
			default:
				itemName = keyValuePair.Key.ToString().ToLower();
				break;
			}
			string statName = LocalizationManager.FromStringID("menu.common_champion_stat_" + itemName + "_abbr_caps");
			// Percent wins when nonzero: Percent 0 and Flat -5 give -5, which picks the negative
			// color and no plus sign.
			float effectValue = ((keyValuePair.Value.Percent != 0f) ? keyValuePair.Value.Percent : keyValuePair.Value.Flat);
			string valueText = "";
			if (keyValuePair.Value.Percent != 0f)
			{
				valueText = TextUtilities.FormatPercentage(keyValuePair.Value.Percent);
			}
			else
			{
				switch (keyValuePair.Key)
				{
				case global::Game.Stats.Type.CritRate:
				case global::Game.Stats.Type.CritDamage:
				case global::Game.Stats.Type.HealDealtMultiplier:
				case global::Game.Stats.Type.DamageReceivedMultiplier:
					valueText = TextUtilities.FormatPercentage(keyValuePair.Value.Flat);
					break;
				default:
					// Plain flat values keep two decimals, so 1.234 shows as 1.23.
					valueText = Math.Round(keyValuePair.Value.Flat, 2).ToString();
					break;
				}
			}
			// Zero counts as non-negative, so it gets the positive color and a leading plus.
			textBase.TextColor = (uint)((!(effectValue >= 0f)) ? 16135477 : 6683171);
			textBase.Text = $"{((effectValue >= 0f) ? ("+" + valueText) : valueText)} {statName}";
		}

		public override Rectangle UpdateLocalBounds()
		{
			// Bounds are fixed rather than measured from the children.
			return new Rectangle(-50f, -56f, 1260f, 112f);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class's fields, and each higher level is passed to the base
			// type with the level lowered by one.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
			case 1:
				_kv = (KeyValuePair<string, Dictionary<global::Game.Stats.Type, StatValue>>)value;
				break;
			case 2:
				mc_elementIcon = (ElementIcon)value;
				break;
			case 3:
				list_effects = (ListBase)value;
				break;
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
			default:
				throw new FastAccessException(token);
			case 1:
				return _kv;
			case 2:
				return mc_elementIcon;
			case 3:
				return list_effects;
			}
		}

		/// <summary>
		/// The lock makes the lazy map creation run once even when called from several threads.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int cyc(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.ArenaSeasonEffectItem", "_kv")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.ArenaSeasonEffectItem", "mc_elementIcon")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.ArenaSeasonEffectItem", "list_effects")] = 3
				};
			}
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				return global::Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			// The level is packed above bit 24, so list_effects at level 1 gives 3 | 16777216 =
			// 16777219.
			return value | (level << 24);
		}
	}
}
