using System;

namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// The adventure map's champion advertisement: the champion shown and its texts.
	/// </summary>
	public class AdventureMapVO : VariableObject
	{
		public string AdsCharacter { get; set; }

		public string AdsTitleStrID { get; set; }

		public string AdsSubTitleStrID { get; set; }
	}
}
