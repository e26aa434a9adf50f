namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ChatInteractionPayload<T1, T2, T3>
	{
		public T1 global_message_number;
		public T2 guild_message_number;
		public T3 interaction_type;

		public ChatInteractionPayload(T1 global_message_number, T2 guild_message_number, T3 interaction_type)
		{
			this.global_message_number = global_message_number;
			this.guild_message_number = guild_message_number;
			this.interaction_type = interaction_type;
		}
	}
}
