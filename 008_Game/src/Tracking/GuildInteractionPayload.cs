/*
 * Fifteen public fields of a guild-interaction event, each with its own type parameter, filled by
 * the constructor from the same-named argument in alphabetical order.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class GuildInteractionPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>
	{
		public T1 battle_rating;
		/// <summary>
		/// battle_rating and battle_rating_edited have distinct type parameters, T1 and T2, so the
		/// two need not share a type.
		/// </summary>
		public T2 battle_rating_edited;
		public T3 guild_action;
		public T4 guild_level;
		public T5 guild_name;
		public T6 guild_rank;
		public T7 guild_tag;
		public T8 guild_xp;
		public T9 guild_xp_earned;
		public T10 guild_xp_spent;
		public T11 is_private;
		public T12 members_count;
		public T13 new_rank;
		public T14 player_level_edited;
		public T15 subject_player;

		/// <summary>
		/// Arguments are positional, and the constructor only copies them. Any rule linking
		/// guild_xp, guild_xp_earned and guild_xp_spent must be kept by the caller.
		/// </summary>
		public GuildInteractionPayload(T1 battle_rating, T2 battle_rating_edited, T3 guild_action, T4 guild_level, T5 guild_name, T6 guild_rank, T7 guild_tag, T8 guild_xp, T9 guild_xp_earned, T10 guild_xp_spent, T11 is_private, T12 members_count, T13 new_rank, T14 player_level_edited, T15 subject_player)
		{
			this.battle_rating = battle_rating;
			this.battle_rating_edited = battle_rating_edited;
			this.guild_action = guild_action;
			this.guild_level = guild_level;
			this.guild_name = guild_name;
			this.guild_rank = guild_rank;
			this.guild_tag = guild_tag;
			this.guild_xp = guild_xp;
			this.guild_xp_earned = guild_xp_earned;
			this.guild_xp_spent = guild_xp_spent;
			this.is_private = is_private;
			this.members_count = members_count;
			this.new_rank = new_rank;
			this.player_level_edited = player_level_edited;
			this.subject_player = subject_player;
		}
	}
}
