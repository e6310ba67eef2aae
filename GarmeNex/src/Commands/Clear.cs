using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;

using Engine;
using Engine.Commands;
using Engine.Dialogs;

using Localization;

namespace GarmeNex.Commands
{
	/// <summary>
	/// Очистка прошивки
	/// </summary>
	/// <remarks>
	/// Класс унаследован от базового класса команд BaseProgrammCommand.
	/// Разработчиком конкретизированы виртуальные функции.
	/// </remarks>
	public class Clear : BaseProgrammCommand
	{
		/// <summary>
		/// Адрес устройства
		/// </summary>
		private IAddres foundAddres;

		/// <summary>
		/// Конструктор
		/// </summary>
		public Clear(string key)
			: base(key)
		{
		}

		/// <summary>
		/// получить иконку команды.
		/// </summary>
		public override string GetIconKey()
		{
			return "ActionClear";
		}

		#region Переопределения класса BaseCommand

		/// <summary>
		/// Выполняет действия команды
		/// </summary>
		/// <param name="nodesGuids">Guids веток, над которыми выполняем команду</param>
		/// <param name="parameters">Параметры команды</param>
		public override void ProcessCommand(IEnumerable<PairGuids> nodesGuids, BaseParams parameters)
		{
			// Each node is cleared on its own, with its own progress dialog.
			foreach (PairGuids pg in nodesGuids)
			{
				SengleProcess(pg.NodeGuid);
			}
		}

		#endregion Переопределения класса BaseCommand
		
		private void SengleProcess(Guid nodeGuid)
		{
			ksNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
			currNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
			segmentNode = currNode.Parent as DeviceTreeNode;
			currInfo = currNode.Info as Core.DeviceTypes.LonDevice;

			// The adapter is looked up by the parent segment's guid, not by the device's own guid.
			Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
			if (Adapter == null)
			{
				// Only this node is skipped; the loop in ProcessCommand goes on with the remaining
				// nodes.
				log.Error(LocString.KeyToString("@+ProgrammID629"), true);
				return;
			}

		    using (ClearProgressDialog clearProgressDialog = new ClearProgressDialog(ksNode, currNode, Adapter, newDeviceAddres))
		    {
		        // On cancel the programmed state of every node stays as it was.
		        if (clearProgressDialog.ShowDialog() == DialogResult.Cancel)
		        {
		            return;
		        }
		        currNode.DropProgrammed();

		        // When the cleared node is the ks node, every device in its segment is also marked
		        // as not programmed.
		        if (ksNode.Guid == currNode.Guid)
		        {
		            foreach (DeviceTreeNode device in dc.GetDevices(this, ksNode.SegmentGuid))
		            {
		                device.DropProgrammed();
		            }
		        }
		    }
		}
	}
}
