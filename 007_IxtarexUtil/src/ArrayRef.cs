/*
 * A pointer-like cursor into an array: each value pairs an array with a base index, and indexing
 * and arithmetic are relative to that base. Arithmetic returns a new cursor and leaves the old one
 * as it was. Ref and EndRef make cursors at the first element and one past the last, and the
 * implicit conversion lets a plain array stand for a cursor at index 0.
 */
using System;

namespace Ixtarex.Util
{
	public static class ArrayRef
	{
		public static ArrayRef<T> Ref<T>(this T[] array)
		{
			return new ArrayRef<T>(array);
		}

		/// <summary>
		/// For a 5-element array this gives Index 5, so IsValid is false; subtracting 1 gives Index
		/// 4, the last element.
		/// </summary>
		public static ArrayRef<T> EndRef<T>(this T[] array)
		{
			return new ArrayRef<T>(array, array.Length);
		}
	}
	
	public struct ArrayRef<T> : IEquatable<ArrayRef<T>>
	{
		private int baseIndex;
		private T[] array;

		public ArrayRef(T[] array, int index = 0)
		{
			this.array = array;
			this.baseIndex = index;
		}
		
		/// <summary>
		/// Reads and writes go to the shared array at base plus index, so every cursor over one
		/// array sees the same elements. A sum outside the array throws from the array access.
		/// </summary>
		public T this[int index]
		{
			get { return this.array[this.baseIndex + index]; }
			set { this.array[this.baseIndex + index] = value; }
		}
		
		public static ArrayRef<T> operator +(ArrayRef<T> a, int offset)
		{
			return new ArrayRef<T>(a.array, a.baseIndex + offset);
		}

		public static ArrayRef<T> operator +(int offset, ArrayRef<T> a)
		{
			return new ArrayRef<T>(a.array, a.baseIndex + offset);
		}

		public static ArrayRef<T> operator -(ArrayRef<T> a, int offset)
		{
			return new ArrayRef<T>(a.array, a.baseIndex - offset);
		}

		public static ArrayRef<T> operator -(int offset, ArrayRef<T> a)
		{
			return new ArrayRef<T>(a.array, a.baseIndex - offset);
		}
		public static ArrayRef<T> operator ++(ArrayRef<T> a)
		{
			return new ArrayRef<T>(a.array, a.baseIndex + 1);
		}
		
		public static ArrayRef<T> operator --(ArrayRef<T> a)
		{
			return new ArrayRef<T>(a.array, a.baseIndex - 1);
		}
		
		public static bool operator ==(ArrayRef<T> a, ArrayRef<T> b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(ArrayRef<T> a, ArrayRef<T> b)
		{
			return !a.Equals(b);
		}

		/// <summary>
		/// True only when the cursor sits on an existing element, so an EndRef cursor or one moved
		/// below zero reports false.
		/// </summary>
		public bool IsValid
		{
			get { return this.array != null && this.baseIndex >= 0 && this.baseIndex < this.array.Length; }
		}
		
		public T[] Array
		{
			get { return this.array; }
		}

		public int Index
		{
			get { return this.baseIndex; }
		}

		public override bool Equals(object obj)
		{
			return obj is ArrayRef<T> && Equals((ArrayRef<T>) obj);
		}

		/// <summary>
		/// The arrays are compared by reference, so two cursors are equal only on the same array
		/// instance at the same base; element contents are never compared.
		/// </summary>
		public bool Equals(ArrayRef<T> other)
		{
			return this.array == other.array && this.baseIndex == other.baseIndex;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static implicit operator ArrayRef<T>(T[] array)
		{
			return new ArrayRef<T>(array);
		}
	}
}
