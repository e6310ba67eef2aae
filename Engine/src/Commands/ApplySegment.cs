/*
 * Programs the devices of each selected segment one by one through a progress dialog.
 * ProcessCommand finds the segment controller, gathers its devices and asks for new addresses of
 * those needing reinitialization. ApplyDevices skips already programmed devices, shows a dialog
 * per device and marks successful subtrees as programmed. Any exception ends the whole command and
 * is only logged.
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
using DataManager;
using Engine.Managment;

namespace Engine.Commands
{
	/// <summary>
	/// Программирование сегмента
	/// </summary>
	public class ApplySegment : BaseProgrammCommand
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
			    // True when more than one pair was passed; it is forwarded unchanged to every
			    // ProgrammProgressDialog.
			    bool single = nodesGuid.Count() > 1;
                foreach (PairGuids pair in nodesGuid)
                {
                    CustomTreeNode ksNode = dc.GetSegmentControllerNode(this, pair.NodeGuid);                    

                    // Нет команды если КС в режиме ПУСК
                    if (!PreCommandCheck(ksNode.Guid, true).IsOk)
                        continue;

                    List<CustomTreeNode> deviceNodes = dc.GetDevices(this, pair.NodeGuid);
                    List<DeviceTreeNode> badAddreses = new List<DeviceTreeNode>();

                    // Предоставление нового адреса для неинициализированных устройств
                    foreach (DeviceTreeNode devNode in deviceNodes)
                    {
                        // The adapter's own node is never offered for readdressing, and a device
                        // with an invalid address is left off the list instead of stopping the
                        // command.
                        if (adapterNodeGuid != devNode.Guid)
                        {
                            try
                            {
                                if (NeedReinitialize(devNode))
                                    badAddreses.Add(devNode);
                            }
                            catch (InvalidAddressException)
                            { }
                        }
                    }
                    
                    // Если есть устроства с неинициализированными адресами открыть диалог
                    if (badAddreses.Count > 0)
                    {
                        using (EnterNidsForm eanf = new EnterNidsForm(badAddreses))
                        {
                            // Cancelling the address dialog skips programming of this whole
                            // segment, not just of the readdressed devices.
                            if (eanf.ShowDialog() == DialogResult.OK)
                                ApplyDevices(deviceNodes, eanf.addreses, single);
                        }   
                   }
                    else
                        ApplyDevices(deviceNodes, new Dictionary<Guid, IAddres>(), single);
                }

			}
			catch (Exception e)
			{
                log.Error("Ошибка при перепрограммировании сегмента.", e, false);
			}
		}
		
		private void ApplyDevices(List<CustomTreeNode> deviceNodes, Dictionary<Guid, IAddres> addreses, bool single)
		{
		    // Devices flagged WasProgrammed are dropped; the cast throws for any node that isn't a
		    // DeviceTreeNode, and the outer catch logs it.
		    List<DeviceTreeNode> devices = deviceNodes.Cast<DeviceTreeNode>().Where(b => !((b.State & TreeNodeState.WasProgrammed) == TreeNodeState.WasProgrammed)).ToList();

            // A new controller address is used only if the dictionary holds one for ksNode, and it
            // is cleared after the first device, so only that device carries it.
            if (addreses.ContainsKey(ksNode.Guid))
                newKsAddres = addreses[ksNode.Guid];

		    int num = 1;
		    foreach (DeviceTreeNode devNode  in devices)
		    {
                newDeviceAddres = null;
                if (addreses.ContainsKey(devNode.Guid))
                    newDeviceAddres = addreses[devNode.Guid];

		        // The sixth argument is true only for the last device: with three devices num runs
		        // 1, 2, 3 against Count 3, giving false, false, true.
		        using (ProgrammProgressDialog ppd = new ProgrammProgressDialog(ksNode, devNode, Adapter, newKsAddres, newDeviceAddres, (num++ == devices.Count()), single))
		        {
		            // Only an uncancelled dialog reporting success marks every node of the
		            // device's subtree as programmed and invalidates the controller node.
		            if (ppd.ShowDialog() != DialogResult.Cancel && ppd.Result)
		            {
		                TreeInspector ti = new TreeInspector(devNode);
		                while (ti.GetNext())                        
		                    ApplicationManager.Instance.Programmed(ti.Current);

                        dc.InvalidateNode(this, new[] { ksNode.Guid });
		            }
                }

                newKsAddres = null;
            }
		}

		#endregion
	}
}
