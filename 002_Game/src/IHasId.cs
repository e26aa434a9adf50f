namespace Game
{
	/// <summary>
	/// A data row that knows its own id, so table helpers can index rows by it.
	/// </summary>
	public interface IHasId<K>
	{
		K GetId();
	}
}
