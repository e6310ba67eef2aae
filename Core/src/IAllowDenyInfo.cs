/*
 * Allow and deny lists of IndicatedItem held as NotifyList, with clearing, replacement, a caption
 * and text for each list, a list of all nodes, blocked Guids and enable flags; it extends
 * IGarbage, so implementers also provide Clean.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Core.Common;
using Core.tree;

namespace Core
{
    public interface IAllowDenyInfo : IGarbage
    {
        void AllowClear();
        void DenyClear();
        bool IsDenyShow();
        NotifyList<IndicatedItem> GetAllowList();
        NotifyList<IndicatedItem> GetDenyList();
        void SetAllowList(NotifyList<IndicatedItem> allowList);
        void SetDenyList(NotifyList<IndicatedItem> denyList);
        List<CustomTreeNode> GetAllList();
        IEnumerable<Guid> GetBlockedItems();
        bool ShowDeviceInConfigurator();
        string GetCaption();
        string GetAllowText();
        string GetDenyText();
        string GetAllListText();
        bool Enabled();
        bool IsAutoAddAllowListEnabled();
    }
}
