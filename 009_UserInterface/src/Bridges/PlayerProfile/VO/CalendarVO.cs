/*
 * Copies the Id and CalendarID of a time-limited calendar event into a view object, leaving both
 * null when given no event.
 */
namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class CalendarVO :  VariableObject
	{
		public string SemID
		{
			get;
			set;
		}

		public string CalendarID
		{
			get;
			set;
		}
		
		public CalendarVO (Game.TimeLimitedCalendarEvent data)
		{
			if (data != null)
			{
				SemID 	   = data.Id;
				CalendarID = data.CalendarID;
			}
		}
	}
}
