using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// One row of the question mark strings: a help popup's title and its lines.
	/// </summary>
	public class QuestionMarkData
	{
		public string ID { get; set; }

		public string TitleID { get; set; }

		public List<string> DescID { get; set; } = new List<string>();
	}
}
