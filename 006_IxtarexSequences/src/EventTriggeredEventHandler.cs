/*
 * Delegate type for handlers of a triggered event. It takes the sender and its
 * EventTriggeredEventArgs.
 */
namespace Ixtarex.Sequences
{
	public delegate void EventTriggeredEventHandler(object sender, EventTriggeredEventArgs e);
}
