using System;

using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class PlayerVO : VariableObject
	{
		private string _playerName;

		public string FedId
		{
			get;
			set;
		}

		public string PlayerName 
		{ 
			get
			{ 
				return _playerName;
			}
			// The stored name is the encoded value, so assigning PlayerName from its own getter
			// encodes it a second time.
			set
			{
				_playerName  		   = value;
				_playerName			   = LocalizationManager.ApplyFontAsLengthEncode(_playerName);
			} 
		}

		public string TeamName
		{
			get;
			set; 
		}

		public int MobaScore
		{
			get;
			set; 
		}

		public int PlayerLevel
		{
			get;
			set; 
		}

		public int Index
		{
			get;
			set; 
		}

		/// <summary>
		/// PlayerChampionVo and SelectedChampionVo are separate references and nothing here keeps
		/// them in sync.
		/// </summary>
		public ChampionVO PlayerChampionVo
		{
			get;
			set;
		}

		public ChampionVO SelectedChampionVo
		{
			get;
			set;
		}

		/// <summary>
		/// A flag to know if the team member is '
		/// ready' for a team intent / lobby. 
		/// Refreshed on team composition messages. 
		/// This doesn't mean you're ready to play.
		/// </summary>
		public bool IsLobbyReady
		{ 
			get; 
			set; 
		}

		/// <summary>
		/// Whether is the member ready in a team intent. 
		/// This is modified by the team member by pressing the 
		/// 'ready' button.
		/// </summary>
		public bool IsReadyLobby
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the user is the Active player (Can change team selection)
		/// </summary>
		public bool IsActivePlayer
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the user is the 'ready to play' at the core phase of the game.
		/// Each battle will ask you to be 'ready to play' or 'not ready to play' again.
		/// </summary>
		public bool IsReadyToPlay
		{
			get;
			set;
		}		

		/// <summary>
		/// Whether the member picked a champion (the room's "isChampionSelected").
		/// </summary>
		public bool IsChampionSelected
		{
			get;
			set;
		}

		public bool IsHost
		{
			get;
			set;
		}

		public bool IsSelectedLeader
		{
			get;
			set;
		}

		/// <summary>
		/// True when FedId contains "bot" anywhere in the string, in any letter case.
		/// </summary>
		public bool IsBot
		{
			get{ return FedId.ToLower().Contains("bot"); }
		}

		public int BattleRating
		{
			get;
			set;
		}
	}
}
