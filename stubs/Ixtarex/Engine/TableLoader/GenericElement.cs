// Stand-in for the engine's table loader: a row element keyed by its Id property.
namespace Ixtarex.Engine.TableLoader
{
	public abstract class GenericElement<K>
	{
		public K GetKey() => (K)GetType().GetProperty("Id").GetValue(this);
	}
}
