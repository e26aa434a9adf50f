namespace UserInterface
{
	/// <summary>
	/// Marks the user interface module; the launcher looks for its OnInitialize.
	/// </summary>
	public class UserInterfaceDll
	{
	}
}
