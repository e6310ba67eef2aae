/*
 * Reads a region of device memory described by a DataMap carried in DataMapParams, for each
 * selected node in turn. SingleProcessCommand runs the initializing check and picks the adapter
 * read call that matches the map's type through ReadByMapType. When the reply carries data, it is
 * stored in result as a ContainsDataResult and handed to the map through SetMap.
 */
using System;
using Core;
using Core.tree;
using Core.Commands;
using Core.Commands.Params;
using Core.Programmers;

namespace Engine.Commands
{
    public class ReadMem : BaseProgrammCommand
    {
        public override string GetIconKey()
        {
            return null;
        }

        /// <summary>
        /// Every node reads into the same DataMap instance taken from the parameters, so that map
        /// receives each node's data in turn.
        /// </summary>
        public override void ProcessCommand(System.Collections.Generic.IEnumerable<Core.Common.PairGuids> nodesGuid, Core.Commands.Params.BaseParams parameters)
        {
            Core.Common.PairGuids pair = new Core.Common.PairGuids();
            foreach (Core.Common.PairGuids pair_guids in nodesGuid)
            {
                pair = pair_guids;
                SingleProcessCommand(pair.NodeGuid, parameters);
            }
        }

        /// <summary>
        /// Чтение памяти по карте данных
        /// </summary>
        /// <param name="parameters"></param>
        public void SingleProcessCommand(Guid node, BaseParams parameters)
        {
            if (!PreCommandCheckWithInitialize(node, false).IsOk) return;
 
            DataMapParams param = parameters as DataMapParams;
            // Wrong or missing parameters, or a null map, end the call silently with result
            // untouched.
            if (param == null) return;

            DataMap data_map = param.DataMap;
            if (data_map == null) return;

            // Size and Offset come straight from the map, so the map alone decides which region is
            // read.
            BaseMessage baseMessage = ReadByMapType(CurrentAddres, data_map.Size, data_map.Offset, data_map.MapType);

            // A null reply, or one without data, leaves both result and the map unchanged.
            if (baseMessage != null)
            {
                if (baseMessage.Data != null)
                {
                    result = new ContainsDataResult(baseMessage.Data);
                    data_map.SetMap(baseMessage.Data);
                }
            }
        }

        /// <summary>
        /// Maps the four memory kinds to their adapter calls. Any other DataMapType value returns
        /// null, which the caller handles like a failed read.
        /// </summary>
        private BaseMessage ReadByMapType(Core.IAddres addres, int size, int offset, DataMapType mapType)
        {
            switch (mapType)
            {
                case DataMapType.IntROM: return this.Adapter.ReadROM(addres, size, offset);
                case DataMapType.ExtROM:  return this.Adapter.ReadExtROM(addres, size, offset);
                case DataMapType.IntRAM: return this.Adapter.ReadRAM(addres, size, offset);
                case DataMapType.ExtRAM: return this.Adapter.ReadExtRAM(addres, size, offset);
            }
            return null;
        }
    }
}
