/*
 * Routed event arguments that carry the newly created PlayerComponent to handlers.
 */
using Ixtarex.Util;

namespace Game
{
	public class PlayerCreationEventArgs : RoutedEventArgs
	{
		public PlayerComponent NewPlayer { get; set; }
	}
}
