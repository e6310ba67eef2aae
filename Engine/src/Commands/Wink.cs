using System.Collections.Generic;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;

namespace Engine.Commands
{
    /// <summary>
    /// Команда маркировки устройства
    /// </summary>
    public class Wink : BaseProgrammCommand
    {
        /// <summary>
        /// получить ключ строки иконки на кнопке
        /// </summary>
        /// <returns>ключ или пустая строка, если иконка не нужна</returns>
        public override string GetIconKey()
        {
            return "iconKey_WinkCommand";
        }

        /// <summary>
        /// обработка команды
        /// </summary>
        /// <param name="nodesGuid">список пар узлов</param>
        /// <param name="parameters">параметры команды</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Nodes are handled one by one; a node that fails the check is skipped and the rest
            // are still processed.
            foreach (var pair in nodesGuid)
            {
                if (PreCommandCheck(pair.NodeGuid, true, false).IsOk == false)
                {
                    continue;
                }

                // A node that needs reinitialization gets no wink and reports no error.
                if (NeedReinitialize(CurrNode) == false)
                {
                    Adapter.Wink(CurrentAddres);
                }
            }

            // The result is OK even when the list was empty or every node was skipped.
            result = new OkResult();
        }

        /// <summary>
        /// Необходимо ли обновление данных?
        /// </summary>
        /// <returns>Да или нет</returns>
        public override bool NeedInvalidate()
        {
            // This command never asks for a data refresh afterwards.
            return false;
        }
    }
}
