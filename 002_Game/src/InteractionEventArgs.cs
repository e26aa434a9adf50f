using System;
using System.Collections.Generic;
using Game.Tracking;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// A transaction on a hero for the tracking: the hero, the hero it became, the currency it
	/// gave, the heroes or currencies it took, and whose profile it was.
	/// </summary>
	public class InteractionItemEventArgs : EventArgs
	{
		public InteractionItemEventArgs(int heroUID, int newHeroUID = -1, int currency = 0, TransactionSource trSource = default(TransactionSource), List<TrackingNameAndLevel> materialHeroesUID = null, Credential fedId = default(Credential))
		{
			HeroUID = heroUID;
			NewHeroUID = newHeroUID;
			Currency = currency;
			TrSource = trSource;
			MaterialHeroesUID = materialHeroesUID ?? new List<TrackingNameAndLevel>();
			FedID = (string)fedId;
		}

		public int HeroUID { get; set; }
		public int NewHeroUID { get; set; }
		public int Currency { get; set; }
		public TransactionSource TrSource { get; set; }
		public List<TrackingNameAndLevel> MaterialHeroesUID { get; set; }
		public string FedID { get; set; }
		public int HeroLvl { get; set; }
		public int HeroStar { get; set; }
		public string HeroName { get; set; }
		public string OutfitID { get; set; }
		public int XPEarned { get; set; }
	}

	/// <summary>
	/// A transaction on a piece of gear for the tracking: the piece, the experience it took, what
	/// it cost or gave, in which currency, and whose profile it was.
	/// </summary>
	public class InteractionGearEventArgs : EventArgs
	{
		public InteractionGearEventArgs(GearInstance gear, int xp, SpendAction action, IncomeSource source, int cost, string currency, int price, Credential fedId)
		{
			GetGearInstance = gear;
			Xp = xp;
			Action = action;
			Source = source;
			Cost = cost;
			GetCurrency = currency;
			GetPrice = price;
			FedID = (string)fedId;
		}

		public GearInstance GetGearInstance { get; private set; }
		public int Xp { get; private set; }
		public SpendAction Action { get; private set; }
		public IncomeSource Source { get; private set; }
		public int Cost { get; private set; }
		public string GetCurrency { get; private set; }
		public int GetPrice { get; private set; }
		public string FedID { get; private set; }
	}
}
