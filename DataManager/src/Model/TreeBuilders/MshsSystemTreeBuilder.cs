/*
 * Tree builder variant that creates, adds, renames, loads and saves nodes through a cached
 * StructureTreeSaver and node preparation. Unlike SystemTreeBuilder, its CreateNode requires an id
 * attribute, and AddNode with an info lets exceptions pass unwrapped. Its management lists contain
 * Bshes8PartitionTreeNode partitions and RelayOutputNode groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Core.Managment;
using Core.Exceptions;
using DataManager.Model.TreeBuilders.Loaders;
using Localization;
using Core.Logger;
using Core.tree.TreeBuilders;
using Core;
using Core.tree;

namespace DataManager.Model.TreeBuilders
{
    /// <summary>
    /// Строит дерево объектов для для проекта МШС
    /// </summary>
    public class MshsSystemTreeBuilder : SystemTreeBuilder
    {


        /// <summary>
        /// Creates the saver on the first call and returns the same instance afterwards.
        /// </summary>
        public override Core.tree.ConfigLoader.CustomTreeSaver GetTreeSaver()
        {
            return this._saver ?? (this._saver = new StructureTreeSaver());
        }

        /// <summary>
        /// Builds a node of the class registered for infoType and loads it from the XML element,
        /// returning null when there is no id attribute. A system or segment node first points to
        /// itself, but a parent's System or Segment then replaces that. For example, a
        /// SystemTreeNode under a parent whose System is S ends with System S.
        /// </summary>
        public override CustomTreeNode CreateNode(XmlNode node, Type infoType, CustomTreeNode parent, CustomTreeNode system)
        {

            if (node == null || node.Attributes["id"] == null)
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

        public override CustomTreeNode AddNode(string name)
        {
            BaseCustomInfo info = DevFactory.Instance.GetCustomInfoByKey(name);
            // Returns a detached RootTreeNode whose Info comes from the key; LoadStructure uses it
            // as the temporary base_structure container.
            CustomTreeNode node = new RootTreeNode();
            node.Info = info;
            return node;
        }

        public override TreeNodeCollection AddNodes(string name, int count)
        {
            // A temporary WinForms TreeNode serves only as a collection holder; a count of zero or
            // less returns an empty collection.
            var temp = new TreeNode();

            for (var i = 1; i <= count; i++)
            {
                temp.Nodes.Add(AddNode(name));
            }

            return temp.Nodes;
        }


        public override CustomTreeNode AddNode(CustomTreeNode node, string name, string key)
        {
            var result = node.AddNode(name, key);
            // The new node is prepared as freshly created, with a new builder of this type.
            NodePreparingVisitor.Run(node, result, LoadingTypes.CreateNewNode, new MshsSystemTreeBuilder());
            return result;
        }

        public override CustomTreeNode AddNode(CustomTreeNode node, string name, BaseCustomInfo info)
        {
            CustomTreeNode result;

            result = node.AddNode(name, info);

            // Preparation runs only for a non-null result, and uses Loading rather than
            // CreateNewNode.
            if (result != null)
            {
                NodePreparingVisitor.Run(node, result, LoadingTypes.Loading, new MshsSystemTreeBuilder());
            }
            return result;
        }

        public override TreeNodeCollection AddNodes(CustomTreeNode node, string name, string key, int count)
        {
            return node.AddNodes(name, key, count);
        }

        public override void RenameNode(CustomTreeNode node, string name)
        {
            node.RenameNode(name, false);
        }

        public override CustomTreeNode LoadStructure(string data, LoadingTypes LoadType, BaseManagmentInfo mInfo)
        {
            // Loaded nodes are placed under a temporary base_structure root, and only the first
            // top-level node is returned.
            var tempNode = AddNode("base_structure");
            var arr = this.saver.LoadTree(null, data, LoadType, mInfo).ToArray();

            if (arr.ArrayAny())
            {
                tempNode.Nodes.AddRange(arr.ToArray());
            }

            return (CustomTreeNode)tempNode.Nodes[0];
        }

        public override string SaveStructure(CustomTreeNode node, FileVersion version, BaseManagmentInfo mInfo)
        {
            // Writes through the same saver that LoadStructure reads with, so its output can be
            // loaded back here.
            return this.saver.SaveTree(node, version, mInfo);
        }


        /// <summary>
        /// Получить тип построителя
        /// </summary>
        /// <returns>построитель</returns>
        public override BuilderTypeEnum GetBuilderType()
        {
            return BuilderTypeEnum.MshsSystemTreeBuilder;
        }

        /// <summary>
        /// Типы разделов для менеджмента
        /// </summary>
        public override List<Type> GetManagmentPartitionTypes()
        {
            var list = new List<Type>();
            list.Add(typeof(Bshes8PartitionTreeNode));
            return list;
        }

        /// <summary>
        /// Типы групп для управления
        /// </summary>
        public override List<Type> GetManagmentOutputGoupTypes()
        {
            var list = new List<Type>();
            list.Add(typeof(RelayOutputNode));
            return list;
        }
    }
}
