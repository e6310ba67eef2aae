/*
 * Builds device addresses by reflection from a map of address-type keys to concrete IAddres types,
 * which derived factories fill in adaptersForm. Each CreateAddres overload creates an instance
 * through the type's parameterless constructor and sets its number and parent address. It then
 * copies NID, PID or crypto key from what the device info already holds and returns the result of
 * ToIAddres(). Device lists and adapter creation are left abstract for derived factories. Dispose
 * runs its cleanup once, clearing the map and then calling Finalise.
 */
using System;
using System.Collections.Generic;
using Core.Logger;
using Core.tree;
using log4net;

namespace Core
{
	public abstract class BaseAdapterFactory : IDisposable
	{
		#region abstract methods

		/// <summary>
		/// Called from Dispose(true) only after adaptersForm has been cleared, so an override
		/// cannot look up types in the map any more.
		/// </summary>
		public abstract void Finalise();

		public abstract Dictionary<string, string> GetDeviceList(string url, Guid segmentGuid);

		public abstract Dictionary<string, string> GetDeviceListThruProxy(string serverName, int port, string url);

		public abstract IAdapter GetAdapter(string url, string name, CustomTreeNode node);

		public abstract IAdapter GetProxyAdapter(string serverName, int port, string url, string name, CustomTreeNode node);

		public abstract void CloseAdapter(IAdapter adapter);

		public abstract void CloseAdapterByNid(byte[] nid);

		public const string Local = "local";
		#endregion

		#region protected fields/properties

		/// <summary>
		/// Each registered type needs a public parameterless constructor, otherwise GetConstructor
		/// returns null and Invoke throws. A key mapped to null makes most builders return null.
		/// </summary>
		protected readonly Dictionary<string, Type> adaptersForm = new Dictionary<string, Type>();
		#endregion

		#region constructors/destructors

		protected BaseAdapterFactory()
		{

		}

		#endregion

		#region private methods

		/// <summary>
		/// Creates a bare address from the type under Local, with no number, parent or NID. Returns
		/// null when Local is missing or maps to null.
		/// </summary>
		private IAddres CreateLocalAddres()
		{
			if (!adaptersForm.ContainsKey(Local))
				return null;
			Type t = adaptersForm[Local];
			if (t == null)
				return null;
			IAddres res = (IAddres)t.GetConstructor(new Type[0]).Invoke(new object[] { });
			return res.ToIAddres();
		}

		#endregion

		#region public methods

		/// <summary>
		/// Recursive on the parent chain: for C under B under A, C's call rebuilds B.Addres, which
		/// first rebuilds A.Addres with a null parent. Each ancestor's Addres is overwritten, even
		/// with null if its type is unregistered.
		/// </summary>
		public IAddres CreateAddres(DeviceCustomInfo info)
		{
			if (info == null)
				return null;
			DeviceCustomInfo parent = null;
			// info.Owner is dereferenced without a check, so it must be set.
			CustomTreeNode treeNode = info.Owner.ParentNode;
			if (treeNode != null)
			{
				parent = treeNode.Info as DeviceCustomInfo;
				if (parent != null)
					parent.Addres = CreateAddres(parent);
			}
			string type = info.AddresType;
			if (!adaptersForm.ContainsKey(type))
				return null;
			Type t = adaptersForm[type];
			if (t == null)
				return null;
			IAddres res = (IAddres)t.GetConstructor(new Type[0]).Invoke(new object[] { });
			res.SetValue(info.Number, parent != null ? parent.Addres : null);
			// NID, PID and key are not derived; they are carried over from the info's current
			// address so a rebuild keeps them.
			if (info.Addres != null)
			{
				res.SetNID(info.Addres.GetNID());
				res.SetPID(info.Addres.GetPID());
				res.SetCryptoKey(info.Addres.GetCryptoKey());
			}
			return res.ToIAddres();
		}

