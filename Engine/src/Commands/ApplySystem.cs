/*
 * Programs every device of every segment in one run. ProcessCommand first calls Clean on each
 * IGarbage in the segment trees, then collects all devices and aborts if any controller fails its
 * check. It asks once for new addresses of devices needing reinitialization. ApplyDevices stops
 * monitoring per segment, switches adapter and controller per device and shows a progress dialog
 * for each. In a finally block it closes bss adapters and restarts monitoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.Common;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.Managment;
using Core.tree;
using Core.Commands.Params;
using Crad.Windows.Forms.Actions;
using Engine.Dialogs;
using Engine.Managment;
using System.Collections;

namespace Engine.Commands
{
	/// <summary>
	/// Программирование системы
	/// </summary>
	public class ApplySystem : BaseProgrammCommand
	{
		#region ICommand Members

		/// <summary>
		/// Получить имя иконки для картинки операции
		/// </summary>
		public override string GetIconKey()
		{
			return "applysegment";
		}

		/// <summary>
		/// Команды предустановки
		/// </summary> 
		/// <param name="parameters">Параметры запуска</param>
		/// <param name="nodes">Список уникальных идентификаторов</param>
		public override void  ProcessCommand(IEnumerable<PairGuids> nodesGuid,BaseParams parameters)
		{
			try
			{
			    CustomTreeNode segment;

			    // Cleaning covers all segments before any check, so it has already happened even
			    // when a controller check later aborts the command.
			    foreach (CustomTreeNode segmentControlNode in dc.GetSegments(this, Guid.Empty))
			    {
			        segment = segmentControlNode;
			        TreeInspector ti = new TreeInspector(segment);
			        while (ti.GetNext())
			        {
			            CustomTreeNode node = ti.Current;
			            IGarbage gb = node.Info as IGarbage;
			            if (gb != null)
			                gb.Clean();
			        }
			    }

			    List<CustomTreeNode> deviceNodes = new List<CustomTreeNode>();
                List<DeviceTreeNode> badAddreses = new List<DeviceTreeNode>();

				foreach (CustomTreeNode segmentControlNode in dc.GetSegments(this, Guid.Empty))
				{
				    CustomTreeNode ksNode = dc.GetSegmentControllerNode(this, segmentControlNode.Guid);

					// Если КС в режиме ПУСК, прерываем команду
					if (!PreCommandCheck(ksNode.Guid, true).IsOk)
						return;

					// Devices of all segments go into one list so that a single address dialog and
					// a single ApplyDevices call cover the whole system.
					deviceNodes.AddRange(dc.GetDevices(this, segmentControlNode.Guid)); 
                    foreach (DeviceTreeNode devNode in dc.GetDevices(this, segmentControlNode.Guid))
                    {
                        if (adapterNodeGuid != devNode.Guid)
                        {
                            try
                            {
                                if (NeedReinitialize(devNode))
                                    badAddreses.Add(devNode);
                            }
                            catch (InvalidAddressException)
                            {
                            }                            
                        }
                    }
                }
                // nodesGuid is used only for this count; the segments themselves come from
                // GetSegments, not from the selection.
                bool single = nodesGuid.Count() > 1;

                // Если есть устроства с неинициализированными адресами открыть диалог
                if (badAddreses.Count > 0)
                {
                    using (EnterNidsForm eanf = new EnterNidsForm(badAddreses))
                    {
                        // Cancelling the address dialog programs nothing in any segment.
                        if (eanf.ShowDialog() == DialogResult.OK)
                            ApplyDevices(deviceNodes, eanf.addreses, single);
                    }
                }
                else
                    ApplyDevices(deviceNodes, new Dictionary<Guid, IAddres>(), single);
            }
			catch (Exception e)
			{
                log.Error("Ошибка при перепрограммировании системы.", e, false);
			}
		}

        private void ApplyDevices(List<CustomTreeNode> deviceNodes, Dictionary<Guid, IAddres> addreses, bool single)	
		{
		    // Already programmed devices are skipped, so num and the last-device flag count only
		    // the remaining ones.
		    var devices = deviceNodes.Cast<DeviceTreeNode>().Where(b => !((b.State & TreeNodeState.WasProgrammed) == TreeNodeState.WasProgrammed)).ToList();

		    int num = 1;
			List<Guid> stopedSegments = new List<Guid>();
			try
			{
				foreach (DeviceTreeNode devNode in devices)
				{
                    try
                    {
                        // Monitoring is stopped once per segment, when its first device comes up.
                        // If no monitoring manager is registered, the segment isn't recorded and
                        // later devices of it retry.
                        if (!stopedSegments.Contains(devNode.SegmentGuid))
                        {
                            ApplicationManager.Instance.MonitoringManagerFactory.GetMonitoringManager().StopMonitoring(devNode.SegmentGuid);
                            stopedSegments.Add(devNode.SegmentGuid);
                        }
                    }
                    catch (NoRegisteredMonitoringManagerException)
                    {
                    }

                    ksNode = dc.GetSegmentControllerNode(this, devNode.SegmentGuid);

                    // A missing key leaves newKsAddres as it was, which is null once the entry
                    // below has been removed.
                    if (addreses.ContainsKey(ksNode.Guid))
                        newKsAddres = addreses[ksNode.Guid];

                    newDeviceAddres = null;
                    if (addreses.ContainsKey(devNode.Guid))
                        newDeviceAddres = addreses[devNode.Guid];

					// Adapter and ksNode are reassigned per device, so devices from different
					// segments use their own segment's adapter and controller.
					Adapter = ApplicationManager.Instance.GetAdapter(devNode.SegmentGuid);
					using (ProgrammProgressDialog ppd = new ProgrammProgressDialog(ksNode, devNode, Adapter, newKsAddres, newDeviceAddres, (num++ == devices.Count()), single))
					{
						if (ppd.ShowDialog() != DialogResult.Cancel && ppd.Result)
						{
						    TreeInspector ti = new TreeInspector(devNode);
						    while (ti.GetNext())
						        ApplicationManager.Instance.Programmed(ti.Current);

						    dc.InvalidateNode(this, new[] { ksNode.Guid });
						}
					}

				    // The controller's new address travels only with the first device of its
				    // segment. The entry is removed from the caller's dictionary, so with d1 and
				    // d2 in one segment, d1 carries the address and d2 gets null.
				    if (addreses.ContainsKey(ksNode.Guid))
                    {
				        addreses.Remove(ksNode.Guid);
                        newKsAddres = null;
                    }
				}
			}
			catch (Exception e)
			{
				// An exception stops the remaining devices; it is logged and the finally block
				// still runs.
				log.Error("Ошибка запуска системы.", e);
			}
			finally
			{	
				// Runs whether or not programming failed; if no monitoring manager is registered,
				// the restart loop stops silently.
				DisableSegmentManagers(stopedSegments);
				try
				{
					foreach (Guid g in stopedSegments)
						ApplicationManager.Instance.MonitoringManagerFactory.GetMonitoringManager().StartMonitoring(g);
				}
				catch (NoRegisteredMonitoringManagerException)
				{
				}
			}
		}
        
        private void DisableSegmentManagers(ICollection<Guid> segments)
        {
            // Nothing happens for an empty list, a client application or a missing event startup
            // manager. Adapters are only touched while that manager reports it has not started.
            if (segments == null || !segments.Any() || ApplicationManager.Instance.ApplicationType == ApplicationType.Client || ApplicationManager.Instance.GetEventStartupManager() == null)
                return;

            if (!ApplicationManager.Instance.GetEventStartupManager().IsStarted())
                foreach (Guid g in segments)
                {
                    SegmentControlTreeNode segNode = ApplicationManager.Instance.GetDataController().GetSegmentControllerNode(this, g);
                    if (segNode != null)
                    {
                        string adapterType = ((Core.DeviceTypes.Segment)((CustomTreeNode)segNode.Segment).Info).AdapterType;

                        // Only a segment whose AdapterType is "bss" has its adapter passed to
                        // nf.CloseAdapter; a segment with no controller node is skipped.
                        if (adapterType == "bss")
                            nf.CloseAdapter(ApplicationManager.Instance.GetAdapter(g));
                    }

                }
        }

		#endregion
	}
}
