/*
 * Serializable message holding a byte payload, a separate length and an address.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace Core
{
	[DataContract]
	public class BaseMessage
	{
		protected byte[] data;
		/// <summary>
		/// Stored independently; setting Data does not update it.
		/// </summary>
		protected int length;
		protected IAddres address;

		[DataMember]
		public byte[] Data
		{
			get { return data; }
			// Stores a copy, so later edits to the caller's array don't reach the message. The
			// getter returns the internal array itself.
			set
			{
				if (value == null)
				{
					data = null;
				}
				else
				{
					data = new byte[value.Length];
					Array.Copy(value, data, value.Length);
				}
			}
		}

		[DataMember]
		public int Length
		{
			get { return length; }
			set { length = value; }
		}

		[DataMember]
		public IAddres Address
		{
			get { return address; }
			set { address = value; }
		}

		public BaseMessage Clone()
		{
			BaseMessage message = new BaseMessage();
			message.Address = address != null ? address.ToIAddres() : null;
			message.Data = this.Data;
			// Length is recomputed, not copied: a source with Length 10 and 4 data bytes gives a
			// clone with Length 4.
			message.Length = data != null ? data.Length : 0;
			return message;
		}
	}
}
