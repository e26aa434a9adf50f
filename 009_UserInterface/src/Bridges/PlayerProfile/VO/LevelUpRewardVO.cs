/*
 * Holds one level-up reward's id, numeric type and amount.
 */
namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class LevelUpRewardVO :  VariableObject
	{
		public string Id
		{
			get;
			set;
		}

		public int Type
		{
			get;
			set;
		}

		public int Amount
		{
			get;
			set;
		}
	}
}
