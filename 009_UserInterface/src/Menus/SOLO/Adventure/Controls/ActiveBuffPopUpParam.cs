using System.Collections.Generic;
using Game;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	/// <summary>
	/// What ActiveBuffPopUp is pushed with: the boosts it lists.
	/// </summary>
	public class ActiveBuffPopUpParam
	{
		public List<PlayerBoost> PlayerBoosts { get; set; }
	}
}
