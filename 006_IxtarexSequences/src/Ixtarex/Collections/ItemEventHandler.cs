/*
 * Generic handler delegate for collection events, receiving the sender and an ItemEventArgs of the
 * item.
 */
namespace Ixtarex.Collections
{
	public delegate void ItemEventHandler<T>(object sender, ItemEventArgs<T> e);
}
