using System;
using Engine;
using Core.tree;

namespace GarmeNex.Commands
{
    /// <summary>
    /// Синхронизация времени в приборе (Engine.Commands.SyncTime) для приборов линии S1:
    /// у них нет заводского номера и домена, прибор отвечает по своему адресу узла.
    /// </summary>
    public class SyncTime : Engine.Commands.SyncTime
    {
        public SyncTime(string key)
            : base(key)
        {
        }

        protected override CommandCheckResult PreCommandCheck(Guid guid, bool openAdapter, bool foundKsg)
        {
            // foundKsg is always forced to false, whatever the caller passes.
            return base.PreCommandCheck(guid, openAdapter, false);
        }

        protected override bool NeedReinitialize(DeviceTreeNode node)
        {
            // These devices are never reinitialized before time sync.
            return false;
        }
    }
}
