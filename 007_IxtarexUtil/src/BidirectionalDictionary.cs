using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Util
{
	public class BidirectionalDictionary<T1,T2>
	{
		private Dictionary<T1, T2> t1ToT2;
		private Dictionary<T2, T1> t2ToT1;

		/// <summary>
		/// The given dictionary is kept, not copied, so later changes to it show in ToT2 but not in
		/// ToT1.
		/// </summary>
		public BidirectionalDictionary(Dictionary<T1,T2> dict)
		{
			this.t1ToT2 = dict;
			// Throws if two keys share a value, since values become keys here.
			this.t2ToT1 = dict.ToDictionary(x => x.Value, x => x.Key);
		}

		/// <summary> Convert T2 to T1 </summary>
		/// <exception cref="KeyNotFoundException">thrown when the dictionary doesn't have a mapping for T2</exception>
		public T1 ToT1(T2 t2)
		{
			return this.t2ToT1[t2];
		}

		/// <summary> Convert T1 to T2 </summary>
		/// <exception cref="KeyNotFoundException">thrown when the dictionary doesn't have a mapping for T1</exception>
		public T2 ToT2(T1 t1)
		{
			return this.t1ToT2[t1];
		}

		public bool TryToT1(T2 t2, out T1 t1)
		{
			return this.t2ToT1.TryGetValue(t2, out t1);
		}

		public bool TryToT2(T1 t1, out T2 t2)
		{
			return this.t1ToT2.TryGetValue(t1, out t2);
		}
	}

	/// <summary>
	/// Maps a type onto itself, so both directions take T1 and the caller picks ToT1 or ToT2.
	/// </summary>
	public class BidirectionalDictionary<T1> : BidirectionalDictionary<T1,T1>
	{
		public BidirectionalDictionary(Dictionary<T1,T1> dict)
			: base(dict)
		{
			
		}
	}
}
