/*
 * A holder for the nineteen counters or flags of a click-count event. Each public field has its
 * own type parameter, and the constructor copies each argument into the field of the same name.
 * The fields are in name order, which is also the parameter order, so positional arguments must
 * follow it.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ClickCountPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19>
	{
		public T1 hub_iap_icon;
		public T2 hub_newsfeed;
		public T3 nb_adventure;
		public T4 nb_adventure_btn;
		public T5 nb_champions_click;
		public T6 nb_click_collectionbook;
		public T7 nb_friends;
		public T8 nb_friends_btn;
		public T9 nb_invocation;
		public T10 nb_invocation_btn;
		public T11 nb_leaderboards_button;
		public T12 nb_leaderboards_view;
		public T13 nb_loot_table_hints;
		public T14 nb_moba;
		public T15 nb_moba_btn;
		public T16 news_redirect;
		public T17 opened_hints;
		public T18 piedestal_shop;
		public T19 piedestal_summon;

		/// <summary>
		/// All nineteen arguments are required and positional. Swapping two of the same type, such
		/// as nb_friends and nb_friends_btn, compiles and stores each value in the other's field.
		/// </summary>
		public ClickCountPayload(T1 hub_iap_icon, T2 hub_newsfeed, T3 nb_adventure, T4 nb_adventure_btn, T5 nb_champions_click, T6 nb_click_collectionbook, T7 nb_friends, T8 nb_friends_btn, T9 nb_invocation, T10 nb_invocation_btn, T11 nb_leaderboards_button, T12 nb_leaderboards_view, T13 nb_loot_table_hints, T14 nb_moba, T15 nb_moba_btn, T16 news_redirect, T17 opened_hints, T18 piedestal_shop, T19 piedestal_summon)
		{
			// The fields stay public and writable after construction, so later code can overwrite
			// any of them.
			this.hub_iap_icon = hub_iap_icon;
			this.hub_newsfeed = hub_newsfeed;
			this.nb_adventure = nb_adventure;
			this.nb_adventure_btn = nb_adventure_btn;
			this.nb_champions_click = nb_champions_click;
			this.nb_click_collectionbook = nb_click_collectionbook;
			this.nb_friends = nb_friends;
			this.nb_friends_btn = nb_friends_btn;
			this.nb_invocation = nb_invocation;
			this.nb_invocation_btn = nb_invocation_btn;
			this.nb_leaderboards_button = nb_leaderboards_button;
			this.nb_leaderboards_view = nb_leaderboards_view;
			this.nb_loot_table_hints = nb_loot_table_hints;
			this.nb_moba = nb_moba;
			this.nb_moba_btn = nb_moba_btn;
			this.news_redirect = news_redirect;
			this.opened_hints = opened_hints;
			this.piedestal_shop = piedestal_shop;
			this.piedestal_summon = piedestal_summon;
		}
	}
}
