/*
 * Plain data for one resource tower on the multiplayer map: position, type (default "gem"), level
 * 1, index, champion ids and occupancy flags, with no behaviour. ChampionIdList stays null until
 * it is set.
 */
using System.Collections.Generic;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls.VO
{
	#region Using Directives
	
	#endregion
	
	public class MultiplayerMapResourceTowerVO 
	{
		#region Fields

        public int X;
        public int Y;
        public string type = "gem";
        public int level = 1;
        public int index = 0;
        public List<int> ChampionIdList { get; set; }
        public bool isOccupied = false;
        public bool isOccupiedByYou = false;
        public bool hasTeamSent = false;
        public float chanceOfSuccessToDefeat = 0;
        #endregion
	}
}
