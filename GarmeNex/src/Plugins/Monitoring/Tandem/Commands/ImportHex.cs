/*
 * Imports a device image from a file into the current node's settings. Up to the first 1024 bytes
 * are loaded into the main read table of the node's Prog__ver1 programmer, and MapToObj then
 * copies that table into the node's Info.
 */
using System.IO;
using System.Linq;
using Core;
using Core.tree;
using Engine;
using Engine.Commands;
using GarmeNex.Plugins.Monitoring.Strelets_monitoring;

namespace GarmeNex.Plugins.Monitoring.Tandem.Commands
{
    public class ImportHex : BaseImportHex
    {
        public ImportHex(string key)
            : base(key)
        {
        }

        public override void Import(string fileName)
        {
            // This check and the programmer check below both throw ApplicationException with no
            // message.
            var info = (currNode.Info as Info);
            if (info == null)
            {
                throw new System.ApplicationException();
            }

            var bytes = new byte[1024];
            using (var fs = new FileStream(fileName, FileMode.Open))
            {
                fs.Read(bytes, 0, 1024);
            }

            var proger = DevFactory.Instance.GetProgrammer(info) as Prog__ver1;
            if (proger == null)
            {
                throw new System.ApplicationException();
            }

            // With main set to true the list holds exactly one table, so First() is that table in
            // both calls.
            var maps = proger.GetReadDataMaps(currNode, true);
            maps.First().SetMap(bytes);
            proger.MapToObj(info, maps.First());
        }
    }
}
