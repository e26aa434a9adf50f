using System;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Gacha
{
	/// <summary>
	/// What the fusion's material popup is pushed with: the heroes it may offer (Filter), the
	/// hero the slot asks for, and, once it closes, the hero the player picked (null for none).
	/// </summary>
	public class FusionMaterialPopUpParam
	{
		public ChampionFilter Filter { get; private set; }

		public ChampionVO RequiredVO { get; private set; }

		public ChampionVO SelectedChampion { get; set; }

		public Action OnClosed { get; set; }

		public FusionMaterialPopUpParam(ChampionFilter filter, ChampionVO requiredVO)
		{
			Filter = filter;
			RequiredVO = requiredVO;
		}
	}
}
