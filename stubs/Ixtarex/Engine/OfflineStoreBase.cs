// Stand-in for the engine runtime: the base of an offline store (no app store behind it).
namespace Ixtarex.Engine
{
	public abstract class OfflineStoreBase : Component
	{
		public abstract void BuyItem(string item, int quantity);
	}
}
