/*
 * Base visitor for removing nodes from the device tree. It detaches a node from its parent's
 * ILinkedInfo, clears the node's back-reference to that parent (partition, LON partition or relay
 * group), and reports each change to the shared DataController. It can also delete a parent that
 * has no children left. All Visit overloads here do nothing, so a subclass overrides only the node
 * types it removes and supplies the view mode through GetViewMode.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Common;
using Core.tree;
using Core.tree.Utils;

namespace Engine.Commands
{
  public abstract partial class RemoveVisitor : IVisitor<CustomTreeNode>
  {
    /// <summary>
    /// Shared by every helper for link-change notices, node lookups and deletes; each call passes
    /// this visitor as the sender.
    /// </summary>
    protected readonly DataController dataController;
    private bool silentMode;

    public RemoveVisitor(DataController controller, bool silentMode)
    {
      dataController = controller;
      SilentMode = silentMode;
    }

    public bool SilentMode
    {
      get { return silentMode; }
      set { silentMode = value; }
    }

    protected abstract int GetViewMode();

    /// <summary>
    /// Detaches node from parentNode but keeps it in the model. A null parent is ignored, and a
    /// parent without ILinkedInfo throws WrongParentType. For a Bshes8Device subtype node, every
    /// node the TreeInspector yields is unlinked from the same parent first. One NodeLinksChange
    /// notice follows, listing only node's Guid.
    /// </summary>
    protected void RemoveLink(CustomTreeNode parentNode, CustomTreeNode node)
    {
      if (parentNode == null)
        return;
      var parentInfo = parentNode.Info as ILinkedInfo;
      if (parentInfo == null)
        throw new WrongParentType(parentNode.GetType());
      if (node.Info.Type == ModelObjectType.SubType && node.Info.SubType == ModelObjectClass.Bshes8Device)
      {
        var inspector = new TreeInspector(node);
        while (inspector.GetNext())
          parentInfo.RemoveChildLink(parentNode, inspector.Current);
      }
      parentInfo.RemoveChildLink(parentNode, node);
      dataController.NodeLinksChange(this, parentNode.Guid, new[] {node.Guid});
    }

    /// <summary>
    /// Marks the device as having no local partition before the generic unlink. The cast selects
    /// the CustomTreeNode overload; without it this overload would call itself.
    /// </summary>
    protected void RemoveLink(CustomTreeNode parentNode, DeviceTreeNode node)
    {
      node.GetDeviceInfo().LocalPartition = -1;
      RemoveLink(parentNode, (CustomTreeNode)node);
    }

    /// <summary>
    /// Each LonPartitionTreeNode overload follows the same order: set LonPartition to -1, reset the
    /// child's state to new, then do the generic unlink through the cast.
    /// </summary>
    protected void RemoveLink(LonPartitionTreeNode part, StreletcPartitionTreeNode node)
    {
      node.PartitionInfo.LonPartition = -1;
      node.SetStateNew();
      RemoveLink(part, (CustomTreeNode)node);
    }

    protected void RemoveLink(LonPartitionTreeNode part, BSLPartitionTreeNode node)
    {
      node.PartitionInfo.LonPartition = -1;
      node.SetStateNew();
      RemoveLink(part, (CustomTreeNode)node);
    }

    protected void RemoveLink(LonPartitionTreeNode part, StartPartitionTreeNode node)
    {
      node.PartitionInfo.LonPartition = -1;
      node.SetStateNew();
      RemoveLink(part, (CustomTreeNode)node);
    }

    protected void RemoveLink(LonPartitionTreeNode part, Bshes8PartitionTreeNode node)
    {
      node.PartitionInfo.LonPartition = -1;
      node.SetStateNew();
      RemoveLink(part, (CustomTreeNode)node);
    }

    protected void RemoveLink(LonPartitionTreeNode part, BR3PartitionTreeNode node)
    {
      node.PartitionInfo.LonPartition = -1;
      node.SetStateNew();
      RemoveLink(part, (CustomTreeNode)node);
    }

    /// <summary>
    /// Sets the relay's group to -1 and removes the relay from its segment's ID table when it has a
    /// segment, then unlinks it.
    /// </summary>
    protected void RemoveLink(OutputGroupTreeNode group, RelayOutputNode node)
    {
      node.GetRelayInfo().RelayGroup = -1;
      if (node.Segment != null)
        node.Segment.DeleteGuidFromID(node);
      RemoveLink(group, (CustomTreeNode)node);
    }

    /// <summary>
    /// Deletes the node from the model by Guid. RemoveLink only detaches it.
    /// </summary>
    protected void RemoveFromModel(CustomTreeNode node)
    {
      dataController.DeleteNode(this, node.Guid);
    }

    /// <summary>
    /// Deletes parent, addressed by its own and its parent's Guid, once it has no children. Child
    /// Guids that no longer resolve through GetNode are pruned first. For example, with children
    /// {A, B} where only A is gone, the list becomes {B} and the parent stays; if both are gone,
    /// the parent is deleted. A null parent or one without ILinkedInfo is left alone.
    /// </summary>
    protected void RemoveParentIfEmpty(CustomTreeNode parent, int viewMode)
    {
      if (parent == null)
        return;
      var info = parent.Info as ILinkedInfo;
      if (info == null)
        return;
      if (info.GetChildEntities().Count == 0)
      {
        dataController.DeleteNode(this, new[] { new PairGuids(parent.Guid, parent.ParentGuid) }, viewMode, true);
        return;
      }
      // Stale Guids are gathered first, so the child collection is not changed while it is being
      // enumerated.
      var toRemove = new List<Guid>();
      foreach (Guid guid in info.GetChildEntities())
        if (dataController.GetNode(this, guid) == null)
          toRemove.Add(guid);
      foreach (Guid guid in toRemove)
        info.GetChildEntities().Remove(guid);
      if (info.GetChildEntities().Count == 0)
      {
        dataController.DeleteNode(
          this,
          new[] { new PairGuids(parent.Guid, parent.ParentGuid) },
          viewMode,
          true);
      }
    }

    /// <summary>
    /// Same check, using the subclass's view mode.
    /// </summary>
    protected void RemoveParentIfEmpty(CustomTreeNode parent)
    {
      RemoveParentIfEmpty(parent, GetViewMode());
    }

    #region Члены IVisitor<CustomTreeNode>

    /// <summary>
    /// Default no-op handlers; subclasses override the types they remove.
    /// </summary>
    public virtual void Visit(CustomTreeNode context, RootTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, SystemTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, SegmentTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, SegmentControlTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, SegmentDevTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StreletcExpanderTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, RropTrailTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StreletcRouterTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StreletcSensorTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StreletcTrailTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StreletcPartitionTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, LonPartitionTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, RelayOutputNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, LonPartitionGroupTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, GlobalPartitionGroupTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, RelayGroupTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, AlertZoneTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, HWUserGroupTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, HWUserTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, Bshes8PartitionTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, Bshes8TrailTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, BSLChildTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, BSLPartitionTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, BR3PartitionTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, BR3TrailTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, BR3RelayNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StartPartitionTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StartTrailTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StartSigLineDevTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StartRelayNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, ExtinguisherZoneTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, SYSUserGroupTreeNode node)
    {
    }

    public virtual void Visit(CustomTreeNode context, StrelecRROPAlertRelay node)
    {
    }

    /// <summary>
    /// This overload is not virtual, so subclasses cannot override it and it always does nothing.
    /// </summary>
    public void Visit(CustomTreeNode context, LineS1TreeNode node)
    {
    }

    #endregion
  }
}
