// Stand-in for the engine's Flash UI runtime: the handler of focus events.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public delegate void FocusEventHandler(object sender, FocusEventArgs e);
}
