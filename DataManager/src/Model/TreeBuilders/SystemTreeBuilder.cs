/*
 * Default tree builder that creates nodes from XML or configuration rows, adds and renames nodes,
 * and loads or saves whole structures through a cached StructureTreeSaver. When a node is created,
 * both AddNode overloads that take a parent finish with NodePreparingVisitor.Run and a fresh
 * SystemTreeBuilder. A structure loaded from text returns its first top-level node, while one
 * loaded from rows returns the temporary base_structure root holding all of them. Its management
 * lists contain LonPartitionTreeNode partitions and AlertZoneTreeNode and RelayGroupTreeNode
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Core;
using Core.Managment;
using Core.Exceptions;
using DataManager.Model.TreeBuilders.Loaders;
using Core.tree.ConfigLoader;
using Core.tree.TreeBuilders;
using Localization;
using Core.Logger;
using Core.tree;

namespace DataManager.Model.TreeBuilders
{
    /// <summary>
    /// Строит дерево объектов для обычного проекта
    /// </summary>
    public class SystemTreeBuilder : TreeBuilder
    {


        public override CustomTreeSaver GetTreeSaver()
        {
            // Creates the saver on first use and caches it for every later load and save.
            return _saver ?? (_saver = new StructureTreeSaver());
        }

        /// <summary>
        /// Accepts any non-null element, unlike MshsSystemTreeBuilder, which also requires an id
        /// attribute. Self-references for system or segment nodes are set first and then replaced
        /// by the parent's System or Segment when the parent has one.
        /// </summary>
        public override Core.tree.CustomTreeNode CreateNode(XmlNode node, Type infoType, Core.tree.CustomTreeNode parent, Core.tree.CustomTreeNode system)
        {

            if (node == null)
            {
                return null;
            }

            var newNode = DevFactory.Instance.GetNodeInstanceForInfo(infoType);


            if (newNode != null)
            {
                newNode.Load(node);

                if (newNode is SystemTreeNode)
                {
                    newNode.System = (SystemTreeNode)newNode;
                    newNode.SystemGuid = newNode.Guid;
                }


                if (newNode is SegmentTreeNode)
                {
                    newNode.Segment = (SegmentTreeNode)newNode;
                    newNode.SegmentGuid = newNode.Guid;
                }

                if (parent != null)
                {
                    newNode.ParentNode = parent;
                    newNode.ParentGuid = parent.Guid;

                    if (parent.System != null)
                    {
                        newNode.System = parent.System;
                        newNode.SystemGuid = parent.SystemGuid;
                    }
                    else if (parent is SystemTreeNode)
                    {
                        newNode.System = (SystemTreeNode)parent;
                        newNode.SystemGuid = parent.Guid;
                    }

                    if (parent.Segment != null)
                    {
                        newNode.Segment = parent.Segment;
                        newNode.SegmentGuid = parent.SegmentGuid;
                    }
                    else if (parent is SegmentTreeNode)
                    {
                        newNode.Segment = (SegmentTreeNode)parent;
                        newNode.SegmentGuid = parent.Guid;
                    }
                }
            }

            return newNode;
        }

        public override Core.tree.CustomTreeNode AddNode(string name)
        {
            BaseCustomInfo info = DevFactory.Instance.GetCustomInfoByKey(name);
            // Returns a detached RootTreeNode whose Info comes from the key; LoadStructure uses it
            // as the temporary base_structure container.
            var node = new RootTreeNode();
            node.Info = info;
            return node;
        }

        public override TreeNodeCollection AddNodes(string name, int count)
        {
            // The WinForms TreeNode only holds the new nodes; a count of zero or less gives an
            // empty collection.
            var temp = new TreeNode();

            for (var i = 1; i <= count; i++)
            {
                temp.Nodes.Add(AddNode(name));
            }

            return temp.Nodes;
        }

        public override Core.tree.CustomTreeNode AddNode(Core.tree.CustomTreeNode node, string name, string key)
        {
            Core.tree.CustomTreeNode result = node.AddNode(name, key);
            // The new node is prepared as freshly created, with a new SystemTreeBuilder.
            NodePreparingVisitor.Run(node, result, LoadingTypes.CreateNewNode, new SystemTreeBuilder());
            return result;
        }

        public override Core.tree.CustomTreeNode AddNode(Core.tree.CustomTreeNode node, string name, BaseCustomInfo info)
        {
            Core.tree.CustomTreeNode result;
            try
            {
                // Preparation runs only when a node was added, and uses Loading rather than
                // CreateNewNode.
                result = node.AddNode(name, info);
                if (result != null)
                {
                    NodePreparingVisitor.Run(node, result, LoadingTypes.Loading, new SystemTreeBuilder());

                }

            }
            catch (Exception)
            {
                // Any failure while adding or preparing is replaced by AddNodeException, whose
                // localized message names info.TypeName and info.Number; the original exception is
                // not attached.
                var ecceptionText = string.Format(LocString.KeyToString("add_node_failed_message"), info.TypeName, info.Number);
                throw new AddNodeException(ecceptionText);
            }

            return result;
        }

        public override TreeNodeCollection AddNodes(Core.tree.CustomTreeNode node, string name, string key, int count)
        {
            return node.AddNodes(name, key, count);
        }

        public override void RenameNode(Core.tree.CustomTreeNode node, string name)
        {
            node.RenameNode(name, false);
        }

        /// <summary>
        /// Text-based load that returns the first top-level node from the temporary base_structure
        /// root.
        /// </summary>
        public override Core.tree.CustomTreeNode LoadStructure(string data, LoadingTypes loadType, BaseManagmentInfo mInfo)
        {
            TreeNode tempNode = AddNode("base_structure");
            var arr = this.saver.LoadTree(null, data, loadType, mInfo).ToArray();

            if (arr.ArrayAny())
            {
                tempNode.Nodes.AddRange(arr.ToArray());
            }

            return (Core.tree.CustomTreeNode)tempNode.Nodes[0];
        }

        /// <summary>
        /// Row-based load that returns the base_structure root itself, holding every top-level node
        /// the saver produced.
        /// </summary>
        public override Core.tree.CustomTreeNode LoadStructure(IEnumerable<Core.tree.TreeBuilders.IConfigurationElement> elements, LoadingTypes loadType, BaseManagmentInfo mInfo)
        {
            TreeNode tempNode = AddNode("base_structure");
            var arr = this.saver.LoadTree(null, elements, loadType, mInfo).ToArray();

            if (arr.ArrayAny())
            {
                tempNode.Nodes.AddRange(arr.ToArray());
            }

            return (Core.tree.CustomTreeNode)tempNode;
        }

        public override void ReloadInfo(IEnumerable<ConfigurationContainer> elements)
        {
            // Refreshes existing nodes from reloaded rows by reapplying data, name, InfoID and
            // state, then renaming with true as the second argument. An exception for one element
            // is logged and the loop moves on, so elements handled earlier keep their updates.
            foreach (var el in elements)
            {
                el.Node.LoadedData = el.Element.XmlDataStringEncoded;
                el.Node.Info = null;
                try
                {
                    el.Node.Info.Name = el.Element.Description;
                    el.Node.InfoID = el.Node.Info.TableID;
                    el.Node.State = (TreeNodeState)el.Element.State;
                    el.Node.RenameNode(el.Node.Info.Name, true);
                }
                catch (Exception e)
                {
                    LoggerSingleton.Instance.Logger.Error("StructureTreeBuilder.ReloadInfo: ошибка в процессе перезагрузки информации в базе", e);
                }
            }
        }

        public override string SaveStructure(Core.tree.CustomTreeNode node, FileVersion version, BaseManagmentInfo mInfo)
        {
            return this.saver.SaveTree(node, version, mInfo);
        }

        /// <summary>
        /// Получить тип построителя
        /// </summary>
        /// <returns>построитель</returns>
        public override BuilderTypeEnum GetBuilderType()
        {
            // Identifies this builder as the default kind, in contrast to the
            // MshsSystemTreeBuilder value.
            return BuilderTypeEnum.SystemTreeBuilder;
        }



        /// <summary>
        /// Типы разделов для менеджмента
        /// </summary>
        public override List<Type> GetManagmentPartitionTypes()
        {
            var list = new List<Type>();
            list.Add(typeof(LonPartitionTreeNode));
            return list;
        }

        /// <summary>
        /// Типы групп для управления
        /// </summary>
        public override List<Type> GetManagmentOutputGoupTypes()
        {
            var list = new List<Type>();
            list.Add(typeof(AlertZoneTreeNode));
            list.Add(typeof(RelayGroupTreeNode));
            return list;
        }

    }
}
