/*
 * Declares two interaction kinds, upgrade and sell, with fixed values.
 */
namespace Game.Tracking
{
	public enum InteractionAction
	{
		UPGRADE = 309749,
		SELL = 309748,
	}
}
