// Stand-in for the maker's aspect library: the key of a fast-access member (its type and name).
using System;

namespace Ixtarex.Aspects
{
	public struct FastTokenKey : IEquatable<FastTokenKey>
	{
		public string TypeKey { get; private set; }
		public string MemberName { get; private set; }

		public FastTokenKey(string typeKey, string memberName)
		{
			TypeKey = typeKey;
			MemberName = memberName;
		}

		// A key known only by its generated number (the aspect weaver's hash of type and member).
		public static FastTokenKey Create(int id) => new FastTokenKey(string.Empty, id.ToString(System.Globalization.CultureInfo.InvariantCulture));

		public bool Equals(FastTokenKey other) => TypeKey == other.TypeKey && MemberName == other.MemberName;
		public override bool Equals(object obj) => obj is FastTokenKey k && Equals(k);
		public override int GetHashCode() => HashCode.Combine(TypeKey, MemberName);
	}
}
