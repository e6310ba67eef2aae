/*
 * Reuses Event45Parser's partition lookup and GUID, replacing only the description key with its 46
 * variants.
 */
using Core.Events;
using Localization;

namespace GarmeNex.Plugins.Monitoring.Events
{
	internal class Event46Parser : Event45Parser
	{
		/// <summary>
		/// Описание события.
		/// </summary>
		/// <param name="desc">Сообщение.</param>
		/// <returns></returns>
		public override string GetEventDescriptionKey(CustomEventDescriptor desc)
		{
			string key = "";
			// Same nibble test as the parent; base here is Event45Parser, whose switch covers the
			// same values 0 to 2, so an unmatched nibble passes through it to BaseEventParser.
			byte guardType = (byte)(desc.GetRawData()[10] & 0xF);
			if (desc.IsEventRestored())
			{
				switch (guardType)
				{
					case 0x00: key = "@+RestoreEventDesc46Ethernet"; break;
					case 0x01: key = "@+RestoreEventDesc46GPRS"; break;
					case 0x02: key = "@+RestoreEventDesc46DATACSD"; break;
				}
			}
			else
			{
				switch (guardType)
				{
					case 0x00: key = "@+EventDesc46Ethernet"; break;
					case 0x01: key = "@+EventDesc46GPRS"; break;
					case 0x02: key = "@+EventDesc46DATACSD"; break;
				}
			}
			if (string.IsNullOrEmpty(key))
				return base.GetEventDescriptionKey(desc);
			return key;
		}
	}
}
