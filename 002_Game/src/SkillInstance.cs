namespace Game
{
	/// <summary>
	/// An owned hero's progress in one of its skills.
	/// </summary>
	public class SkillInstance
	{
		public int Level { get; set; }
	}
}