		/// <summary>
		/// Same as the single-address builder, but the stored address at index supplies NID, PID
		/// and key. Returns null when info is not IMultipleAddress. The parent is still rebuilt
		/// with the single-address overload.
		/// </summary>
		public IAddres CreateAddres(DeviceCustomInfo info, int index)
		{
			if (info == null)
				return null;
			IMultipleAddress mInfo = info as IMultipleAddress;
			if (mInfo == null)
				return null;
			DeviceCustomInfo parent = null;
			CustomTreeNode treeNode = info.Owner.ParentNode;
			if (treeNode != null)
			{
				parent = treeNode.Info as DeviceCustomInfo;
				if (parent != null)
					parent.Addres = CreateAddres(parent);
			}
			string type = info.AddresType;
			if (!adaptersForm.ContainsKey(type))
				return null;
			Type t = adaptersForm[type];
			if (t == null)
				return null;
			IAddres res = (IAddres)t.GetConstructor(new Type[0]).Invoke(new object[] { });
			res.SetValue(info.Number, parent != null ? parent.Addres : null);
			if (mInfo.GetAddres(index) != null)
			{
				res.SetNID(mInfo.GetAddres(index).GetNID());
				res.SetPID(mInfo.GetAddres(index).GetPID());
				res.SetCryptoKey(mInfo.GetAddres(index).GetCryptoKey());
			}
			return res.ToIAddres();
		}

		/// <summary>
		/// A null info gives a local address. Either branch may yield null, which then throws
		/// NullReferenceException at SetNumber.
		/// </summary>
		public IAddres CreateAddres(DeviceCustomInfo info, byte[] nid)
		{
			IAddres addr;
			if (info == null)
				addr = CreateLocalAddres();
			else
			{
				addr = CreateAddres(info);
				if (info.Addres != null)
					addr.SetCryptoKey(info.Addres.GetCryptoKey());
			}
			// Number 0 replaces info.Number set by SetValue, and the given NID overrides the
			// copied one.
			addr.SetNumber(0);
			addr.SetNID(nid);
			return addr.ToIAddres();
		}

		public IAddres CreateAddres(DeviceCustomInfo info, byte[] nid, int index)
		{
			if (info == null)
				return null;
			IMultipleAddress mInfo = info as IMultipleAddress;
			if (mInfo == null)
				return null;
			IAddres addres = CreateAddres(info, index);
			if (addres == null)
				return null;
			addres.SetNumber(0);
			addres.SetNID(nid);
			if (mInfo.GetAddres(index) != null)
				addres.SetCryptoKey(mInfo.GetAddres(index).GetCryptoKey());
			return addres.ToIAddres();
		}

		/// <summary>
		/// The indexer throws KeyNotFoundException if LocalAdapterFactory.Name is not registered.
		/// Only the NID is set.
		/// </summary>
		public IAddres CreateAddres(byte[] nid)
		{
			Type t = adaptersForm[LocalAdapterFactory.Name];
			IAddres  res = (IAddres)t.GetConstructor(new Type[0]).Invoke(new object[] { });
			res.SetNID(nid);
			return res.ToIAddres();
		}

		#endregion

		#region static methods

		/// <summary>
		/// Substring match with the local name checked first, so a name containing both factory
		/// names maps to the local one. Any other name is returned unchanged.
		/// </summary>
		public static string GetAdapterRealName(string name)
		{
			if (name.Contains(LocalAdapterFactory.Name)) return LocalAdapterFactory.Name;
			if (name.Contains(TcpAdapterFactory.Name)) return TcpAdapterFactory.Name;
			return name;
		}

		#endregion

		#region implement IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Makes a second Dispose call a no-op.
		/// </summary>
		private bool disposed;

		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			disposed = true;
			if (disposing)
			{
				// dispose managed resources
				adaptersForm.Clear();
				Finalise();
			}
		}

		#endregion
	}
}
