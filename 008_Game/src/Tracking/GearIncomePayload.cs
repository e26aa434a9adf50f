/*
 * Eleven public fields for a gear-income event, each with its own type parameter, copied one for
 * one from the constructor's same-named arguments.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class GearIncomePayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>
	{
		public T1 content_id;
		/// <summary>
		/// gear_idk is typed by T(1+k), so gear_id01 is T2 and gear_id06 is T7: six gear slots in a
		/// row.
		/// </summary>
		public T2 gear_id01;
		public T3 gear_id02;
		public T4 gear_id03;
		public T5 gear_id04;
		public T6 gear_id05;
		public T7 gear_id06;
		public T8 income_source;
		public T9 mission_name;
		public T10 mission_type;
		public T11 tle_event_id;

		/// <summary>
		/// Nothing is checked, so null ids are stored as given.
		/// </summary>
		public GearIncomePayload(T1 content_id, T2 gear_id01, T3 gear_id02, T4 gear_id03, T5 gear_id04, T6 gear_id05, T7 gear_id06, T8 income_source, T9 mission_name, T10 mission_type, T11 tle_event_id)
		{
			this.content_id = content_id;
			this.gear_id01 = gear_id01;
			this.gear_id02 = gear_id02;
			this.gear_id03 = gear_id03;
			this.gear_id04 = gear_id04;
			this.gear_id05 = gear_id05;
			this.gear_id06 = gear_id06;
			this.income_source = income_source;
			this.mission_name = mission_name;
			this.mission_type = mission_type;
			this.tle_event_id = tle_event_id;
		}
	}
}
