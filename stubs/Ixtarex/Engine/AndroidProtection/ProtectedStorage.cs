// Stand-in for the engine's tamper-protected number slot: here the value is kept as a plain float.
namespace Ixtarex.Engine.AndroidProtection
{
	public struct ProtectedStorage
	{
		public float Value { get; set; }

		public static implicit operator float(ProtectedStorage storage)
		{
			return storage.Value;
		}

		public static explicit operator ProtectedStorage(float value)
		{
			return new ProtectedStorage { Value = value };
		}
	}
}
