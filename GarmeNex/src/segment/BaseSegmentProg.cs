/*
 * A segment programmer that copies device descriptions between tree node names and their data
 * maps, and keeps the lists of input, manager and output infos handed to it. The ToString
 * direction writes each map's description into its node's name, and the ToArray direction writes
 * node names back into the maps. Only maps that implement IRowDescription take part.
 */
using System.Collections.Generic;
using Core;
using Core.Programmers;
using Core.tree;
using Engine;

namespace GarmeNex.segment
{
    public class BaseSegmentProg : AbstractSegmentProg
    {
        protected readonly DataController dc = ApplicationManager.Instance.GetDataController();
        private List<BaseCustomInfo> listInputs;
        private List<BaseCustomInfo> listManagers;
        private List<BaseCustomInfo> listOutputs;

        public override bool ProcessDevicesDescriptorsToString(Dictionary<CustomTreeNode, DataMap> maps)
        {
            // Рассчитывается, что описание ХАДО - это запись в таблице, а маска к ней - это IRowDescription
            foreach (var kvp in maps)
            {
                var rowDescription = kvp.Value as IRowDescription;
                if (rowDescription == null) continue;
                var node = kvp.Key;
                node.Info.Name = rowDescription.GetDescription();
            }
            // Returns true even when no map had a row description.
            return true;
        }

        public override bool ProcessDevicesDescriptorsToArray(Dictionary<CustomTreeNode, DataMap> maps)
        {
            // Рассчитывается, что описание ХАДО - это запись в таблице, а маска к ней - это IRowDescription
            foreach (var kvp in maps)
            {
                var rowDescription = kvp.Value as IRowDescription;
                if (rowDescription == null) continue;
                var node = kvp.Key;
                rowDescription.SetDescription(node.Info.Name);
            }
            return true;
        }

        public override void AddInputs(List<BaseCustomInfo> listInfo)
        {
            // A copy is kept, so later changes to the caller's list are not seen here; the same
            // holds for managers and outputs.
            listInputs = new List<BaseCustomInfo>(listInfo);
        }

        public override void AddManagers(List<BaseCustomInfo> listInfo)
        {
            listManagers = new List<BaseCustomInfo>(listInfo);
        }

        public override void AddOutputs(List<BaseCustomInfo> listInfo)
        {
            listOutputs = new List<BaseCustomInfo>(listInfo);
        }

        /// <summary>
        /// Returns null until the matching Add call has run, and returns the stored list itself,
        /// not a copy.
        /// </summary>
        public override List<BaseCustomInfo> GetInputs()
        {
            return listInputs;
        }

        public override List<BaseCustomInfo> GetManagers()
        {
            return listManagers;
        }

        public override List<BaseCustomInfo> GetOutputs()
        {
            return listOutputs;
        }
    }
}
