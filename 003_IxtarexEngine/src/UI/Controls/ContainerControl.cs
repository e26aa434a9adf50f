namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A control made to hold other display objects.</summary>
	public class ContainerControl : Control
	{
	}
}
