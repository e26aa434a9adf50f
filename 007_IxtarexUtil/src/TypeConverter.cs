/*
 * Converts values in both directions through a fixed one-to-one table held in a
 * BidirectionalDictionary. A missing entry becomes InvalidCastException in Convert, while
 * TryConvert reports it by returning false.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public class TypeConverter<T1,T2>
	{
		private BidirectionalDictionary<T1,T2> dict;

		/// <summary>
		/// The reverse map is built here, so duplicate values in dict make ToDictionary throw
		/// ArgumentException at construction.
		/// </summary>
		public TypeConverter(Dictionary<T1,T2> dict)
		{
			this.dict = new BidirectionalDictionary<T1,T2>(dict);
		}

		/// <exception cref="InvalidCastException">thrown when the element to convert is not listed</exception>
		public T1 Convert(T2 t2)
		{
			try
			{
				return this.dict.ToT1(t2);
			}
			catch (KeyNotFoundException)
			{
				// The message gives the value, its runtime type and the target type.
				throw new InvalidCastException(String.Format("Could not convert {0} of type {1} to type {2}", t2, t2.GetType(), typeof(T1)));
			}
		}

		/// <exception cref="InvalidCastException">thrown when the element to convert is not listed</exception>
		public T2 Convert(T1 t1)
		{
			try
			{
				return this.dict.ToT2(t1);
			}
			catch (KeyNotFoundException)
			{
				throw new InvalidCastException(String.Format("Could not convert {0} of type {1} to type {2}", t1, t1.GetType(), typeof(T2)));
			}
		}

		public bool TryConvert(T2 t2, out T1 t1)
		{
			return this.dict.TryToT1(t2, out t1);
		}

		public bool TryConvert(T1 t1, out T2 t2)
		{
			return this.dict.TryToT2(t1, out t2);
		}
	}
}
