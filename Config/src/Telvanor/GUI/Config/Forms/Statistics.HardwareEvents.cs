using System;
using Core.Events;

namespace Telvanor.GUI.Config.Forms
{
	public sealed partial class Statistics
	{
		private sealed partial class HardwareEventSweeper
		{
			/// <summary>
			/// Subscribers hear only about node data added, node data changed and license state
			/// changes.
			/// </summary>
			public void AddHardwareEventHandler(EventHandler<HardwareEventArgs> handler)
			{
				hardwareEventHandler += handler;
			}
		}

		private sealed partial class HardwareEventArgs
		{
			public HardwareEventArgs(InternalEventType eventType)
			{
				this.eventType = eventType;
			}
		}
	}
}
