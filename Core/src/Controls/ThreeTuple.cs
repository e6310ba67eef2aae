/*
 * Three is a mutable three-value holder using default reference equality, and ThreeDictionary maps
 * a key to a Pair of two values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Core.Controls
{
	[Serializable]
	public class Three<T, I, K>
	{
		private T first;

		private I second;
		private K third;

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

		public K Third
		{
			get
			{
				return third;
			}
			set
			{
				third = value;
			}
		}

	}

	[Serializable]
	public class ThreeDictionary<T, I, K> : Dictionary<T, Pair<I, K>>
	{
		public ThreeDictionary()
		{
		}

		/// <summary>
		/// Deserialization constructor, passed on to Dictionary's so that the serialized entries
		/// are restored.
		/// </summary>
		protected ThreeDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// A key that is already present makes Add throw ArgumentException.
		/// </summary>
		public void Add(T t, I i, K k)
		{
			Pair<I, K> pair = new Pair<I, K> { First = i, Second = k };
			base.Add(t, pair);
		}
	}
}
