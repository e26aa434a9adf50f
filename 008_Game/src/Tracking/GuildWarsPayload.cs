namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class GuildWarsPayload<T1, T2, T3, T4, T5, T6, T7>
	{
		public T1 champion01;
		public T2 champion02;
		public T3 champion03;
		public T4 enemy_guild_id;
		public T5 guild_id;
		public T6 result;
		public T7 time_spent;

		public GuildWarsPayload(T1 champion01, T2 champion02, T3 champion03, T4 enemy_guild_id, T5 guild_id, T6 result, T7 time_spent)
		{
			this.champion01 = champion01;
			this.champion02 = champion02;
			this.champion03 = champion03;
			this.enemy_guild_id = enemy_guild_id;
			this.guild_id = guild_id;
			this.result = result;
			this.time_spent = time_spent;
		}
	}
}
