namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a failure of a control request sent over a connection.
	/// </summary>
	public interface IControlRequestException
	{
	}
}
