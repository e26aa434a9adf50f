namespace Ixtarex.Engine
{
	/// <summary>
	/// What the law lets a player do, by age and country.
	/// </summary>
	public enum LegalProfile
	{
		None,
		Restricted,
		Unauthorize,
	}
}
