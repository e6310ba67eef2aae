/*
 * Reads one segment's configuration from the hardware into the device tree. The constructor
 * attaches a temporary controller node to a copy of the segment and checks whether the network
 * interface address must be set. ThreadProc first reads the controller and synchronizes the
 * segment. It then re-addresses and reads each device, rereads the devices queued for restart,
 * reads the segment descriptors through WriteSegmentParams and ProcessDescriptors, marks nodes as
 * programmed and ends with ProcessConfigCrc, all inside one data-context transaction. Any
 * exception in that transaction rolls it back; otherwise it is committed and the result lists the
 * nodes that did not reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core;
using Core.ConfigCreation;
using Core.DeviceTypes;
using Core.Common;

using Core.Logger;
using Core.Programmers;
using Core.tree;
using Localization;
using DeviceTypes = Core.DeviceTypes;
using Engine.Utils;
using Engine.Utils.TextGenerators;
using DataManager;
using System.Threading;
using Engine.Exceptions;

namespace Engine
    {
	public class SegmentConfigReader: BaseConfigReader
		{
		#region Поля и свойства

		/// <summary>
		/// The real segment node: its child nodes are the ones re-addressed, read and marked as
		/// programmed.
		/// </summary>
		readonly SegmentTreeNode segmentNode;
		/// <summary>
		/// Copy of the segment that receives the controller node, so the controller is not added to
		/// segmentNode's own children.
		/// </summary>
		readonly DeviceTreeNode segmentClone;
		readonly DeviceCustomInfo controllerInfo;
		/// <summary>
		/// Temporary controller node under segmentClone; ThreadProc reads it through
		/// controllerInfo's programmer before any device is read.
		/// </summary>
		readonly DeviceTreeNode controllerNode;
		/// <summary>
		/// Selects the write branch of ProcessDescriptors; WriteSegmentParams sets it to false
		/// before any descriptor is processed.
		/// </summary>
		bool isWriteMode;
		/// <summary>
		/// Guids of the tree nodes whose descriptors were processed in read mode; cleared at the
		/// start of each WriteSegmentParams.
		/// </summary>
		readonly List<Guid> processedGuids;
		/// <summary>
		/// False only when the adapter already reports the adapter node's stored domain, segment
		/// and node address, so ThreadProc can skip SetNetInterfaceAddres.
		/// </summary>
		readonly bool needSetInterfaceAddress;
		bool isImport;
		/// <summary>
		/// Holds the exception caught by GetVersion, so ThreadProc can give a specific message when
		/// no programmer is found.
		/// </summary>
		FoundKsgException foundKsgException;
		#endregion Поля и свойства

		#region Конструкторы

		public SegmentConfigReader( CustomTreeNode node, IAdapter adapter, CustomTreeNode adapterNode, ChangeProgress changeProgress, bool itIsImport )
			: base( null, node, adapter, changeProgress, null )
			{
			// Created before anything else so that WriteSegmentParams can clear it later.
			processedGuids = new List<Guid>();

			log.Info( "Reading the configuration of segment {0}", node.Text );
			segmentNode = node as SegmentTreeNode;
			segmentInfo = node.Info as Core.DeviceTypes.Segment;
			systemInfo = node.System.Info as Core.DeviceTypes.System;

			segmentClone = segmentNode.Clone() as DeviceTreeNode;
			isImport = itIsImport;
			controllerNode = segmentClone.AddNode( string.Empty, Data.Get( 1865626083 ) ) as DeviceTreeNode;
			controllerInfo = controllerNode.GetDeviceInfo();
			// The controller gets a freshly generated address, which is encrypted below when the
			// system has encryption enabled.
			controllerInfo.Addres = nf.CreateAddres( controllerInfo );
			// Links the detached controller node back to the real segment by Guid, because it is
			// not a child of segmentNode.
			controllerNode.ParentGuid = segmentNode.Guid;
			if (systemInfo.IsCryptoEnable)
				controllerInfo.Addres.SetCryptoKey( systemInfo.CryptoKey );
			segmentClone.Nodes.Add( controllerNode );
			segmentInfo.SetOwner( segmentNode );	// копия взяла информацию сегмента себе (Clone): она снова у сегмента
			needSetInterfaceAddress = true;
			// Without an adapter node the flag stays true and the interface address is always set.
			if( adapterNode != null )
				{
				IAddres address = adapter.GetAddress();
				adapterInfo = adapterNode.Info as DeviceCustomInfo;
				IAddres adapterAddres = adapterInfo.Addres;
				// All three address parts must match; a difference in any one of them keeps
				// needSetInterfaceAddress true.
				if( address.ShortDomenAddres == adapterAddres.ShortDomenAddres && address.SegmentAddres == adapterAddres.SegmentAddres && address.NodeAddres == adapterAddres.NodeAddres )
					needSetInterfaceAddress = false;
				}

			}

		#endregion Конструкторы

		#region Методы

		/// <summary>
		/// Turns a FoundKsgException from the base version query into a null result and stores the
		/// exception instead of letting it propagate.
		/// </summary>
		protected override string GetVersion( Core.DeviceCustomInfo info )
			{
			try
				{
				// Reset on each call, so an exception from an earlier query cannot change the
				// message for a later one.
				foundKsgException = null;
				return base.GetVersion( info );
				}
			catch( FoundKsgException exc )
				{
				foundKsgException = exc;
				}
			return null;
			}

		public override void ThreadProc()
			{
			try
				{
				log.Info( Data.Get( 1865694133 ) );
				ChangeGlobalProcess( 10, LocString.KeyToString( Data.Get( 1865694216 ) ) );
				// The short-circuit calls SetNetInterfaceAddres only when needed; a failure ends
				// the process before any transaction starts.
				if( needSetInterfaceAddress && !SetNetInterfaceAddres( 255 ) )
					{
					EndProcessWithError( LocString.KeyToString( Data.Get( 1865694267 ) ) );
					return;
					}

				// The segment programmer is chosen using the controller's info; null means the
				// controller could not be identified.
				segmentInfo.Programmer = GetProgrammer( segmentInfo, controllerInfo );
				if( segmentInfo.Programmer == null )
					{
					string msg = foundKsgException != null ? string.Format( LocString.KeyToString( Data.Get( 1865694295 ) ), TextDecorator.Run( controllerInfo.Owner ), foundKsgException.descr.Name ) : LocString.KeyToString( Data.Get( 1865694328 ) );
					log.Error( Data.Get( 1865694332 ), false, controllerInfo.Addres );
					EndProcessWithError( msg );
					return;
					}

				//Начало транзакции
				bool rolledBack = false;
				// The transaction starts only after both early checks pass; every change from here
				// on is either committed or rolled back as a whole.
				dc.StartTransaction( this, TransactionType.Add );
				try
				{

				log.Info( Data.Get( 1865694379 ) );
				ChangeGlobalProcess( 20, LocString.KeyToString( Data.Get( 1865694416 ) ) );
				// The loop runs at least once and keeps reading new map sets while ReadConfig
				// returns true; a failed read throws and rolls back the transaction.
				do
					{
					List<DataMap> maps = controllerInfo.Programmer.GetReadDataMaps( controllerNode, true );
					if( !ReadDataMaps( controllerInfo, maps ) )
						throw new Exception();
					} while( controllerInfo.Programmer.ReadConfig( controllerNode ) );

				ChangeGlobalProcess( 40, LocString.KeyToString( Data.Get( 1865694493 ) ) );
				// The cast requires an AbstractSegmentProg; a failed synchronization aborts and
				// rolls back the transaction.
				if( !((AbstractSegmentProg)segmentInfo.Programmer).SynchronizeSegment( controllerNode, isImport ) )
					{
					throw new ApplicationException();
					}
 
				string segmentAsString = null;
				// Collects every device whose Number is not 1; they are reread in the restart pass
				// that follows.
				List<DeviceTreeNode> restartNodes = new List<DeviceTreeNode>();
				ChangeGlobalProcess( 60, LocString.KeyToString( Data.Get( 1865694568 ) ) );
				foreach( CustomTreeNode cn in segmentNode.Nodes )
					{
					if( cn is DeviceTreeNode == false )
						continue;
					DeviceTypes.LonDevice deviceInfo = cn.Info as DeviceTypes.LonDevice;
					if( deviceInfo == null )
						continue;
					if( deviceInfo.Number != 1 )
						restartNodes.Add( cn as DeviceTreeNode );
					IMultipleAddress multipleAddress = deviceInfo as IMultipleAddress;
					if( multipleAddress != null )
						{
						ChangeGlobalProcess( 60, string.Format( LocString.KeyToString( Data.Get( 1865694611 ) ), cn.Text ) );
						for( int i = 0; i < multipleAddress.GetCount(); i++ )
							{
							// The old NID is kept before the address is regenerated, so the reply
							// can be checked against the device that was known before.
							segmentAsString = Engine.Utils.Arrays.ArrayToString(multipleAddress.GetAddres( i ).GetNID());
							multipleAddress.SetAddreses( i, nf.CreateAddres( deviceInfo ) );
							if( systemInfo.IsCryptoEnable )
								multipleAddress.GetAddres( i ).SetCryptoKey( systemInfo.CryptoKey );
							// The programmer is resolved once, at the first address; for device 1
							// a missing programmer aborts everything, while other devices are
							// recorded as not replying.
							if( i == 0 )
								{
								deviceInfo.Programmer = GetProgrammer( deviceInfo );
								if( deviceInfo.Programmer == null )
									{
									if( deviceInfo.Number == 1 )
										throw new ApplicationException();
									else
										{
										log.Error( LocString.KeyToString( Data.Get( 1865628461 ) ), true, cn.Text, deviceInfo.Addres );
										AddNotReplayNode( cn );
										break;
										}
									}
								}

							// When a NID query gets no answer, the loop logs it, pauses 500 ms and
							// moves on to the next address index.
							IAddres address = GetNid( cn, multipleAddress.GetAddres( i ) );
							if( address == null )
								{
								log.Error( LocString.KeyToString( Data.Get( 1865694636 ) ), true, cn.Text );
								System.Threading.Thread.Sleep( 500 );
								continue;
								}
							else
								{
								// Rejects the reply when a known old NID differs from it. Example:
								// old NID A, reply B clears this index and logs the node owning A.
								// At index 1 this check is skipped when the old NID equals address
								// 0's newly set NID.
								if( segmentAsString != string.Empty && (i != 1 || segmentAsString != Engine.Utils.Arrays.ArrayToString(multipleAddress.GetAddres( 0 ).GetNID())) && segmentAsString != Engine.Utils.Arrays.ArrayToString(address.GetNID()) )
									{
									multipleAddress.GetAddres( i ).SetNID( null );
									multipleAddress.GetAddres( i ).SetPID( null );
									CustomTreeNode tmpNode = dc.GetNode(this, segmentAsString);
									log.Error( LocString.KeyToString( Data.Get( 1865628525 ) ), true, segmentAsString, cn.Text, tmpNode.Text );
									continue;
									}
								multipleAddress.GetAddres( i ).SetNID( address.GetNID() );
								multipleAddress.GetAddres( i ).SetPID( address.GetPID() );
								// Set as soon as any index gets an accepted NID.
								deviceInfo.IsNeedSetAddress = false;
								}
							}
						// Skips map reading for devices the first index found no programmer for.
						if( deviceInfo.Programmer == null )
							continue;
						}
					else
						{
						ChangeGlobalProcess( 60, string.Format( LocString.KeyToString( Data.Get( 1865694611 ) ), cn.Text ) );
						// Same old-NID capture as in the multi-address branch, used for the
						// adapter match and the NID mismatch check.
						segmentAsString = Engine.Utils.Arrays.ArrayToString(deviceInfo.Addres.GetNID());
						deviceInfo.Addres = nf.CreateAddres( deviceInfo );
						if( systemInfo.IsCryptoEnable )
							deviceInfo.Addres.SetCryptoKey( systemInfo.CryptoKey );
						// An adapter counts as the one in use when its new address equals the
						// adapter's current address, or when its old NID is the adapter's NID; it
						// then takes the adapter's NID, PID and version and is not read.
						if( deviceInfo is Core.DeviceTypes.NetworkAdapter )
							{
							IAddres adapterAddr = adapter.GetAddress();
							IAddres cnAddr = deviceInfo.Addres;
							IAddres adapterNid = adapter.GetAdapterNid();
							if( (adapterAddr.ShortDomenAddres == cnAddr.ShortDomenAddres && adapterAddr.SegmentAddres == cnAddr.SegmentAddres && 
								adapterAddr.NodeAddres == cnAddr.NodeAddres) || 
								Engine.Utils.Arrays.ArrayToString(adapterNid.GetNID()) == segmentAsString )
								{
								segmentInfo.SetAdapterNode( cn.Guid );
								segmentInfo.SetLonInterfaceName( adapter.GetInterfaceName() );
								deviceInfo.Addres.SetNID( adapterNid.GetNID() );
								deviceInfo.Addres.SetPID( adapterNid.GetPID() );
								deviceInfo.IsNeedSetAddress = false;
								deviceInfo.FirmwareVersion = adapter.GetVersion();
								// Registers the node under the adapter's NID only when the old NID
								// is not already known to the data context.
								if( !dc.IsContainsNid( this, segmentAsString ) )
									dc.SetNid(this, Engine.Utils.Arrays.ArrayToString(adapterNid.GetNID()), cn);
								deviceInfo.Programmer = DevFactory.Instance.GetProgrammer( deviceInfo );
								ApplicationManager.Instance.Programmed( cn );
								continue;
								}
							}
						deviceInfo.Programmer = GetProgrammer( deviceInfo );
						if( deviceInfo.Programmer == null )
							{
							log.Error( Data.Get( 1865628558 ), false, cn.Text, deviceInfo.Addres );
							AddNotReplayNode( cn );
							// A factory programmer is still assigned before the node is skipped as
							// not replying.
							deviceInfo.Programmer = DevFactory.Instance.GetProgrammer( deviceInfo );
							continue;
							}

						IAddres devAddress = GetNid( cn, deviceInfo.Addres );
						if( devAddress == null )
							{
							log.Error( Data.Get( 1865628573 ), false, cn.Text );
							AddNotReplayNode( cn );
							System.Threading.Thread.Sleep( 500 );
							continue;
							}
						// Same NID mismatch rule as above: the address is cleared and an error
						// names the node that owns the old NID.
						if( segmentAsString != string.Empty && segmentAsString != Engine.Utils.Arrays.ArrayToString(devAddress.GetNID()) )
							{
							deviceInfo.Addres.SetNID( null );
							deviceInfo.Addres.SetPID( null );
							CustomTreeNode tmpNode = dc.GetNode(this, segmentAsString);
							log.Error( LocString.KeyToString( Data.Get( 1865628525 ) ), true, segmentAsString, cn.Text, tmpNode.Text );
							continue;
							}
						deviceInfo.Addres.SetNID( devAddress.GetNID() );
						deviceInfo.Addres.SetPID( devAddress.GetPID() );
						deviceInfo.IsNeedSetAddress = false;
						}
					// Every map that was read is applied to the device object; if reading fails,
					// the device is recorded as not replying and skipped.
					List<Core.Programmers.DataMap> readMaps = deviceInfo.Programmer.GetReadDataMaps( cn as DeviceTreeNode, true );
					if( !ReadDataMaps( deviceInfo, readMaps ) )
						{
						AddNotReplayNode( cn );
						continue;
						}
					foreach( Core.Programmers.DataMap map in readMaps )
						deviceInfo.Programmer.MapToObj( deviceInfo, map );
					}
				ChangeGlobalProcess( 80, LocString.KeyToString( Data.Get( 1865629426 ) ) );
				// Restart pass: reads with the false flag, skips empty map sets and stops a device
				// at its first failed read; SynchronizeConfig runs for every queued node.
				foreach( DeviceTreeNode dn in restartNodes )
					{
					DeviceCustomInfo info = dn.GetDeviceInfo();
					if( info.Programmer != null )
						{
						List<Core.Programmers.DataMap> readMaps;
						do
							{
							readMaps = info.Programmer.GetReadDataMaps( dn, false );
							if( readMaps.Count != 0 )
								{
								ChangeGlobalProcess( 80, string.Format( LocString.KeyToString( Data.Get( 1865631703 ) ), dn.Text ) );
								if(!ReadDataMaps( info, readMaps ))
									break;
								}
							}
						while( info.Programmer.ReadConfig( dn ) );
						}
					((AbstractSegmentProg)segmentInfo.Programmer).SynchronizeConfig( controllerNode, dn );
					}

				// The descriptor read runs inside a ConfigModeSingle holder. Returning on failure
				// throws no exception, so the finally block still commits what has been read so
				// far.
				using (ConfigModeSingle.GetHolder())
					{
					if (!WriteSegmentParams())
					{
						EndProcessWithError(LocString.KeyToString(Data.Get(1865631722)));
						return;
					}
				}
				// Walks every node below each child: LonDevices are marked as programmed unless
				// their Number is in notReplayNodes, and all other nodes are always marked.
				foreach( CustomTreeNode cn in segmentNode.Nodes )
					{
					if( cn.Info == null )
						continue;
					TreeInspector ti = new TreeInspector( cn );
					while( ti.GetNext() )
						{
						Core.DeviceTypes.LonDevice deviceInfo = ti.Current.Info as Core.DeviceTypes.LonDevice;
						if( deviceInfo != null )
							{
							if( !notReplayNodes.ContainsKey( deviceInfo.Number ) )
								ApplicationManager.Instance.Programmed( ti.Current );
							}
						else
							ApplicationManager.Instance.Programmed( ti.Current );
						}

					}
				foreach( HWUserTreeNode node in dc.GetUsers(this, segmentNode.Guid) )
					ApplicationManager.Instance.Programmed( node );

				// The segment controller from the data context is flagged as read and marked as
				// programmed.
				dc.WasReadedKsg( this, dc.GetSegmentControllerNode( this, segmentNode.Guid ).Guid );
				ApplicationManager.Instance.Programmed( dc.GetSegmentControllerNode(this, segmentNode.Guid) );

				using (ConfigModeSingle.GetHolder())
					{
					ProcessConfigCrc();
					}

				}
				catch( Exception exc )
					{
					// Rolls back and rethrows, so the outer handler logs the failure and ends the
					// process with an error.
					dc.RollbackTransaction(this);
					rolledBack = true;
					throw exc;
					}
				finally
					{
					//Окончание транзакции
					if( !rolledBack )
						dc.CommitTransaction(this);
					}
				dc.ReSelectNode(this, segmentNode.Guid, segmentNode.Info.ViewMode);
				// Success is reported only when no node was recorded as not replying; otherwise
				// the message appends each such node's text.
				if (notReplayNodes.Count == 0)
					{
					result = true;
					EndProcess( string.Format( LocString.KeyToString( Data.Get( 1865631764 ) ), segmentNode.Info.Number, string.IsNullOrEmpty( segmentNode.CustomName ) ? string.Empty : string.Format( Data.Get( 1865631794 ), segmentNode.CustomName ) ) );
					}
				else
					{
					string msg = string.Format( LocString.KeyToString( Data.Get( 1865631827 ) ), new object[] { } );
					StringBuilder builder = new StringBuilder( msg );
					foreach( KeyValuePair<int, CustomTreeNode> pair in notReplayNodes )
						builder.Append( string.Format( Data.Get( 1865631854 ), pair.Value.Text ) );
					EndProcess( builder.ToString() );
					}

				}
			catch( ThreadAbortException )
				{
				// Stopping is logged only: ProcessConfigCrc calls EndProcessWithError itself
				// before it throws StopConfigThreadException.
				log.Error( Data.Get( 1865631865 ), new object[] { } );
				}
			catch (StopConfigThreadException)
				{
				log.Error(Data.Get(1865631865), new object[] { });
				}
			catch( Exception exc )
				{
				log.Error( Data.Get( 1865631881 ), exc );
				EndProcessWithError( LocString.KeyToString( Data.Get( 1865631962 ) ) );
				}
			}

		/// <summary>
		/// Returns the real segment node, not the clone that holds the controller.
		/// </summary>
		public DeviceTreeNode GetSegmentNode()
			{
			return segmentNode;
			}

		/// <summary>
		/// Does something only when the controller's programmer implements ICheckCRC. It collects
		/// the controller's config maps, programs every other device and adds each device's maps,
		/// then computes the CRC and reads the main CRC map, plus the load maps when a read is
		/// needed.
		/// </summary>
		private void ProcessConfigCrc()
			{
			DeviceTreeNode segmentController = dc.GetSegmentControllerNode(this, segmentNode.Guid);
			if( segmentController == null )
				return;
			DeviceCustomInfo tmp = segmentController.Info as DeviceCustomInfo;
			if( tmp == null )
				return;

			if( tmp.Programmer is ICheckCRC )
				{
				// The checker is created on first use and then reused on later runs.
				if( tmp.CheckerCRC == null )
					tmp.CheckerCRC = ((ICheckCRC)tmp.Programmer).GetCheckerCRC( tmp );
				List<DataMap> configDataMaps = tmp.Programmer.GetDataMaps();
				foreach( CustomTreeNode cn in dc.GetDevices(this, segmentNode.Guid) )
					{
					// Direct cast: every device returned for the segment is expected to carry
					// LonDevice info.
					DeviceTypes.LonDevice deviceInfo = (DeviceTypes.LonDevice)cn.Info;
					if( segmentController.Guid != cn.Guid )
						{
						deviceInfo.Programmer = DevFactory.Instance.GetProgrammer( deviceInfo );
						// A device without a programmer ends the method here, so no CRC is
						// processed.
						if( deviceInfo.Programmer == null )
							return;

						log.Info( Data.Get( 1865663033 ) );
						if( !deviceInfo.Programmer.Programm( cn as DeviceTreeNode ) )
							{
							string msg = string.Format( LocString.KeyToString( Data.Get( 1865631994 ) ), cn.Text );
							log.Error( msg );
							EndProcessWithError( msg );
							// The error is reported here, and the exception unwinds ThreadProc's
							// transaction through its rollback handler.
							throw new StopConfigThreadException();
							}
						}

					configDataMaps.AddRange( tmp.Programmer.GetDataMapsFor( deviceInfo ) );
					}
				tmp.CheckerCRC.ProcessCRC( configDataMaps );
				tmp.CheckerCRC.ApplyCurrentCRC();
				List<DataMap> maps = new List<DataMap>();
				maps.Add( tmp.CheckerCRC.GetMainCrcMap() );
				ReadDataMaps( tmp, maps );
				if( tmp.CheckerCRC.IsNeedReadCRC() )
					{
					ChangeGlobalProcess( 95, LocString.KeyToString( Data.Get( 1865632040 ) ) );
					maps = tmp.CheckerCRC.GetLoadDataMaps();
					ReadDataMaps( tmp, maps );
					// The NeedReadCrc flag is cleared only after the load maps have been read.
					segmentController.State &= ~TreeNodeState.NeedReadCrc;
					}
				}
			}

		/// <summary>
		/// Reads the segment's descriptor tables through ProcessDescriptors in six stages: devices,
		/// partitions, partition groups, relay groups, users and user groups. It returns false at
		/// the first failing stage, or when the controller, its info or a segment programmer of
		/// type AbstractSegmentProg is missing.
		/// </summary>
		private bool WriteSegmentParams()
			{
			DeviceTreeNode segmentController = dc.GetSegmentControllerNode(this, segmentNode.Guid);
			if( segmentController == null )
				{
				return false;
				}

			DeviceCustomInfo deviceInfo = segmentController.Info as DeviceCustomInfo;
			if( deviceInfo == null )
				{
				return false;
				}

			isWriteMode = false;
			ChangeGlobalProcess( 10, LocString.KeyToString( Data.Get( 1865665942 ) ) );
			// The programmer is resolved again, this time from the controller node stored in the
			// data context.
			segmentInfo.Programmer = GetProgrammer( segmentInfo, deviceInfo );
			if( segmentInfo.Programmer==null )
				{
				log.Error( LocString.KeyToString( Data.Get( 1866032766 ) ), true );
				return false;
				}
			processedGuids.Clear();
			AbstractSegmentProg segmentProgrammer = segmentInfo.Programmer as AbstractSegmentProg;
			if( segmentProgrammer == null )
				{
				log.Error( LocString.KeyToString( Data.Get( 1866032766 ) ), true );
				return false;
				}
			ChangeGlobalProcess( 15, LocString.KeyToString( Data.Get( 1865666075 ) ) );
			Dictionary<CustomTreeNode, DataMap> deviceDescriptors = segmentProgrammer.GetDevicesDescriptors( segmentNode, segmentController );
			if( !ProcessDescriptors( deviceInfo, segmentProgrammer, deviceDescriptors ) )
				return false;
			ChangeGlobalProcess( 30, LocString.KeyToString( Data.Get( 1865666104 ) ) );
			deviceDescriptors = segmentProgrammer.GetPartitionsDescriptors( segmentNode, segmentController );
			if( !ProcessDescriptors( deviceInfo, segmentProgrammer, deviceDescriptors ) )
				return false;
			ChangeGlobalProcess( 45, LocString.KeyToString( Data.Get( 1865666133 ) ) );
			deviceDescriptors = segmentProgrammer.GetPartitionGroupsDescriptors( segmentNode, segmentController );
			if( !ProcessDescriptors( deviceInfo, segmentProgrammer, deviceDescriptors ) )
				return false;
			ChangeGlobalProcess( 60, LocString.KeyToString( Data.Get( 1865666162 ) ) );
			deviceDescriptors = segmentProgrammer.GetRelayGroupsDescriptors( segmentNode, segmentController );
			if( !ProcessDescriptors( deviceInfo, segmentProgrammer, deviceDescriptors ) )
				return false;
			//Считывание описателей пользователей
			ChangeGlobalProcess( 75, LocString.KeyToString( Data.Get( 1865666191 ) ) );
			deviceDescriptors = segmentProgrammer.GetUsersDescriptors( segmentNode, segmentController );
			if( !ProcessDescriptors( deviceInfo, segmentProgrammer, deviceDescriptors ) )
				return false;
			//Считывание описателей групп пользователей
			ChangeGlobalProcess( 90, LocString.KeyToString( Data.Get( 1865666220 ) ) );
			deviceDescriptors = segmentProgrammer.GetUserGroupsDescriptors( segmentNode, segmentController );
			if( !ProcessDescriptors( deviceInfo, segmentProgrammer, deviceDescriptors ) )
				return false;
			return true;
			}

		/// <summary>
		/// In write mode it writes a converted copy, so the caller's dictionary stays unchanged. In
		/// read mode it reads the maps, converts them to string form and records every key's Guid,
		/// even when the read failed.
		/// </summary>
		private bool ProcessDescriptors( DeviceCustomInfo deviceInfo, AbstractSegmentProg segmentProgrammer, Dictionary<CustomTreeNode, DataMap> deviceDescriptors )
			{
			bool res = false;
			if( isWriteMode )
				{
				Dictionary<CustomTreeNode, DataMap> tmp = new Dictionary< CustomTreeNode, DataMap >();
				foreach( KeyValuePair<CustomTreeNode, DataMap> pair in deviceDescriptors )
					tmp.Add( pair.Key, pair.Value );
				segmentProgrammer.ProcessDevicesDescriptorsToArray( tmp );
				return WriteDataMaps( deviceInfo, tmp );
				}
			else
				{
				res = ReadDataMaps( deviceInfo, deviceDescriptors );
				segmentProgrammer.ProcessDevicesDescriptorsToString( deviceDescriptors );
				foreach( KeyValuePair<CustomTreeNode, DataMap> pair in deviceDescriptors )
					processedGuids.Add( pair.Key.Guid );
				return res;
				}
			}
		#endregion Методы
		}
	}
