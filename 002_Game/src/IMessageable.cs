/*
 * Declares a single-method contract for objects that can open a message.
 */
namespace Game
{
	public interface IMessageable
	{
		void openMessage();
	}
}
