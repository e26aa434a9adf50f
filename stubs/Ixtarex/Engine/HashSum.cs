// Stand-in for the engine's hashing: a combined hash of values (baked data is keyed by it).
namespace Ixtarex.Engine
{
	public struct HashSum
	{
		readonly int value;

		public HashSum(int value)
		{
			this.value = value;
		}

		public static HashSum FromObject(object o)
		{
			return new HashSum(o == null ? 0 : o.GetHashCode());
		}

		public static HashSum FromObjects(params object[] objects)
		{
			int hash = 17;
			foreach (object o in objects)
				hash = hash * 31 + (o == null ? 0 : o.GetHashCode());
			return new HashSum(hash);
		}

		public static explicit operator int(HashSum h) => h.value;

		public override string ToString() => value.ToString("x8");
	}
}
