using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core;
using Core.DeviceTypes;
using Core.Programmers;
using Engine.Exceptions;
using Engine.Utils;
using Engine.Utils.TextGenerators;
using Localization;
namespace Engine
{
	/// <summary>
	/// Runs a device configuration job on a background worker thread and reports progress through
	/// the ChangeProgress callback. Progress values run from 0 to 100, and -1 marks an error. Once
	/// stop is set, the next progress update or block-loop check throws StopConfigThreadException.
	/// </summary>
	public abstract class BaseConfigThread
	{
		protected const int maxRowLenght = 32;
		protected Core.Logger.Logger log;
		protected readonly DataController dc;
		protected readonly BaseAdapterFactory nf;
		protected Segment segmentInfo;
		protected Core.DeviceTypes.System systemInfo;
		protected Core.tree.SegmentTreeNode segmentNode;
		protected IAdapter adapter;
		protected readonly Thread thread;
		protected int globalProgress;
		protected int currentProgress;
		protected bool stop;
		private readonly ChangeProgress changeProgress;
		private readonly ShowSpeed showSpeed;
		private readonly CloseForm closeForm;
		private System.Timers.Timer speedTimer;
		protected bool result;
		protected bool MaySetProgressBySelf;
		protected readonly Random rnd;
		protected Core.tree.DeviceTreeNode adapterNode;
		protected Guid adapterNodeGuid;
		protected Core.DeviceCustomInfo adapterInfo;
		protected Core.tree.DeviceTreeNode currNode;
		protected Core.tree.DeviceTreeNode ksNode;
		/// <summary>
		/// Counts read and write block requests since the last speed timer tick. The timer shows
		/// the count and resets it once a second, so it reads as blocks per second.
		/// </summary>
		protected int writed_readed;
		/// <summary>
		/// Chains to the other constructor with no CloseForm, so CloseProcess does nothing for
		/// threads built this way. The speed timer exists only when showSpeed is given.
		/// </summary>
		protected BaseConfigThread(Core.tree.DeviceTreeNode ksNode, Core.tree.CustomTreeNode node, IAdapter adapter, ChangeProgress changeProgress, ShowSpeed showSpeed)
			: this(adapter, changeProgress, (CloseForm)null)
		{
			this.ksNode = ksNode;
			this.currNode = node as Core.tree.DeviceTreeNode;
			this.showSpeed = showSpeed;
			if (showSpeed != null)
			{
				this.speedTimer = new System.Timers.Timer(1000);
				this.speedTimer.Elapsed += this.OnSpeedTimerElapsed;
			}
		}
		protected BaseConfigThread(IAdapter adapter, ChangeProgress changeProgress, CloseForm closeForm)
		{
			this.log = ApplicationManager.Instance.GetLogger();
			this.dc = ApplicationManager.Instance.GetDataController();
			this.nf = ApplicationManager.Instance.GetNetworkAdapter();
			this.adapter = adapter;
			this.changeProgress = changeProgress;
			this.closeForm = closeForm;
			this.rnd = new Random();
			// This is a background thread, so an unfinished job does not keep the process alive on
			// exit.
			this.thread = new Thread(this.ThreadEntry) { IsBackground = true };
		}
		public abstract void ThreadProc();
		public bool Result
		{
			get
			{
				return this.result;
			}
		}
		public ThreadState ThreadState
		{
			get
			{
				return this.thread.ThreadState;
			}
		}
		private void OnSpeedTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			this.ShowSpeed(string.Format(StringTable.Get(1571050121), this.writed_readed));
			this.writed_readed = 0;
		}
		/// <summary>
		/// The speed timer runs only while ThreadProc runs. The finally block stops it even when
		/// ThreadProc throws, including StopConfigThreadException.
		/// </summary>
		private void ThreadEntry()
		{
			if (this.speedTimer != null)
			{
				this.speedTimer.Start();
			}
			try
			{
				this.ThreadProc();
			}
			finally
			{
				if (this.speedTimer != null)
				{
					this.speedTimer.Stop();
				}
			}
		}
		public virtual void Start()
		{
			this.thread.Start();
		}
		/// <summary>
		/// Stopping is cooperative: the worker notices the flag at its next progress update or
		/// block-loop check and unwinds with StopConfigThreadException.
		/// </summary>
		public virtual void Stop()
		{
			this.stop = true;
		}
		public void Abort()
		{
			this.stop = true;
			this.thread.Abort();
		}
		public bool IsStarted()
		{
			return this.thread.IsAlive;
		}
		public ChangeProgress OnChange
		{
			get
			{
				return this.changeProgress;
			}
		}
		/// <summary>
		/// Resolves the ks device's programmer first, without UI errors, and stores it in
		/// ksInfo.Programmer as a side effect. The segment's programmer is then looked up by a
		/// version string built from the ks programmer's version. If that lookup finds nothing, the
		/// miss is only logged and null is returned.
		/// </summary>
		protected Core.Programmers.BaseProgrammer GetProgrammer(Core.DeviceCustomInfo segment, Core.DeviceCustomInfo ksInfo)
		{
			ksInfo.Programmer = this.GetProgrammer(ksInfo, false);
			if (ksInfo.Programmer == null)
			{
				return null;
			}
			string text = string.Format(StringTable.Get(1571050108), ksInfo.Programmer.GetVersion());
			Core.Programmers.BaseProgrammer result = Core.DevFactory.Instance.GetProgrammer(segment.GetType(), text);
			if (result == null)
			{
				this.log.Error(StringTable.Get(1571050051), new object[]{
					text
				});
			}
			return result;
		}
		protected Core.Programmers.BaseProgrammer GetProgrammer(Core.DeviceCustomInfo info)
		{
			return this.GetProgrammer(info, true);
		}
		/// <summary>
		/// Returns null when the version cannot be read, when FirmwareVersion is 255, or when an
		/// ApplicationException is raised. Only with showError does the failure reach the progress
		/// callback. A programmer the factory does not know is only logged.
		/// </summary>
		protected Core.Programmers.BaseProgrammer GetProgrammer(Core.DeviceCustomInfo info, bool showError)
		{
			Core.Programmers.BaseProgrammer result;
			try
			{
				// The base GetVersion returns null when no address answers, and IsNullOrEmpty
				// catches that as well as an empty string.
				string text = this.GetVersion(info);
				if (string.IsNullOrEmpty(text))
				{
					this.log.Error(StringTable.Get(1571050008), new object[]{
						info.Owner.Text,
						info.Addres
					});
					if (showError)
					{
						this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571049825)), info.Owner.Text));
					}
					return null;
				}
				if (info.FirmwareVersion == 255)
				{
					if (showError)
					{
						this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571049799)), info.Owner.Text));
					}
					return null;
				}
				Core.Programmers.BaseProgrammer programmer = Core.DevFactory.Instance.GetProgrammer(info.GetType(), text);
				if (programmer == null)
				{
					this.log.Error(StringTable.Get(1571049780), new object[]{
						info.GetType(),
						text
					});
				}
				result = programmer;
			}
			catch (System.ApplicationException)
			{
				if (showError)
				{
					this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571049825)), info.Owner.Text));
				}
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Moves a device to a new address. The adapter node is left alone, and multi-address
		/// devices go through the other overload. Only LonDevice instances are handled. With no new
		/// address given, one is built from the current NID, but only when IsNeedSetAddress is set.
		/// </summary>
		protected bool UpdateAddres(IAddres newNidAddres, DeviceCustomInfo info, Core.tree.CustomTreeNode node)
		{
			if (this.adapterNode != null && this.adapterNode.Guid == node.Guid)
			{
				return true;
			}
			if (info is IMultipleAddress)
			{
				return this.UpdateAddres(info, node);
			}
			if (!(info is LonDevice) || (newNidAddres == null && !((LonDevice)info).IsNeedSetAddress))
			{
				return true;
			}
			IAddres addres = info.Addres;
			if (newNidAddres == null)
			{
				newNidAddres = this.nf.CreateAddres(info, addres.GetNID());
			}
			// The device-side steps run first: domain, then address, then transceiver reset. The
			// local NID record changes only after all three succeed, so a failure leaves the
			// stored address as it was.
			if (!this.adapter.UpdateDomain(newNidAddres, addres))
			{
				this.log.Error(StringTable.Get(1571049637), new object[]{
					node.Text,
					addres,
					newNidAddres
				});
				this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571049496)), node.Text));
				return false;
			}
			if (!this.adapter.UpdateAddress(newNidAddres, node.Guid == this.ksNode.Guid))
			{
				this.log.Error(StringTable.Get(1571051514), new object[]{
					node.Text,
					newNidAddres
				});
				this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051377)), node.Text));
				return false;
			}
			if (!this.ResetTransiver(newNidAddres, node))
			{
				this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051347)), node.Text));
				return false;
			}
			// The old NID is removed from the data controller before the new one is registered, so
			// the old key does not linger for this node.
			if (addres.GetNID() != null)
			{
				this.dc.DeleteNid(this, Engine.Utils.Arrays.ArrayToString(addres.GetNID()));
			}
			addres.SetNID(newNidAddres.GetNID());
			addres.SetPID(newNidAddres.GetPID());
			addres.SetCryptoKey(newNidAddres.GetCryptoKey());
			this.dc.SetNid(this, Engine.Utils.Arrays.ArrayToString(addres.GetNID()), node);
			((LonDevice)info).IsNeedSetAddress = false;
			((LonDevice)info).IsNeedReset = true;
			if (((LonDevice)info).WasImported)
			{
				((LonDevice)info).WasImported = false;
			}
			return true;
		}
		/// <summary>
		/// Applies every found address, or every address when IsNeedSetAddress is set. Unlike the
		/// single-address path, no transceiver reset is done per address. A failure midway returns
		/// false with earlier addresses already changed and IsNeedSetAddress still set.
		/// </summary>
		protected bool UpdateAddres(DeviceCustomInfo info, Core.tree.CustomTreeNode node)
		{
			IMultipleAddress multipleAddress = info as IMultipleAddress;
			if (multipleAddress == null)
			{
				return false;
			}
			for (int i = 0; i < multipleAddress.GetCount(); i++)
			{
				IAddres foundAddres = multipleAddress.GetFoundAddres(i);
				if (foundAddres != null || ((LonDevice)info).IsNeedSetAddress)
				{
					IAddres addres = multipleAddress.GetAddres(i);
					if (foundAddres == null)
					{
						foundAddres = this.nf.CreateAddres(info, addres.GetNID());
					}
					if (!this.adapter.UpdateDomain(foundAddres, addres))
					{
						this.log.Error(StringTable.Get(1571049637), new object[]{
							node.Text,
							addres,
							foundAddres
						});
						this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571049496)), node.Text));
						return false;
					}
					if (!this.adapter.UpdateAddress(foundAddres, node.Guid == this.ksNode.Guid))
					{
						this.log.Error(StringTable.Get(1571051514), new object[]{
							node.Text,
							foundAddres
						});
						this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051377)), node.Text));
						return false;
					}
					((LonDevice)info).IsNeedReset = true;
					if (addres.GetNID() != null)
					{
						this.dc.DeleteNid(this, Engine.Utils.Arrays.ArrayToString(addres.GetNID()));
					}
					addres.SetNID(foundAddres.GetNID());
					addres.SetPID(foundAddres.GetPID());
					addres.SetCryptoKey(foundAddres.GetCryptoKey());
					this.dc.SetNid(this, Engine.Utils.Arrays.ArrayToString(addres.GetNID()), node);
					// Clearing the found slot keeps a later call from applying the same address
					// again unless IsNeedSetAddress is set.
					multipleAddress.SetFoundAddres(i, null);
				}
			}
			((LonDevice)info).IsNeedSetAddress = false;
			if (((LonDevice)info).WasImported)
			{
				((LonDevice)info).WasImported = false;
			}
			return true;
		}
		/// <summary>
		/// Multi-address devices walk all GetMaxCount slots, not just GetCount. Empty slots and
		/// slots without a NID are skipped, and the first failed LeaveDomain stops the walk.
		/// </summary>
		protected bool LeaveDomain(DeviceCustomInfo info, Core.tree.CustomTreeNode node)
		{
			if (info is IMultipleAddress)
			{
				for (int i = 0; i < ((IMultipleAddress)info).GetMaxCount(); i++)
				{
					IAddres addres = ((IMultipleAddress)info).GetAddres(i);
					if (addres != null)
					{
						if (addres.GetNID() != null && !this.adapter.LeaveDomain(this.nf.CreateAddres(info, addres.GetNID())))
						{
							return false;
						}
					}
				}
				return true;
			}
			return this.adapter.LeaveDomain(this.nf.CreateAddres(info, info.Addres.GetNID()));
		}
		/// <summary>
		/// Returns true when any address differs from the system in its crypto enable flag or its
		/// key. The adapter's own node never needs switching.
		/// </summary>
		protected bool IsNeedSwitchEncript(DeviceCustomInfo info)
		{
			if (this.adapterNode != null && this.adapterNode.Guid == info.Owner.Guid)
			{
				return false;
			}
			IMultipleAddress multipleAddress = info as IMultipleAddress;
			if (multipleAddress != null)
			{
				for (int i = 0; i < multipleAddress.GetCount(); i++)
				{
					if (this.systemInfo.IsCryptoEnable != multipleAddress.GetAddres(i).IsCryptoEnable() || !Engine.Utils.Arrays.Equal(this.systemInfo.CryptoKey, multipleAddress.GetAddres(i).GetCryptoKey()))
					{
						return true;
					}
				}
				return false;
			}
			return this.systemInfo.IsCryptoEnable != info.Addres.IsCryptoEnable() || !Engine.Utils.Arrays.Equal(this.systemInfo.CryptoKey, info.Addres.GetCryptoKey());
		}
		/// <summary>
		/// For multi-address devices, every address whose key differs is switched first. The device
		/// is then reset once through info.Addres. Finally, each switched address gets the new key
		/// stored and must answer with it. Single-address devices of type 26, subtype 2 or 3, are
		/// not contacted: the PID check is skipped and only the stored key changes.
		/// </summary>
		protected bool SwitchEncript(DeviceCustomInfo info, Core.tree.CustomTreeNode node, byte[] cryptoKey)
		{
			IMultipleAddress multipleAddress = info as IMultipleAddress;
			if (multipleAddress != null)
			{
				for (int i = 0; i < multipleAddress.GetCount(); i++)
				{
					IAddres addres = multipleAddress.GetAddres(i);
					if (!Engine.Utils.Arrays.Equal(cryptoKey, addres.GetCryptoKey()))
					{
						IAddres nid = this.GetNid(node, addres);
						if (nid == null)
						{
							this.log.Error(StringTable.Get(1571051317), new object[]{
								node.Text,
								addres
							});
							this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051230)), node.Text, addres));
							return false;
						}
						addres.SetPID(nid.GetPID());
						if (addres.GetPID()[6] < 3 || (info.Type == 22 && info.SubType == 0 && info.FirmwareVersion < 3))
						{
							this.log.Error(StringTable.Get(1571051168), new object[]{
								addres.GetPID()[6],
								info.FirmwareVersion
							});
							this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051069)), node.Text));
							return false;
						}
						bool flag = info.Type == 26 && (info.SubType == 2 || info.SubType == 3);
						if (!this.adapter.SwitchEncript(addres, cryptoKey, !flag, false))
						{
							this.log.Error(StringTable.Get(1571051008), new object[]{
								node.Text,
								addres
							});
							this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571050891)), node.Text));
							return false;
						}
					}
				}
				// The reset comes after all switches, and new keys are stored only after it, so
				// each switch call still carries the address's old stored key.
				if (!this.adapter.Reset(info.Addres))
				{
					this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571050861)), this.currNode.Text));
					return false;
				}
				for (int i = 0; i < multipleAddress.GetCount(); i++)
				{
					IAddres addres = multipleAddress.GetAddres(i);
					if (!Engine.Utils.Arrays.Equal(cryptoKey, addres.GetCryptoKey()))
					{
						addres.SetCryptoKey(cryptoKey);
						if (!this.IsOnline(addres))
						{
							this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571050891)), node.Text));
							return false;
						}
					}
				}
			}
			else
			{
				IAddres nid = this.GetNid(node, info.Addres);
				if (nid == null)
				{
					this.log.Error(StringTable.Get(1571051317), new object[]{
						node.Text,
						info.Addres
					});
					this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571050831)), node.Text));
					return false;
				}
				bool flag = info.Type == 26 && (info.SubType == 2 || info.SubType == 3);
				info.Addres.SetPID(nid.GetPID());
				if (!flag)
				{
					if (info.Addres.GetPID()[6] < 3 || (info.Type == 22 && info.SubType == 0 && info.FirmwareVersion < 3))
					{
						this.log.Error(StringTable.Get(1571051168), new object[]{
							info.Addres.GetPID()[6],
							info.FirmwareVersion
						});
						this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051069)), node.Text));
						return false;
					}
				}
				if (!flag)
				{
					if (!this.adapter.SwitchEncript(info.Addres, cryptoKey, true, true))
					{
						this.log.Error(StringTable.Get(1571051008), new object[]{
							node.Text,
							info.Addres
						});
						this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571050891)), node.Text));
						return false;
					}
				}
				else
				{
					info.Addres.SetCryptoKey(cryptoKey);
				}
			}
			// Marks the configuration as changed for the checker after every successful switch.
			ApplicationManager.Instance.GetConfigurationCheker().Touch();
			return true;
		}
		/// <summary>
		/// Clears the status, then up to four times sets node mode and polls the status after 330
		/// ms. Success is when the low five bits of status byte 10 equal 20. The pass with i == 4
		/// only reports failure, so at most about 1.3 s is spent sleeping.
		/// </summary>
		protected bool ResetTransiver(IAddres addres, Core.tree.CustomTreeNode node)
		{
			if (!this.adapter.ClearStatus(addres))
			{
				this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051347)), node.Text));
				return false;
			}
			for (int i = 0; i <= 4; i++)
			{
				if (i == 4)
				{
					this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051347)), node.Text));
					return false;
				}
				if (!this.adapter.SetNodeMode(addres, 2, 0))
				{
					this.EndProcessWithError(string.Format(Localization.LocString.KeyToString(StringTable.Get(1571051347)), node.Text));
					return false;
				}
				Thread.Sleep(330);
				// A null reply or a reply without data just counts as a failed attempt.
				BaseMessage baseMessage = this.adapter.QueryStatus(addres);
				if (baseMessage != null)
				{
					if (baseMessage.Data != null)
					{
						int num = baseMessage.Data[10] & 31;
						if (num == 20)
						{
							break;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Tries up to four RAM reads, waiting 500 ms after each failure, so an unreachable device
		/// costs about 2 s.
		/// </summary>
		protected bool IsOnline(IAddres addres)
		{
			int i;
			for (i = 0; i < 4; i++)
			{
				BaseMessage baseMessage = this.adapter.ReadRAM(addres, 2, 0);
				if (baseMessage != null && baseMessage.Data != null)
				{
					break;
				}
				Thread.Sleep(500);
			}
			if (i >= 4)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Type 23, subtype 3, gets ten attempts (about 5 s) instead of four.
		/// </summary>
		protected bool IsOnline(DeviceCustomInfo info)
		{
			int attempt;
			for (attempt = 0; attempt < ((info.Type == 23 && info.SubType == 3) ? 10 : 4); attempt++)
			{
				BaseMessage baseMessage = this.adapter.ReadRAM(info.Addres, 2, 0);
				if (baseMessage != null && baseMessage.Data != null)
				{
					break;
				}
				Thread.Sleep(500);
			}
			if (attempt >= ((info.Type == 23 && info.SubType == 3) ? 10 : 4))
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Removes every NID of the device from the data controller and clears each one locally.
		/// </summary>
		protected void ClearNid(DeviceCustomInfo info)
		{
			IMultipleAddress multipleAddress = info as IMultipleAddress;
			if (multipleAddress != null)
			{
				for (int i = 0; i < multipleAddress.GetCount(); i++)
				{
					IAddres addres = multipleAddress.GetAddres(i);
					if (addres.GetNID() != null)
					{
						this.dc.DeleteNid(this, Engine.Utils.Arrays.ArrayToString(addres.GetNID()));
					}
					addres.SetNID(null);
				}
				return;
			}
			if (info.Addres.GetNID() != null)
			{
				this.dc.DeleteNid(this, Engine.Utils.Arrays.ArrayToString(info.Addres.GetNID()));
			}
			info.Addres.SetNID(null);
		}
		/// <summary>
		/// Runs only for programmers with CRC checking. Nothing is cleared when the main CRC is
		/// neither 0 nor -1, or when any byte of the first load map is other than 0 and 255. Only
		/// when that map is all 0 or 255 does the programmer clear the device and the clear maps
		/// get written. Returns true when nothing needed doing.
		/// </summary>
		protected bool CleanDataMaps(Core.tree.DeviceTreeNode node, Core.Programmers.BaseProgrammer programmer)
		{
			if (!(programmer is ICheckCRC))
			{
				return true;
			}
			DeviceCustomInfo deviceInfo = node.GetDeviceInfo();
			BaseCheckerCRC checkerCRC = ((ICheckCRC)programmer).GetCheckerCRC(deviceInfo);
			List<DataMap> list = new List<DataMap>
			{
				checkerCRC.GetMainCrcMap()
			};
			if (!this.ReadDataMaps(deviceInfo, list))
			{
				this.EndProcessWithError(this.log.Error(StringTable.Get(1571050798), new object[]{
					node.Text
				}));
				return false;
			}
			if (checkerCRC.GetMainCrc() != 0 && checkerCRC.GetMainCrc() != -1)
			{
				return true;
			}
			list = checkerCRC.GetLoadDataMaps();
			if (!this.ReadDataMaps(deviceInfo, list))
			{
				this.log.Error(StringTable.Get(1571050751), new object[]{
					node.Text
				});
				return false;
			}
			foreach (DataMap current in (DataMapTable)list[0])
			{
				if (!current.Data.All(b => b == 0 || b == 255))
				{
					return true;
				}
			}
			this.ChangeGlobalProcess(30, LocString.KeyToString(StringTable.Get(1571050680)));
			if (!programmer.Clear(node))
			{
				string text = string.Format(LocString.KeyToString(StringTable.Get(1571050653)), node.Text);
				this.log.Error(text, new object[0]);
				this.EndProcessWithError(text);
				return false;
			}
			List<DataMap> clearDataMaps = programmer.GetClearDataMaps();
			// Command 11 is sent before writing only when there are clear maps; its result is not
			// checked.
			if (clearDataMaps.Count != 0)
			{
				this.adapter.SetCommand(deviceInfo.Addres, 11, new byte[1], 1);
			}
			this.ChangeGlobalProcess(40, LocString.KeyToString(StringTable.Get(1571050594)));
			if (!this.WriteDataMaps(deviceInfo.Addres, clearDataMaps))
			{
				this.log.Error(StringTable.Get(1571050567), new object[]
				{
					this.currNode.Text,
					deviceInfo.Addres
				});
				this.EndProcessWithError(LocString.KeyToString(StringTable.Get(1571052520)));
				return false;
			}
			return true;
		}
		/// <summary>
		/// Order matters here. The main CRC map is read first, then CRCs are computed for all maps
		/// and only the maps the checker keeps are written. Changed CRC maps follow, and the main
		/// CRC map is written last. Any failed step returns before the main CRC is written, so the
		/// device keeps its previous main CRC.
		/// </summary>
		protected bool ProcessCrc(Core.tree.DeviceTreeNode node, ICheckCRC programmer, List<DataMap> allDataMaplist, bool needReset)
		{
			DeviceCustomInfo deviceInfo = node.GetDeviceInfo();
			if (deviceInfo.CheckerCRC == null)
			{
				deviceInfo.CheckerCRC = programmer.GetCheckerCRC(deviceInfo);
			}
			if (needReset)
			{
				deviceInfo.CheckerCRC.ResetData();
			}
			List<DataMap> list = new List<DataMap>
			{
				deviceInfo.CheckerCRC.GetMainCrcMap()
			};
			if (!this.ReadDataMaps(deviceInfo, list))
			{
				this.log.Error(StringTable.Get(1571050798), new object[]{
					node.Text
				});
				return false;
			}
			deviceInfo.CheckerCRC.ProcessCRC(allDataMaplist);
			if (deviceInfo.CheckerCRC.IsNeedReadCRC())
			{
				list = deviceInfo.CheckerCRC.GetLoadDataMaps();
				if (!this.ReadDataMaps(deviceInfo, list))
				{
					this.log.Error(StringTable.Get(1571050751), new object[]{
						node.Text
					});
					return false;
				}
			}
			List<DataMap> filteredMaps = deviceInfo.CheckerCRC.FilterDataMaps(allDataMaplist);
			if (!this.WriteDataMaps(deviceInfo.Addres, filteredMaps))
			{
				this.log.Error(StringTable.Get(1571052493), new object[]{
					node.Text
				});
				return false;
			}
			if (deviceInfo.CheckerCRC.IsNeedWriteCRC())
			{
				list = deviceInfo.CheckerCRC.GetDiffCrcDataMaps();
				if (!this.WriteDataMaps(deviceInfo.Addres, list))
				{
					this.log.Error(StringTable.Get(1571052434), new object[]{
						node.Text
					});
					return false;
				}
			}
			deviceInfo.CheckerCRC.ApplyCurrentCRC();
			list = new List<DataMap>();
			list.Add(deviceInfo.CheckerCRC.GetMainCrcMap());
			if (!this.WriteDataMaps(deviceInfo.Addres, list))
			{
				this.log.Error(StringTable.Get(1571052345), new object[]{
					node.Text
				});
				return false;
			}
			return true;
		}
		/// <summary>
		/// Does no device I/O; only the cached checker state is updated. Its data is reset when the
		/// ks node is the node being processed. Always returns true.
		/// </summary>
		public static bool SilentProcessCrc(Core.tree.DeviceTreeNode ksNode, Core.tree.CustomTreeNode currNode, ICheckCRC programmer, List<DataMap> allDataMaplist)
		{
			DeviceCustomInfo deviceInfo = ksNode.GetDeviceInfo();
			if (deviceInfo.CheckerCRC == null)
			{
				deviceInfo.CheckerCRC = programmer.GetCheckerCRC(deviceInfo);
			}
			if (ksNode.Guid == currNode.Guid)
			{
				deviceInfo.CheckerCRC.ResetData();
			}
			deviceInfo.CheckerCRC.ProcessCRC(allDataMaplist);
			deviceInfo.CheckerCRC.ApplyCurrentCRC();
			return true;
		}
		/// <summary>
		/// Builds the version string and sets info.FirmwareVersion. Network adapters with a
		/// non-zero subtype use their stored type and firmware 0. The adapter's own node uses the
		/// adapter's version. All others are read from device RAM, and null means no address
		/// answered.
		/// </summary>
		protected virtual string GetVersion(DeviceCustomInfo info)
		{
			if (info == null)
			{
				return string.Empty;
			}
			byte deviceType;
			byte deviceSubType;
			if (info is NetworkAdapter && info.SubType != 0)
			{
				deviceType = info.Type;
				deviceSubType = info.SubType;
				info.FirmwareVersion = 0;
			}
			else
			{
				if (this.adapterNode != null && this.adapterNode.Guid == info.OwnerGUID)
				{
					deviceType = info.Type;
					deviceSubType = info.SubType;
					info.FirmwareVersion = this.adapter.GetVersion();
				}
				else
				{
					if (info.Addres.IsEqual(this.adapter.GetAddress()))
					{
						deviceType = info.Type;
						deviceSubType = info.SubType;
						info.FirmwareVersion = this.adapter.GetVersion();
					}
					else
					{
						BaseMessage baseMessage = this.adapter.ReadRAM(info.Addres, 2, 0);
						// For multi-address devices, each other address is tried, and the one that
						// answers becomes the current address index.
						IMultipleAddress multipleAddress = info as IMultipleAddress;
						if (baseMessage == null || baseMessage.Data == null)
						{
							if (multipleAddress != null)
							{
								for (int i = 0; i < multipleAddress.GetCount(); i++)
								{
									IAddres addres = multipleAddress.GetAddres(i);
									if (!info.Addres.IsEqual(addres))
									{
										baseMessage = this.adapter.ReadRAM(addres, 2, 0);
										if (baseMessage != null && baseMessage.Data != null)
										{
											multipleAddress.SetCurrentAddresesIndex(i);
											break;
										}
									}
								}
							}
						}
						if (baseMessage == null || baseMessage.Data == null)
						{
							return null;
						}
						// Byte 0 packs the type in its low five bits and the subtype in its top
						// three bits; byte 1 is the firmware. For example, 0x56 gives type 22,
						// subtype 2.
						deviceType = (byte)(baseMessage.Data[0] & 31);
						deviceSubType = (byte)(baseMessage.Data[0] >> 5 & 7);
						info.FirmwareVersion = baseMessage.Data[1];
					}
				}
			}
			Core.DeviceTypes.DeviceDescription deviceDescription = ApplicationManager.Instance.GetDevicesCollection().GetDeviceDescription(deviceType, deviceSubType);
			// A device answering with a different type or subtype aborts with FoundKsgException
			// carrying the description that was found. Only the RAM path can differ, since the
			// other paths copy info's own type.
			if (deviceType != info.Type || deviceSubType != info.SubType)
			{
				string message = string.Format(LocString.KeyToString(StringTable.Get(1571052236)), TextDecorator.Run(info.Owner), deviceDescription.Name);
				throw new FoundKsgException(message, deviceDescription);
			}
			return string.Format(StringTable.Get(1571052207), deviceDescription.Key, info.FirmwareVersion);
		}
		protected void SetNetInterfaceAddres(IAddres addres, int segmentNumber)
		{
			addres.SegmentAddres = (byte)segmentNumber;
			this.adapter.SetAddress(addres);
		}
		/// <summary>
		/// Acts only when the segment changes: it picks the first node address from 1 to 126 where
		/// FindDevice gets no answer, and assigns it. If all 126 answer, no address is set, yet
		/// true is still returned.
		/// </summary>
		protected bool SetNetInterfaceAddres(int segmentNumber)
		{
			IAddres address = this.adapter.GetAddress();
			if (address == null)
			{
				return false;
			}
			if (address.SegmentAddres != segmentNumber)
			{
				address.SegmentAddres = (byte)segmentNumber;
				for (byte b = 1; b < 127; b += 1)
				{
					address.NodeAddres = b;
					IAddres addres = this.adapter.FindDevice(address);
					if (addres == null)
					{
						this.adapter.SetAddress(address);
						break;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Throws if stopped, so a new phase never starts after Stop.
		/// </summary>
		protected void StartProcess(string str)
		{
			if (this.stop)
			{
				throw new StopConfigThreadException();
			}
			this.globalProgress = 0;
			this.currentProgress = 0;
			this.ChangeGlobalDescription(str);
		}
		protected void EndProcess(string str)
		{
			this.globalProgress = 100;
			this.currentProgress = 100;
			this.ChangeGlobalDescription(str);
		}
		protected void CloseProcess()
		{
			if (this.closeForm != null)
			{
				this.closeForm();
			}
		}
		/// <summary>
		/// A value of -1 in both progress fields marks the error. Unlike the other progress
		/// updates, this method and EndProcess do not check stop, so an error can still be shown
		/// after Stop.
		/// </summary>
		protected void EndProcessWithError(string str)
		{
			this.globalProgress = -1;
			this.currentProgress = -1;
			this.ChangeGlobalDescription(str);
		}
		protected void ChangeGlobalProcess(int process)
		{
			if (this.stop)
			{
				throw new StopConfigThreadException();
			}
			this.globalProgress = process;
			if (this.OnChange != null)
			{
				this.OnChange(this.globalProgress, string.Empty, this.currentProgress, string.Empty);
			}
		}
		/// <summary>
		/// Starting a new global step resets current progress to 0.
		/// </summary>
		protected void ChangeGlobalProcess(int process, string str)
		{
			if (this.stop)
			{
				throw new StopConfigThreadException();
			}
			this.log.Info(string.Format(StringTable.Get(1571052218), str, process));
			this.globalProgress = process;
			this.currentProgress = 0;
			if (this.OnChange != null)
			{
				this.OnChange(this.globalProgress, str, this.currentProgress, string.Empty);
			}
		}
		protected void ShowSpeed(string str)
		{
			if (this.showSpeed != null)
			{
				this.showSpeed(str);
			}
		}
		protected void ChangeCurrentProcess(int process, string str)
		{
			if (this.stop)
			{
				throw new StopConfigThreadException();
			}
			this.log.Info(string.Format(StringTable.Get(1571052145), str));
			this.currentProgress = process;
			if (this.OnChange != null)
			{
				this.OnChange(this.globalProgress, string.Empty, this.currentProgress, str);
			}
		}
		protected void ChangeCurrentProcess(int process)
		{
			this.ChangeCurrentProcess(process, string.Empty);
		}
		protected void ChangeGlobalDescription(string str)
		{
			this.log.Info(string.Format(StringTable.Get(1571052145), str));
			if (this.OnChange != null)
			{
				this.OnChange(this.globalProgress, str, this.currentProgress, string.Empty);
			}
		}
		protected void ChangeCurrentDescription(string str)
		{
			if (this.stop)
			{
				throw new StopConfigThreadException();
			}
			this.log.Info(string.Format(StringTable.Get(1571052145), str));
			if (this.OnChange != null)
			{
				this.OnChange(this.globalProgress, string.Empty, this.currentProgress, str);
			}
		}
		protected bool WriteDataMaps(DeviceCustomInfo info, Dictionary<Core.tree.CustomTreeNode, DataMap> maplist)
		{
			List<DataMap> list = new List<DataMap>();
			foreach (KeyValuePair<Core.tree.CustomTreeNode, DataMap> current in maplist)
			{
				list.Add(current.Value);
			}
			return this.WriteDataMaps(info.Addres, list);
		}
		protected bool ReadDataMaps(DeviceCustomInfo info, Dictionary<Core.tree.CustomTreeNode, DataMap> maplist)
		{
			List<DataMap> list = new List<DataMap>();
			foreach (KeyValuePair<Core.tree.CustomTreeNode, DataMap> current in maplist)
			{
				list.Add(current.Value);
			}
			return this.ReadDataMaps(info, list);
		}
		protected bool ReadDataMaps(DeviceCustomInfo info, IEnumerable<DataMap> maplist)
		{
			return this.ReadDataMaps(info, maplist, false);
		}
		/// <summary>
		/// Reads each map in 32-byte blocks. For example, 70 bytes gives three blocks of 32, 32 and
		/// 6, each adding 33.3% to current progress. A zero-size map skips the loop and is set to
		/// an empty array. Any failed block returns false, leaving that map unset.
		/// </summary>
		protected bool ReadDataMaps(DeviceCustomInfo info, IEnumerable<DataMap> maplist, bool myself)
		{
			foreach (DataMap current in maplist)
			{
				int offset = current.Offset;
				int size = current.Size;
				int bytesRead = 0;
				int blockCount = size / 32;
				if (blockCount * 32 < size)
				{
					blockCount++;
				}
				double percentStep = 100.0 / blockCount;
				double percent = 0.0;
				byte[] array = new byte[size];
				while (bytesRead != size)
				{
					if (this.stop)
					{
						throw new StopConfigThreadException();
					}
					percent += percentStep;
					this.ChangeCurrentProcess((int)percent, LocString.KeyToString(StringTable.Get(1571052074)));
					int blockSize = Math.Min(32, size - bytesRead);
					BaseMessage baseMessage = this.ReadBlock(myself ? null : info.Addres, blockSize, offset + bytesRead, current.MapType);
					if (baseMessage == null || baseMessage.Data == null)
					{
						return false;
					}
					byte[] data = baseMessage.Data;
					Array.Copy(data, 0, array, bytesRead, blockSize);
					bytesRead += blockSize;
				}
				current.SetMap(array);
			}
			return true;
		}
		protected bool WriteDataMaps(IAddres addres, List<DataMap> maplist)
		{
			return this.WriteDataMaps(addres, maplist, 0, 0);
		}
		/// <summary>
		/// Same as WriteDataMaps, except blocks are never flushed or split at 64-byte page
		/// boundaries.
		/// </summary>
		protected bool WriteDataMapsLinearly(IAddres addres, List<DataMap> maplist, int start, int end)
		{
			byte[] array = new byte[32];
			int bufferLength = 0;
			int bufferOffset = 0;
			DataMapType dataMapType = DataMapType.NoSet;
			DataMapType lastMapType = DataMapType.NoSet;
			int nextOffset = 0;
			List<DataMap> list = new List<DataMap>();
			int chunkSize = 0;
			int mapOffset = 0;
			int chunkCount = 0;
			double globalPercentStep = (double)(end - start) / maplist.Count;
			double globalPercent = start;
			int totalBytes = 0;
			int writtenBytes = 0;
			foreach (DataMap current in maplist)
			{
				if (current.MemSetter)
				{
					list.Add(current);
				}
				else
				{
					totalBytes += current.Data.Length;
				}
			}
			foreach (DataMap current in list)
			{
				if (globalPercentStep > 0.0)
				{
					if (this.MaySetProgressBySelf)
					{
						this.ChangeGlobalProcess((int)globalPercent);
					}
					globalPercent += globalPercentStep;
				}
				if (!this.MemSetDataMap(addres, current))
				{
					return false;
				}
			}
			this.ChangeCurrentDescription(LocString.KeyToString(StringTable.Get(1571052044)));
			foreach (DataMap current in maplist)
			{
				if (!current.MemSetter)
				{
					if (globalPercentStep > 0.0)
					{
						if (this.MaySetProgressBySelf)
						{
							this.ChangeGlobalProcess((int)globalPercent);
						}
						globalPercent += globalPercentStep;
					}
					byte[] map = current.GetMap();
					int bufferFree = 32 - bufferLength;
					int mapLength = map.Length;
					if (bufferLength != 0)
					{
						if (lastMapType != current.MapType || nextOffset != current.Offset || mapLength > bufferFree)
						{
							if (!this.WriteBlock(addres, array, bufferLength, bufferOffset, dataMapType, true))
							{
								return false;
							}
							writtenBytes += bufferLength;
							this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
							bufferLength = 0;
							dataMapType = DataMapType.NoSet;
							bufferFree = 32;
						}
					}
					if (mapLength > bufferFree)
					{
						mapOffset = 0;
						chunkSize = Math.Min(mapLength, 32);
						chunkCount = map.Length / chunkSize;
						if (chunkCount * 32 < mapLength)
						{
							chunkCount++;
						}
						for (int i = 0; i < chunkCount; i++)
						{
							chunkSize = Math.Min(mapLength - mapOffset, chunkSize);
							byte[] data = new byte[chunkSize];
							Array.Copy(map, mapOffset, data, 0, chunkSize);
							if (!this.WriteBlock(addres, data, chunkSize, current.Offset + mapOffset, current.MapType, true))
							{
								return false;
							}
							writtenBytes += chunkSize;
							this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
							mapOffset += chunkSize;
						}
					}
					else
					{
						if (bufferLength == 0)
						{
							bufferOffset = current.Offset;
							dataMapType = current.MapType;
						}
						mapOffset = 0;
						chunkSize = Math.Min(mapLength, bufferFree);
						chunkCount = mapLength / chunkSize;
						for (int i = 0; i < chunkCount; i++)
						{
							Array.Copy(map, mapOffset, array, bufferLength, chunkSize);
							bufferLength += chunkSize;
							mapOffset += chunkSize;
							nextOffset = current.Offset + mapOffset;
						}
						lastMapType = current.MapType;
					}
				}
			}
			if (bufferLength != 0)
			{
				if (!this.WriteBlock(addres, array, bufferLength, bufferOffset, dataMapType, true))
				{
					return false;
				}
				writtenBytes += bufferLength;
				this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
			}
			return true;
		}
		/// <summary>
		/// Writes fill maps (MemSetter) first, then data maps. Adjacent data maps of the same type
		/// are packed into one 32-byte buffer, while larger maps go out in 32-byte chunks. start
		/// and end give the global progress range; with 0 and 0, global progress is left alone.
		/// </summary>
		protected bool WriteDataMaps(IAddres addres, List<DataMap> maplist, int start, int end)
		{
			byte[] array = new byte[32];
			int bufferLength = 0;
			int bufferOffset = 0;
			DataMapType dataMapType = DataMapType.NoSet;
			DataMapType lastMapType = DataMapType.NoSet;
			int nextOffset = 0;
			List<DataMap> list = new List<DataMap>();
			int chunkSize = 0;
			int mapOffset = 0;
			int chunkCount = 0;
			// For example, start 20, end 60 and four maps give 10 per map, reported only when
			// MaySetProgressBySelf is set.
			double globalPercentStep = (double)(end - start) / maplist.Count;
			double globalPercent = start;
			int totalBytes = 0;
			int writtenBytes = 0;
			foreach (DataMap current in maplist)
			{
				if (current.MemSetter)
				{
					list.Add(current);
				}
				else
				{
					// Byte progress counts only data maps; fills report their own per-block
					// progress.
					totalBytes += current.Data.Length;
				}
			}
			foreach (DataMap current in list)
			{
				if (globalPercentStep > 0.0)
				{
					if (this.MaySetProgressBySelf)
					{
						this.ChangeGlobalProcess((int)globalPercent);
					}
					globalPercent += globalPercentStep;
				}
				if (!this.MemSetDataMap(addres, current))
				{
					return false;
				}
			}
			this.ChangeCurrentDescription(LocString.KeyToString(StringTable.Get(1571052044)));
			foreach (DataMap current in maplist)
			{
				if (!current.MemSetter)
				{
					if (globalPercentStep > 0.0)
					{
						if (this.MaySetProgressBySelf)
						{
							this.ChangeGlobalProcess((int)globalPercent);
						}
						globalPercent += globalPercentStep;
					}
					byte[] map = current.GetMap();
					int bufferFree = 32 - bufferLength;
					int mapLength = map.Length;
					if (bufferLength != 0)
					{
						// Flushes before a map of another type, a map that does not start right
						// after the buffered bytes, or one that does not fit. For example, maps at
						// 10 (4 bytes) and 14 (6 bytes) of one type become a single 10-byte write
						// at 10.
						if (lastMapType != current.MapType || nextOffset != current.Offset || mapLength > bufferFree)
						{
							if (!this.WriteBlock(addres, array, bufferLength, bufferOffset, dataMapType, false))
							{
								return false;
							}
							writtenBytes += bufferLength;
							this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
							bufferLength = 0;
							dataMapType = DataMapType.NoSet;
							bufferFree = 32;
						}
					}
					// Also flushes when appending would cross a 64-byte page. For example, with 10
					// bytes buffered at 50 (next offset 60), an 8-byte map would end at 67, in
					// page 1, so the buffer is written first.
					int firstPage = bufferOffset / 64;
					int lastPage = (nextOffset + mapLength - 1) / 64;
					if (bufferLength != 0 && firstPage != lastPage)
					{
						if (!this.WriteBlock(addres, array, bufferLength, bufferOffset, dataMapType, false))
						{
							return false;
						}
						writtenBytes += bufferLength;
						this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
						bufferLength = 0;
						dataMapType = DataMapType.NoSet;
						bufferFree = 32;
					}
					// For example, a 70-byte map gives chunk size 32 and count 3, written as 32,
					// 32 and 6 bytes from the map's offset.
					if (mapLength > bufferFree)
					{
						mapOffset = 0;
						chunkSize = Math.Min(mapLength, 32);
						chunkCount = map.Length / chunkSize;
						if (chunkCount * 32 < mapLength)
						{
							chunkCount++;
						}
						for (int i = 0; i < chunkCount; i++)
						{
							chunkSize = Math.Min(mapLength - mapOffset, chunkSize);
							byte[] data = new byte[chunkSize];
							Array.Copy(map, mapOffset, data, 0, chunkSize);
							if (!this.WriteBlock(addres, data, chunkSize, current.Offset + mapOffset, current.MapType, false))
							{
								return false;
							}
							writtenBytes += chunkSize;
							this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
							mapOffset += chunkSize;
						}
					}
					else
					{
						if (bufferLength == 0)
						{
							bufferOffset = current.Offset;
							dataMapType = current.MapType;
						}
						// The map fits in the free space, so it is copied whole in one pass, and
						// nextOffset records where a contiguous map must start.
						mapOffset = 0;
						chunkSize = Math.Min(mapLength, bufferFree);
						chunkCount = mapLength / chunkSize;
						for (int i = 0; i < chunkCount; i++)
						{
							Array.Copy(map, mapOffset, array, bufferLength, chunkSize);
							bufferLength += chunkSize;
							mapOffset += chunkSize;
							nextOffset = current.Offset + mapOffset;
						}
						lastMapType = current.MapType;
					}
				}
			}
			if (bufferLength != 0)
			{
				if (!this.WriteBlock(addres, array, bufferLength, bufferOffset, dataMapType, false))
				{
					return false;
				}
				writtenBytes += bufferLength;
				this.ChangeCurrentProcess((int)((double)(writtenBytes * 100) / totalBytes));
			}
			return true;
		}
		/// <summary>
		/// Fills in 4096-byte blocks, each retried up to four times. For example, 10000 bytes gives
		/// blocks of 4096, 4096 and 1808. The length is sent as size minus one, so a full block
		/// fits a short as 4095. The catch also takes a StopConfigThreadException thrown here, so a
		/// stop during a fill comes back as false.
		/// </summary>
		private bool MemSetDataMap(IAddres addres, DataMap dataMap)
		{
			try
			{
				int offset = dataMap.Offset;
				int size = dataMap.Size;
				byte mask = dataMap.Mask;
				int doneBytes = 0;
				int blockNumber = 1;
				int blockCount = 1;
				if (size > 4096)
				{
					blockCount = size / 4096;
					if (blockCount * 4096 < size)
					{
						blockCount++;
					}
				}
				double percentStep = 100.0 / blockCount;
				double percent = 0.0;
				this.ChangeCurrentProcess((int)percent, LocString.KeyToString(StringTable.Get(1571052056)));
				while (doneBytes != size)
				{
					if (this.stop)
					{
						throw new StopConfigThreadException();
					}
					percent += percentStep;
					this.ChangeCurrentProcess((int)percent, string.Format(LocString.KeyToString(StringTable.Get(1571052026)), blockNumber, blockCount));
					int blockSize = Math.Min(4096, size - doneBytes);
					int attempt = 0;
					while (attempt < 4)
					{
						if (!this.adapter.MemSet(addres, offset + doneBytes, (short)(blockSize - 1), mask))
						{
							attempt++;
						}
						else
						{
							doneBytes += blockSize;
							blockNumber++;
							break;
						}
					}
					if (attempt >= 4)
					{
						return false;
					}
				}
				this.ChangeCurrentProcess(100, LocString.KeyToString(StringTable.Get(1571052056)));
			}
			catch
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Below 32 bytes, one read returns the reply data as is. Otherwise the read uses 32-byte
		/// blocks; for example, 100 bytes gives four blocks, the last one 4 bytes long. Any failed
		/// block returns null.
		/// </summary>
		protected byte[] ReadMem(DeviceCustomInfo info, DataMapType memType, int offset, int size)
		{
			BaseMessage baseMessage;
			byte[] array = null;
			if (size < 32)
			{
				baseMessage = this.ReadBlock(info.Addres, size, offset, memType);
				if (baseMessage != null && baseMessage.Data != null)
				{
					array = baseMessage.Data;
				}
			}
			else
			{
				array = new byte[size];
				int blockCount = (size + 31) / 32;
				for (int i = 0; i < blockCount; i++)
				{
					if (this.stop)
					{
						throw new StopConfigThreadException();
					}
					int index = i * 32 + offset;
					int len = Math.Min(32, size - i * 32);
					baseMessage = this.ReadBlock(info.Addres, len, index, memType);
					if (baseMessage != null && baseMessage.Data != null)
					{
						Array.Copy(baseMessage.Data, 0, array, i * 32, len);
					}
					else
					{
						return null;
					}
				}
			}
			return array;
		}
		/// <summary>
		/// Every request counts toward the speed display, whether answered or not. An unknown map
		/// type returns null, which readers treat as a failure.
		/// </summary>
		private BaseMessage ReadBlock(IAddres addres, int size, int offset, DataMapType mapType)
		{
			this.writed_readed++;
			switch (mapType)
			{
			case DataMapType.IntROM:
				return this.adapter.ReadROM(addres, size, offset);
			case DataMapType.ExtROM:
				return this.adapter.ReadExtROM(addres, size, offset);
			case DataMapType.IntRAM:
				return this.adapter.ReadRAM(addres, size, offset);
			case DataMapType.ExtRAM:
				return this.adapter.ReadExtRAM(addres, size, offset);
			case DataMapType.FfROM:
				return this.adapter.ReadFfROM(addres, size, offset);
			case DataMapType.Command:
				return this.adapter.SetCommand(addres, 256, new byte[]
				{
					(byte)size
				}, offset);
			default:
				return null;
			}
		}
		/// <summary>
		/// Only IntROM and ExtROM are written; for other types flag stays false and the call
		/// reports failure. Without linearly, a block crossing a 64-byte page is split at the page
		/// start. For example, 10 bytes at 60 go out as 4 at 60 and 6 at 64. Callers pass at most
		/// 32 bytes, so two parts always suffice. Exceptions return false.
		/// </summary>
		private bool WriteBlock(IAddres addres, byte[] data, int size, int offset, DataMapType mapType, bool linearly)
		{
			bool result;
			try
			{
				bool flag = false;
				int firstPage = offset / 64;
				int lastPage = (offset + size - 1) / 64;
				if (!linearly && firstPage != lastPage)
				{
					int firstPartSize = lastPage * 64 - offset;
					byte[] array = new byte[firstPartSize];
					Array.Copy(data, 0, array, 0, firstPartSize);
					switch (mapType)
					{
					case DataMapType.IntROM:
						flag = this.adapter.WriteROM(addres, array, firstPartSize, offset);
						this.writed_readed++;
						break;
					case DataMapType.ExtROM:
						flag = this.adapter.WriteExtROM(addres, array, firstPartSize, offset);
						this.writed_readed++;
						break;
					}
					if (!flag)
					{
						result = false;
						return result;
					}
					int secondPartSize = size - firstPartSize;
					array = new byte[secondPartSize];
					Array.Copy(data, firstPartSize, array, 0, secondPartSize);
					switch (mapType)
					{
					case DataMapType.IntROM:
						flag = this.adapter.WriteROM(addres, array, secondPartSize, offset + firstPartSize);
						this.writed_readed++;
						break;
					case DataMapType.ExtROM:
						flag = this.adapter.WriteExtROM(addres, array, secondPartSize, offset + firstPartSize);
						this.writed_readed++;
						break;
					}
					result = flag;
				}
				else
				{
					switch (mapType)
					{
					case DataMapType.IntROM:
						flag = this.adapter.WriteROM(addres, data, size, offset);
						this.writed_readed++;
						break;
					case DataMapType.ExtROM:
						flag = this.adapter.WriteExtROM(addres, data, size, offset);
						this.writed_readed++;
						break;
					}
					result = flag;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// The adapter's own node gets the adapter's NID; other nodes are asked through the adapter
		/// by address.
		/// </summary>
		protected IAddres GetNid(Core.tree.CustomTreeNode currentNode, IAddres addres)
		{
			if (this.adapterNode != null && this.adapterNode.Guid == currentNode.Guid)
			{
				return this.adapter.GetAdapterNid();
			}
			return this.adapter.GetNid(addres);
		}
		/// <summary>
		/// Returns false only when the packet cannot be built; command results are not checked.
		/// Type 22, subtypes 0 and 2, when not new, get the packet at their own address; everything
		/// else goes to the ks node.
		/// </summary>
		protected virtual bool SendProgrammCompleted(DeviceCustomInfo info, bool isNewDevice)
		{
			DeviceCustomInfo deviceInfo = this.ksNode.GetDeviceInfo();
			byte[] array = this.PatternCrutch(deviceInfo, info);
			if (array == null)
			{
				return false;
			}
			if (info.Type == 22 && info.SubType == 0 && !isNewDevice)
			{
				this.adapter.SetCommand(info.Addres, 2, array, array.Length);
			}
			else
			{
				if (info.Type == 22 && info.SubType == 2 && !isNewDevice)
				{
					this.adapter.SetCommand(info.Addres, 2, array, array.Length);
				}
				else
				{
					this.adapter.SetCommand(deviceInfo.Addres, 2, array, array.Length);
				}
			}
			return true;
		}
		/// <summary>
		/// Builds a 16-byte packet from the ks device's clock (6 RAM bytes at 13), followed by the
		/// device's number, partition and type. Returns null when the clock cannot be read or
		/// converted.
		/// </summary>
		protected byte[] PatternCrutch(DeviceCustomInfo ksInfo, DeviceCustomInfo info)
		{
			byte[] array = new byte[16];
			BaseMessage baseMessage = this.adapter.ReadRAM(ksInfo.Addres, 6, 13);
			if (baseMessage == null || baseMessage.Data == null)
			{
				return null;
			}
			byte[] dateTime = Core.Events.DateTimeConverter.CreateDateTimeArray(baseMessage.Data);
			if (dateTime == null)
			{
				return null;
			}
			Array.Copy(dateTime, array, dateTime.Length);
			array[3] |= 128;
			array[4] = 57;
			// Number is big-endian in bytes 5 and 6. Byte 7 holds Number shifted left by one, with
			// bit 0 taken from bit 8 of the zero-based partition index. For example, Number 300
			// and partition 258 (index 257) give bytes 5 to 8 as 0x01, 0x2C, 0x59, 0x01.
			array[5] = (byte)(info.Number >> 8);
			array[6] = (byte)info.Number;
			array[7] = (byte)(info.Number << 1);
			int partitionIndex = info.PartitionNumber - 1;
			if ((partitionIndex & 256) > 0)
			{
				array[7] |= 1;
			}
			array[8] = (byte)partitionIndex;
			// Uses the same packing as the version read: type in the low five bits, subtype in the
			// top three.
			array[9] = info.Type;
			array[9] = (byte)(array[9] | info.SubType << 5);
			return array;
		}
	}
}
