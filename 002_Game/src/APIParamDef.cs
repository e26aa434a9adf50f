namespace Game
{
	/// <summary>
	/// A named parameter of a request to the game portal.
	/// </summary>
	public class APIParamDef
	{
		public string Name { get; set; }
		public object Value { get; set; }
	}
}
