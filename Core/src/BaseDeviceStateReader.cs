/*
 * Abstract contract for a reader that takes device events through an IAdapter. It can start fresh
 * or from a given last event number, and can stop, pause, resume and run a bulk read of all
 * events. It also reports its state and event parser. Dispose only takes and releases lockDispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Core.Events;

namespace Core
{
	public abstract class BaseDeviceStateReader : IDisposable
	{
		#region abstract methods

		public abstract IAdapter GetAdapter();

		public abstract void SetAdapter(IAdapter adapter);

		public abstract ushort GetMaxEvents();

		public abstract Guid GetSegment();

		public abstract bool Start();

		public abstract bool Start(int lastEventInDB);

		public abstract void Stop();

		public abstract void Pause();

		public abstract void Resume();

		public abstract void ReadAllEventsStart();

		public abstract void ReadAllEventsStop();

		public abstract StateReaderState GetState();

		public abstract IHWEventParser GetHWEventParser();

		#endregion

		#region protected fields

		/// <summary>
		/// Dispose acquires this lock, so it waits while derived code on another thread holds it.
		/// </summary>
		protected readonly object lockDispose = new object();

		#endregion

		#region constructors/destructors

		protected BaseDeviceStateReader()
		{

		}

		#endregion

		#region implement IDisposable

		public void Dispose()
		{
			lock (lockDispose)
			{
			}
		}

		#endregion
	}
}
