using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Social.VO;

namespace UserInterface.Menus.TeamSelection.Controls
{
	/// <summary>
	/// A friend's representative champion in team selection's friends list: the champion the
	/// friend lends, greyed out when it cannot be borrowed; a hold asks for its preview through
	/// ShowChampionPreveiwMethod.
	/// </summary>
	public class FriendRepChampionItem : TeamSelectionChampionPortrait
	{
		private FriendVO _friendVO;

		public Action<FriendVO> ShowChampionPreveiwMethod { get; set; }

		public FriendVO FriendVO
		{
			get { return _friendVO; }
			set
			{
				_friendVO = value;
				ChampionVO = value?.RepChampion;
				IsGrayedOut = value == null || value.IsRepUnavailable || !value.IsValidRep;
			}
		}

		protected override void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_friendVO != null && ShowChampionPreveiwMethod != null)
			{
				ShowChampionPreveiwMethod(_friendVO);
				return;
			}
			base.TouchHoldHandler(sender, touchEvent);
		}
	}
}
