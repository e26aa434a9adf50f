using System;

namespace Game
{
	// The clan's events that the achievements and the tracking listen to.
	public partial class GameClanComponent
	{
		/// <summary>
		/// A guild event with the guild's id and its check-ins of the day.
		/// </summary>
		public class GuildMemberInteractionArgs : GuildInteractionArgs
		{
			public string GuildID;
			public int MemberCheckin;
		}

		public event Action<object, JoinClanEventData> JoinClanEvent;

		public event EventHandler SendGiftEvent;

		public event EventHandler CheckInEvent;

		public event EventHandler<GuildMemberInteractionArgs> GuildMemberInteractionEvent;
	}
}
