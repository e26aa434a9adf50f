using System;
using Game;
using Ixtarex.Engine.UI.Flash.Filters;

namespace UserInterface.Config
{
	/// <summary>
	/// The texts' colours and shadows shared by the screens: a shadow is a filter list to put on a
	/// text field, a colour an RGB value. The art's exact tints are not in this build: the values
	/// here are plain ones of the named hue.
	/// </summary>
	public static class TextColors
	{
		/// <summary>A text colour that the screens name.</summary>
		public class NamedColor
		{
			public uint Color { get; }

			public NamedColor(uint color)
			{
				Color = color;
			}
		}

		public static readonly NamedColor LightBlue = new NamedColor(0x8ED8FFu);
		public static readonly NamedColor BlueWhite = new NamedColor(0xEAECF6u);
		public static readonly NamedColor Gold = new NamedColor(0xFFD34Du);

		public static Filter[] BasicShadow => GetShadowByColor(0x000000u, 2);
		public static Filter[] LightBlueShadow => GetShadowByColor(0x2F6FB5u, 2);
		public static Filter[] LightBlueShadowLarge => GetShadowByColor(0x2F6FB5u, 4);
		public static Filter[] LightSkyBlueShadowLarge => GetShadowByColor(0x3C9BD6u, 4);
		public static Filter[] DeepBlueShadowLarge => GetShadowByColor(0x1A2F7Au, 4);
		public static Filter[] DeepPurpleShadowLarge => GetShadowByColor(0x4A1F7Au, 4);

		/// <summary>A shadow of that colour straight below the text, distance pixels away.</summary>
		public static Filter[] GetShadowByColor(uint color, int distance = 2)
		{
			return new Filter[] { new DropShadowFilter(distance, 90f, 1f, false) { Color = color } };
		}

		public const uint BossDungeonWater = 0x3FA9F5u;

		/// <summary>A boss dungeon's colour: its element's, white for the others.</summary>
		public static uint GetColorByDungeon(DungeonScenario dungeon)
		{
			switch (dungeon)
			{
				case DungeonScenario.BossBullDemon_Water: return BossDungeonWater;
				case DungeonScenario.BossBullDemon_Fire: return GetColorByElement(Element.Fire);
				case DungeonScenario.BossBullDemon_Nature: return GetColorByElement(Element.Nature);
				case DungeonScenario.BossBullDemon_Light: return GetColorByElement(Element.Light);
				case DungeonScenario.BossBullDemon_Dark: return GetColorByElement(Element.Dark);
				default: return 0xFFFFFFu;
			}
		}

		/// <summary>The same, by the dungeon's name (a DungeonScenario name).</summary>
		public static uint GetColorByDungeon(string dungeonName)
		{
			return Enum.TryParse(dungeonName, out DungeonScenario dungeon) ? GetColorByDungeon(dungeon) : 0xFFFFFFu;
		}

		/// <summary>An element's colour, or the darker one of its shadow.</summary>
		public static uint GetColorByElement(Element element, bool shadow = false)
		{
			uint color;
			switch (element)
			{
				case Element.Fire: color = 0xFF5A3Cu; break;
				case Element.Water: color = BossDungeonWater; break;
				case Element.Nature: color = 0x6CD34Bu; break;
				case Element.Light: color = 0xFFE066u; break;
				case Element.Dark: color = 0xA45CE6u; break;
				default: color = 0xD0D0D0u; break;
			}
			return shadow ? Darker(color) : color;
		}

		public static uint GetColorByGearRarity(Rarity.Type rarity)
		{
			switch (rarity)
			{
				case Rarity.Type.Magic: return 0x6CD34Bu;
				case Rarity.Type.Rare: return 0x3FA9F5u;
				case Rarity.Type.Hero: return 0xA45CE6u;
				case Rarity.Type.Legendary: return 0xFFA726u;
				default: return 0xFFFFFFu;
			}
		}

		static uint Darker(uint color)
		{
			uint r = (color >> 16) & 0xFF, g = (color >> 8) & 0xFF, b = color & 0xFF;
			return ((r / 2) << 16) | ((g / 2) << 8) | (b / 2);
		}
	}
}
