namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a failure of a request to the lobby (Anubis).
	/// </summary>
	public interface IAnubisRequestException
	{
	}
}
