/*
 * Pair holds two values with value equality, and PairList is a list of pairs whose Contains and
 * Add take the two values directly.
 */
using System;
using System.Collections.Generic;

namespace Core.Controls
{
	[Serializable]
	public class Pair<T, I>
	{
		private T first;

		private I second;

		public T First
		{
			get
			{
				return first;
			}
			set
			{
				first = value;
			}
		}

		public I Second
		{
			get
			{
				return second;
			}
			set
			{
				second = value;
			}
		}

		/// <summary>
		/// Hashes on First only, which stays consistent with Equals because equal pairs have equal
		/// First; both methods call methods on First (and Equals also on Second), so a null member
		/// throws NullReferenceException.
		/// </summary>
		public override int GetHashCode()
		{
			return First.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj is Pair<T, I>)
			{
				Pair<T, I> pair = (Pair<T, I>)obj;
				if (pair.First.Equals(First))
				{
					return pair.Second.Equals(Second);
				}
				return false;
			}
			return false;
		}
	}

	public class PairList<T, I> : List<Pair<T, I>>
	{
		public bool Contains( T t, I i )
		{
			Pair<T, I> pair = new Pair<T, I> { First = t, Second = i };
			// List.Contains uses Pair.Equals, so this finds any stored pair with equal First and
			// Second, not only the same instance.
			return base.Contains( pair );
		}

		public void Add( T t, I i )
		{
			Pair<T, I> pair = new Pair<T, I> { First = t, Second = i };
			base.Add( pair );
		}
	}
}
