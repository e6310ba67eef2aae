/*
 * Immutable event data carrying one key and one value, set in the constructor and exposed through
 * read-only properties.
 */
using System;

namespace Core.Controls
{
	public class SerializableDictionaryEventArgs<TKey, TValue> : EventArgs
	{

		private readonly TKey keyElement;
		private readonly TValue valueElement;

		public SerializableDictionaryEventArgs(TKey keyElement, TValue valueElement)
		{
			this.keyElement = keyElement;
			this.valueElement = valueElement;
		}

		public TKey KeyElement
		{
			get
			{
				return keyElement;
			}
		}

		public TValue ValueElement
		{
			get
			{
				return valueElement;
			}
		}
	}
}
