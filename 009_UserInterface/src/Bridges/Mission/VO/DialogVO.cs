namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// A champion's advertisement on the adventure map: the character's 3D asset, where and how it stands
	/// (the narrative table's character definition) and its texts.
	/// </summary>
	public class DialogVO : VariableObject
	{
		public string AssetPath { get; set; }

		public float PositionX { get; set; }

		public float PositionY { get; set; }

		public float Scale { get; set; }

		public float RotationY { get; set; }

		public DialogAlign Align { get; set; }

		public string AdsCharacter { get; set; }

		public string AdsTitleStrID { get; set; }

		public string AdsSubTitleStrID { get; set; }
	}
}
