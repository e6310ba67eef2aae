/*
 * Base for relay group commands. A subclass sets managmentCommandType and calls ProcessCommand,
 * which groups the selected nodes by segment controller node. For each controller that passes
 * PreCommandCheckWithInitialize, it opens a modal ManagmentDialog with command code 35, the type
 * as a byte, the group flag false, that controller's nodes, the user Guid, and a parameter size of
 * 1. An empty selection, or parameters that are not ManagmentParams, ends the call before any
 * dialog opens. Cancelling any dialog ends the whole command.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;
using Core.tree.TreeBuilders;
using Localization;
using Engine.Dialogs;

namespace Engine.Commands.Managment.RelayGroup
{
    /// <summary>
    /// Базовый класс для команд 8BSH по управлению релейной группой
    /// </summary>
    public abstract class BaseRelayCommand : ManagmentCommand
    {
        protected BaseRelayCommand(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Must be set before ProcessCommand runs. Convert.ToByte throws OverflowException for
        /// values outside 0 to 255.
        /// </summary>
        protected int managmentCommandType;

        public BaseRelayCommand() : base()
        {
        }

        #region [Публичные и защищенные методы]

        /// <summary>
        /// Example: relays R1 and R2 in segment A and R3 in segment B give {controllerA: [R1, R2],
        /// controllerB: [R3]}. The original PairGuids are kept.
        /// </summary>
        protected virtual Dictionary<CustomTreeNode, ICollection<PairGuids>> PrepareNodes(IEnumerable<PairGuids> nodesGuid)
        {
            Dictionary<CustomTreeNode, ICollection<PairGuids>> nodes = new Dictionary<CustomTreeNode, ICollection<PairGuids>>();
            foreach (var pg in nodesGuid)
            {
                var node = dc.GetNode(this, pg.NodeGuid);
                // Unknown guids are skipped silently, while a missing segment controller is
                // logged.
                if (node == null)
                {
                    continue;
                }
                var scm = dc.GetSegmentControllerNode(this, node.SegmentGuid);
                if (scm == null)
                {
                    log.Error(string.Format("SegmentNotFound", this.GetType(), node.Name), false);
                    continue;
                }
                if (!nodes.ContainsKey(scm))
                {
                    nodes.Add(scm, new List<PairGuids>());
                }
                nodes[scm].Add(pg);
            }
            return nodes;
        }

        #endregion [Публичные и защищенные методы]


        /// <summary>
        /// Обрабатывает команду
        /// </summary>
        /// <param name="nodesGuid">Nid-ы нод, с которыми выполняется команда</param>
        /// <param name="parameters">Параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Count() walks the sequence once here, and PrepareNodes walks it again.
            if (nodesGuid.Count() == 0)
            {
                return;
            }
            var managmentParams = parameters as ManagmentParams;
            if (managmentParams == null)
            {
                log.Error("ErrorManagmentParams");
                return;
            }
            //Передаем в команду выбранные ноды,
            //Так как выбранный сегмент и КСК не обязательно совпадают
            //Команда отправится на КСК соответствующий сегменту
          
            var toUsedHw = PrepareNodes(nodesGuid);
           
            foreach (var item in toUsedHw)
            {
                // The check runs against the controller node's Guid. A controller that fails is
                // skipped, and the next one is still tried.
                if (!PreCommandCheckWithInitialize(item.Key.Guid, false).IsOk)
                {
                    continue;
                } 
                //Создаем параметры ВПО
                using (ManagmentDialog dlg = new ManagmentDialog(ksNode, Adapter,
                                                                  new ManagmentCommandProperties(35,
                                                                                                 System.Convert.ToByte(
                                                                                                     managmentCommandType),
                                                                                                 false,
                                                                                                 item.Value,
                                                                                                 managmentParams.UserGuid, 1)))
                {
                    //Отправляем команду
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        // Returning rather than continuing means controllers after a cancelled
                        // dialog get no command; the using block still disposes the dialog.
                        return;
                    }
                }
            }
        }
    }
}
