/*
 * Expander node whose children are sensor nodes. The info-based AddNode creates a child for an
 * existing info and numbers it by sensor address. The key-based AddNode creates a new sensor info
 * and labels it with the next position. Both set system and segment links only when this node has
 * them, and neither adds the child to Nodes itself.
 */
using System;
using Core.tree.Utils;

namespace Core.tree
{
    public class StreletcExpanderTreeNode : DeviceTreeNode, IProgrammable
    {
        public static readonly int MaxPartitionCount = 16;

        public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
        {
            visitor.Visit(context, this);
        }

        public CustomStrelecExpander StrelecExpander
        {
            get
            {
                // Null when the info is not a CustomStrelecExpander.
                return Info as CustomStrelecExpander;
            }
        }

        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            CustomTreeNode node;
            try
            {
                // If DevFactory has no node class for the info type it throws, and the child falls
                // back to a generic sensor node.
                node = DevFactory.Instance.GetNodeInstanceForInfo(newInfo.GetType());
            }
            catch (DevFactory.TreeNodeForInfoDontExisitsException)
            {
                node = new StreletcSensorTreeNode();
            }
            // The number is taken from the sensor address, so the info must be a BaseStreletcInfo.
            newInfo.Number = (newInfo as BaseStreletcInfo).SensAddr;
            node.Info = newInfo;
            node.TypeWeight = newInfo.TypeWeight();
            node.ItemWeight = newInfo.ItemWeight();
            node.CustomAddres = newInfo.Number.ToString();
            node.CustomName = name;
            // The label uses two spaces, e.g. type S, address 5 and name Hall give "S[5]  Hall".
            node.Text = string.Format("{0}[{1}]  {2}", newInfo.TypeName, newInfo.Number, name);
            // Only a positive TableID is copied to the node.
            if (newInfo.TableID > 0)
                node.InfoID = newInfo.TableID;
            
            node.ParentNode = this;

            node.ParentGuid = Guid;

            if (System != null)
            {
                node.System = System;
                node.SystemGuid = SystemGuid;
            }

            if (Segment != null)
            {
                node.Segment = Segment;
                node.SegmentGuid = SegmentGuid;
            }

            return node;
        }
        public override CustomTreeNode AddNode(string name, string key)
        {
            // An empty key creates nothing and returns null.
            if (string.IsNullOrEmpty(key))
                return null;
            CustomTreeNode node = new StreletcSensorTreeNode();

            BaseCustomInfo newInfo = InfoCreator.CreateByType(key, node);
            node.Info = newInfo;
            node.TypeWeight = newInfo.TypeWeight();
            node.ItemWeight = newInfo.ItemWeight();
            // The label number is the current child count plus one, e.g. 3 existing children give
            // [4]. The info's Number is not set here.
            int num = Nodes.Count;            
            node.CustomName = name;
            node.Text = string.Format("{0}[{1}]  {2}", key, num + 1, name);            
            node.ParentNode = this;

            node.ParentGuid = Guid;

            if (System != null)
            {
                node.System = System;
                node.SystemGuid = SystemGuid;
            }

            if (Segment != null)
            {
                node.Segment = Segment;
                node.SegmentGuid = SegmentGuid;
            }

            return node;
        }
        public override void RenameNode(string name, bool load)
        {
            CustomName = name;
            if (!load)
                CustomAddres = Info.Number.ToString();
            // The address comes first here: "[addr]  Key" or "[addr]  Key - name".
            if (string.IsNullOrEmpty(name))
            {
                Text = string.Format("[{0}]  {1}", CustomAddres, CustomKey);
            }
            else
            {
                Text = string.Format("[{0}]  {1} - {2}", CustomAddres, CustomKey, name);
            }
        }


        public bool Load()
        {

            return true;
        }
    }
}
