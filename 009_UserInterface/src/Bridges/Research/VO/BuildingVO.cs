/*
 * Snapshot of one research building for the UI. It copies id, type, levels and name from a
 * Building and, for Hero and Player buildings, the element and stat from the matching subclass.
 * GetStat turns whichever stat applies into text. Unset values keep their defaults (None, Count,
 * "unassigned").
 */
using Game;
using System.Collections.Generic;

namespace UserInterface.Bridges.Research.VO
{
	public class BuildingVO : VariableObject
	{
		public string Id { get; private set; }
		public BuildingType Type { get; private set; }
		public PlayerStats.Type PlayerStat { get; private set; } = PlayerStats.Type.None;
		public List<BuildingLevel> Levels { get; private set; }
		public int CurrentLevel { get; set; }
		public string NameStrId { get; set; }
		public Element Element { get; private set; } = Element.NONE;
		public Stats.Type ChampionStat { get; private set; } = Stats.Type.Count;
		public string LockingBuildingId { get; set; } = "unassigned";

		public BuildingVO(Building instance)
		{
			// A null instance leaves every property at its default, and Id and Levels stay null.
			if (instance == null)
				return;

			Id = instance.Id;
			Type = instance.Type;
			Levels = instance.Levels;
			NameStrId = instance.Name;

			switch (Type)
			{
				case BuildingType.Hero:
					{
						HeroBuilding heroBuiling = instance as HeroBuilding;
						Element = heroBuiling.Element;
						ChampionStat = heroBuiling.Stat;
						break;
					}
				case BuildingType.Player:
					{
						PlayerBuilding playerBuilding = instance as PlayerBuilding;
						PlayerStat = playerBuilding.Stat;
						break;
					}
			}
		}

		public string GetStat()
		{
			switch (Type)
			{
				case BuildingType.Hero:
					return ChampionStat.ToString();
				case BuildingType.Player:
					return PlayerStat.ToString();
			}

			// Building types other than Hero and Player have no stat to show.
			return "";
		}
	}
}
