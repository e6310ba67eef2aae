/*
 * Adds one or more tree nodes through the data controller, under the node found from the first
 * selected GUID. AddParams supplies the localization key and the count. A
 * MaxElementCountExceededException raised by AddNodes is shown as a warning box instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common;
using Core.Commands;
using Localization;
using System.Windows.Forms;
using Core.Exceptions;
using Core.Commands.Params;

namespace Engine.Commands
{
    public class AddNode : BaseCommand
    {
        protected readonly DataController dc = ApplicationManager.Instance.GetDataController();

        public AddNode() {}
        public AddNode(string key) : base(key) { }
        public AddNode(string key, ApplicationType appType) :base(key) { }

        public override string GetIconKey()
        {
            return null;
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // Only the first pair in nodesGuid is used, so an empty selection means there is no
            // parent and nothing happens.
            if (!nodesGuid.Any()) return;
            
            AddParams comParams = parameters as AddParams;
            if (comParams == null) return;

            // A count of zero or below becomes 1. For example, Count = -3 adds one element and
            // Count = 5 adds five.
            int number = comParams.Count;
            if (number <= 0)
                number = 1;

            try
            {
                // When GetNodeCounter finds nothing for the GUID, the method returns before
                // AddNodes runs, and result keeps its previous value.
                var node = dc.GetNodeCounter(nodesGuid.First().NodeGuid);
                if (node == null) return;

                ApplicationManager.Instance.GetDataController().AddNodes(this, node.Guid, String.Empty, comParams.InfoKey, number);
                result = new OkResult();
            }
            catch (MaxElementCountExceededException ex)
            {
                // When the element limit is exceeded, result is not set to OkResult.
                MessageBox.Show(ex.Message, Strings.bg50, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        ///  Ключ локализации
        /// </summary>
        public virtual string InfoKey { get; set; }

        /// <summary>
        /// Кол-во добавляемых элементов
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Вернуть параметры
        /// </summary>
        public override BaseParams GetParametrs()
        {
            // The command's own InfoKey and Count are packed into a new AddParams, the same type
            // that ProcessCommand expects.
            return new AddParams(InfoKey, Count);
        }
    }
}
