/*
 * Serialises a node tree into one XML document and rebuilds trees either from such a document or
 * from flat configuration elements. SaveTree fills three string buffers (structure, headers keyed
 * by Guid, and zoom and view settings), and DoThings wraps them with version data under a file
 * root. The string LoadTree reads the same sections back. It first restores the view settings into
 * the supplied management info, then LoadSubNode recursively turns device elements into nodes,
 * taking each node's type and data from its header. The element-based LoadTree links nodes by
 * database ID and then copies system and segment references downward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Core;
using Core.Managment;
using Core.tree;
using Core.tree.ConfigLoader;
using DataManager.Model.TreeBuilders;
using Localization;
using Core.Logger;
using Core.Common;
using Core.tree.TreeBuilders;
using Core.Exceptions;

namespace DataManager.Model.TreeBuilders.Loaders
{
    /// <summary>
    /// Этот класс переделывает сохранение данных в формат БВ.
    /// Используется для того, чтобы иметь целый конфигурационный файл (все системы, сегменты, датчики, и т.д.)
    /// </summary>
    public class StructureTreeSaver : CustomTreeSaver
    {
        /// <summary>
        /// Header text per node Guid, gathered during SaveTree and cleared at the start of each
        /// save; a duplicate Guid from NodeField makes Add throw.
        /// </summary>
        readonly Dictionary<Guid, string> rootdatas = new Dictionary<Guid, string>();
        /// <summary>
        /// These three buffers pass one save's output from SaveTree to DoThings; SaveTree replaces
        /// them on every call, so nothing from an earlier save reaches the next document.
        /// </summary>
        StringBuilder stringDefinition = new StringBuilder();
        StringBuilder stringRootData = new StringBuilder();
        StringBuilder stringViewSettings = new StringBuilder();

        /// <summary>
        /// Raised by LoadSubNode when a device's guid has no matching header under allheaders; the
        /// message is the localized format string filled with that Guid.
        /// </summary>
        public class AbsentResourceException : Exception
        {
            public AbsentResourceException(Guid itemGuid)
                : base(string.Format(LocString.KeyToString("Item_key_not_found_in_headers_message"), itemGuid))
            { }
        }

        /// <summary>
        /// Assembles the final document in a fixed order: declaration, file root, version,
        /// structure, allheaders, umview. Buffer contents are appended as raw markup without
        /// escaping, which is why the loader reads headers back with InnerXml. It must run after
        /// SaveTree has filled the buffers.
        /// </summary>
        private string DoThings(FileVersion v)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><file>");

            sb.Append("<version>");
            // Each version field is written in its default string form, verbatim between its tags.
            var versionString = "<bfversion>{0}</bfversion><prog>{1}</prog><progversion>{2}</progversion><stype>{3}</stype><spversion>{4}</spversion>";
            sb.Append(string.Format(versionString, v.BFVersion, v.ProgrammType, v.ProgrammVersion, v.SystemType, v.SupportVersion));
            sb.Append("</version>");

            sb.Append("<structure>");
            sb.Append(stringDefinition.ToString());
            sb.Append("</structure>");

            sb.Append("<allheaders>");
            sb.Append(stringRootData.ToString());
            sb.Append("</allheaders>");

            sb.Append("<umview>");
            sb.Append(stringViewSettings.ToString());
            sb.Append("</umview>");

            sb.Append("</file>");

            return sb.ToString();
        }

        public override string SaveTree(CustomTreeNode startNode, FileVersion version, BaseManagmentInfo mInfo)
        {
            // Reset all per-save state before anything is appended.
            rootdatas.Clear();
            stringDefinition = new StringBuilder();
            stringRootData = new StringBuilder();
            stringViewSettings = new StringBuilder();

            // NodeField supplies both the structure XML for the tree rooted at startNode and the
            // header text for each node Guid.
            var nf = new NodeField(startNode);

            stringDefinition.Append(nf.Structure.OuterXml);

            foreach (var kvp in nf.rootDatas)
            {
                rootdatas.Add(kvp.Key, kvp.Value);
            }

            foreach (var kvp in rootdatas)
            {
                // Each header becomes a header element with the Guid as id and the text inserted
                // as markup, so GetHeaders gets it back unchanged through InnerXml.
                stringRootData.AppendFormat("<header id=\"{0}\">{1}</header>", kvp.Key, kvp.Value);
            }

            // The zoom section holds the numeric zoom levels.
            stringViewSettings.Append("<zoom>");
            stringViewSettings.AppendFormat("<zoom_partition>{0}</zoom_partition>", mInfo.ZoomPartitions);
            stringViewSettings.AppendFormat("<zoom_group_partition>{0}</zoom_group_partition>", mInfo.ZoomGroupPartitions);
            stringViewSettings.AppendFormat("<zoom_group_out>{0}</zoom_group_out>", mInfo.ZoomGroupRelay);
            stringViewSettings.AppendFormat("<zoom_group_ext>{0}</zoom_group_ext>", mInfo.ZoomExtinguishers);
            stringViewSettings.Append("</zoom>");

            // The manag section reuses the zoom_* element names but stores the ManagmentView
            // values cast to int; LoadTree reads the same names under manag and casts them back.
            stringViewSettings.Append("<manag>");
            stringViewSettings.AppendFormat("<zoom_partition>{0}</zoom_partition>", (int)mInfo.ViewPartitions);
            stringViewSettings.AppendFormat("<zoom_group_partition>{0}</zoom_group_partition>", (int)mInfo.ViewGroupPartitions);
            stringViewSettings.AppendFormat("<zoom_group_out>{0}</zoom_group_out>", (int)mInfo.ViewGroupRelay);
            stringViewSettings.AppendFormat("<zoom_group_ext>{0}</zoom_group_ext>", (int)mInfo.ViewExtinguishers);
            stringViewSettings.Append("</manag>");

            return DoThings(version);
        }
        
        /// <summary>
        /// Rebuilds nodes from a document written by SaveTree. Returns null when the root is not
        /// file, or when allheaders or structure does not occur exactly once. Otherwise it returns
        /// the top-level nodes built from structure, attached under curentNode and its System when
        /// curentNode is given.
        /// </summary>
        public override IEnumerable<CustomTreeNode> LoadTree(CustomTreeNode curentNode, String treeResource, LoadingTypes LoadType , BaseManagmentInfo mInfo)
        {
            var xml = new XmlDocument();
            // With no resolver, external references in the input are not fetched while parsing.
            xml.XmlResolver = null;
            xml.LoadXml(treeResource);

            // Takes the second child as the root, which relies on the XML declaration being the
            // first child, as DoThings writes it.
            var fileTag = xml.FirstChild.NextSibling;

            if (fileTag.Name == "file")
            {
                // Headers are parsed first because every device in structure needs its header to
                // choose a node type.
                var structureTag = xml.GetElementsByTagName("allheaders");

                Dictionary<Guid, string> headers;
                
                if (structureTag.Count == 1)
                {
                    headers = GetHeaders(structureTag[0]);
                }
                else
                {
                    return null;
                }

                //зум. менеджмент
                var xmlUi = fileTag["umview"];
                // View settings are optional. Each value below is applied only if its element
                // exists and parses as an int; otherwise mInfo keeps the value it had.
                if (xmlUi != null)
                {
                    var xmlZoom = xmlUi["zoom"];
                    int zoomResult;

                    if (xmlZoom != null)
                    {
                        var node = xmlZoom["zoom_partition"];
                        if (node != null && int.TryParse(node.InnerText, out zoomResult))
                        {
                            mInfo.ZoomPartitions = zoomResult;
                        }
                        
                        node = xmlZoom["zoom_group_partition"];
                        if (node != null && int.TryParse(node.InnerText, out zoomResult))
                        {
                            mInfo.ZoomGroupPartitions = zoomResult;
                        }

                        node = xmlZoom["zoom_group_out"];
                        if (node != null && int.TryParse(node.InnerText, out zoomResult))
                        {
                            mInfo.ZoomGroupRelay = zoomResult;
                        }

                        node = xmlZoom["zoom_group_ext"];
                        if (node != null && int.TryParse(node.InnerText, out zoomResult))
                        {
                            mInfo.ZoomExtinguishers = zoomResult;
                        }
                    }


                    // Partitions, group partitions and group relays are reset to Full before manag
                    // is read, so a missing or unparsable entry leaves Full for them; the
                    // extinguisher view gets no such default.
                    mInfo.ViewPartitions = ManagmentView.Full;
                    mInfo.ViewGroupPartitions = ManagmentView.Full;
                    mInfo.ViewGroupRelay = ManagmentView.Full;
                    
                    var xmlManag = xmlUi["manag"];
                    if (xmlManag != null)
                    {
                        var valueResult = 1;

                        var node = xmlManag["zoom_partition"];
                        if (node != null && int.TryParse(node.InnerText, out valueResult))
                        {
                            // Casts the stored int back to ManagmentView, the reverse of the cast
                            // in SaveTree.
                            mInfo.ViewPartitions = (ManagmentView)valueResult;
                        }

                        node = xmlManag["zoom_group_partition"];
                        if (node != null && int.TryParse(node.InnerText, out valueResult))
                        {
                            mInfo.ViewGroupPartitions = (ManagmentView)valueResult;
                        }

                        node = xmlManag["zoom_group_out"];
                        if (node != null && int.TryParse(node.InnerText, out valueResult))
                        {
                            mInfo.ViewGroupRelay = (ManagmentView)valueResult;
                        }

                        node = xmlManag["zoom_group_ext"];
                        if (node != null && int.TryParse(node.InnerText, out valueResult))
                        {
                           mInfo.ViewExtinguishers = (ManagmentView)valueResult;
                        }
                    }
                }
                
                var defTag = xml.GetElementsByTagName("structure");
                if (defTag.Count == 1)
                {
                    // Passing curentNode.System lets nodes loaded beneath an existing node inherit
                    // its system.
                    if(curentNode != null)
                        return LoadSubNode(defTag[0], curentNode, curentNode.System, headers, LoadType);
                    else
                        return LoadSubNode(defTag[0], null, null, headers, LoadType);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a tree from flat database rows in three passes. The first creates a node per
        /// element, indexed by ID. The second attaches each non-root node to its parent by
        /// ParentID. The third fills in system and segment references for the nodes reached from
        /// each top-level node. Only top-level nodes, those whose ParentID is null or -1, are
        /// returned; RootTreeNode instances are neither linked nor returned.
        /// </summary>
        public override IEnumerable<CustomTreeNode> LoadTree(
            CustomTreeNode curentNode, 
            IEnumerable<IConfigurationElement> elements, 
            LoadingTypes LoadType, 
            BaseManagmentInfo mInfo)
        {
            var list = new List<CustomTreeNode>();
            var notAdded = new List<CustomTreeNode>();
            var dictNodes = new Dictionary<int, CustomTreeNode>();
            var links = new Dictionary<int, int?>();
            var builder = new SystemTreeBuilder();
            var factory = DevFactory.Instance;
            
            foreach (var element in elements)
            {
                // The node class comes from the element's type and subtype bytes; a duplicate
                // element ID makes the dictionary Adds throw.
                var node = factory.GetNodeInstanceForTypeAndSubtype((byte)element.InfoType, (byte)element.InfoSubType);
                dictNodes.Add(element.ID, node);
                list.Add(node);
                links.Add(element.ID, element.ParentID);

                node.LoadedData = element.XmlDataStringEncoded;
                node.DatabaseID = element.ID;
                node.Guid = new Guid(element.ItemGuid);
                // Info.DatabaseID must be set here because the linking pass looks up each node's
                // parent through node.Info.DatabaseID.
                node.Info.DatabaseID = element.ID;
                node.InfoID = node.Info.TableID;
                node.State = (TreeNodeState)element.State;
            }

            foreach (var node in list)
            {
                if (!(node is RootTreeNode))
                {
                    var parentId = links[node.Info.DatabaseID];
                    // Example: rows {ID 2, parent -1} and {ID 5, parent 2} give node 2 as a
                    // top-level result and node 5 in node 2's Nodes. A ParentID that is not among
                    // the elements makes the dictionary indexer throw KeyNotFoundException.
                    if (parentId == null || (parentId == -1))
                    {
                        notAdded.Add(node);
                    }
                    else
                    {
                        var parentNode = dictNodes[parentId.Value];
                        parentNode.Nodes.Add(node);
                        node.ParentGuid = parentNode.Guid;
                        node.ParentNode = parentNode;
                    }
                }
            }

            foreach (var node in notAdded)
            {
                // TreeInspector, started at the top-level node, yields the nodes to fix up. Values
                // are copied from ParentNode, so a child gets the right System and Segment only if
                // its parent was handled before it.
                var inspector = new TreeInspector(node);
                while (inspector.GetNext())
                {
                    var current = inspector.Current;

                    if (current is SystemTreeNode)
                    {
                        current.System = (SystemTreeNode)current;
                        current.SystemGuid = current.Guid;
                    }

                    if (current is SegmentTreeNode)
                    {
                        current.Segment = (SegmentTreeNode)current;
                        current.SegmentGuid = current.Guid;
                    }

                    // A parent's own System takes precedence over the self-reference set above;
                    // only when the parent has none and is itself a system node does the parent
                    // become the system. Segment follows the same rule.
                    if (current.ParentNode != null)
                    {
                        if (current.ParentNode.System != null)
                        {
                            current.System = current.ParentNode.System;
                            current.SystemGuid = current.ParentNode.SystemGuid;
                        }
                        else if (current.ParentNode is SystemTreeNode)
                        {
                            current.System = (SystemTreeNode)current.ParentNode;
                            current.SystemGuid = current.ParentNode.Guid;
                        }

                        if (current.ParentNode.Segment != null)
                        {
                            current.Segment = current.ParentNode.Segment;
                            current.SegmentGuid = current.ParentNode.SegmentGuid;
                        }
                        else if (current.ParentNode is SegmentTreeNode)
                        {
                            current.Segment = (SegmentTreeNode)current.ParentNode;
                            current.SegmentGuid = current.ParentNode.Guid;
                        }
                    }

                    // Reapplies the name from Info with false as the second argument, the same
                    // call the builders' RenameNode makes.
                    current.RenameNode(current.Info.Name, false);

                    NodePreparingVisitor.Run(current.ParentNode, node, LoadType, builder);
                }
            }

            return notAdded;
        }


        /// <summary>
        /// Maps each header's id attribute to its inner markup. Every child node of allheaders is
        /// expected to carry a Guid id; a missing attribute, a malformed Guid or a repeated id
        /// throws.
        /// </summary>
        private static Dictionary<Guid, string> GetHeaders(XmlNode baseNode)
        {
            var dict = new Dictionary<Guid, string>();

            foreach (XmlNode node in baseNode.ChildNodes)
            {

                var rootGuid = new Guid(node.Attributes["id"].Value);
                dict.Add(rootGuid, node.InnerXml);
            }

            return dict;
        }

        /// <summary>
        /// Recursively converts the device children of baseNode into nodes. It skips elements that
        /// are not device or lack a guid, headers with no CustomType, and nodes the builder
        /// refuses; a guid with no header throws AbsentResourceException. Each created node is
        /// prepared before its own children are loaded and added to it.
        /// </summary>
        private static IEnumerable<CustomTreeNode> LoadSubNode(XmlNode baseNode, CustomTreeNode parent, CustomTreeNode system,
                                         IDictionary<Guid, string> headers, LoadingTypes LoadType)
        {
            var nodes = new List<CustomTreeNode>();
            var builder = new SystemTreeBuilder();
            // One document is reused for every header; each LoadXml replaces its previous content.
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            foreach (XmlNode node in baseNode.ChildNodes)
            {
                if (node.Name != "device")
                {
                    continue;
                }

                if (node.Attributes["guid"] == null)
                {
                    continue;
                }

                var rootGuid = new Guid(node.Attributes["guid"].Value);

                if (!headers.ContainsKey(rootGuid))
                {
                    throw new AbsentResourceException(rootGuid);
                }

                // LoadXml accepts the header markup only if it is a well-formed document with a
                // single root.
                doc.LoadXml(headers[rootGuid]);
                var nodes1 = doc.GetElementsByTagName("CustomType");

                if (nodes1.Count <= 0)
                    continue;

                var fullName = nodes1[0].InnerXml;

                // An unknown type name falls back to the default_info type, so the device still
                // loads.
                var type = DevFactory.Instance.GetCustomInfoByFullType(fullName) ??
                           DevFactory.Instance.GetCustomInfoTypeByKey("default_info");

                CustomTreeNode currentNode = builder.CreateNode(node, type, parent, system);

                if (currentNode == null)
                {
                    continue;
                }

                // This lookup uses the Guid set by the node's own Load, not rootGuid; if no header
                // matches, LoadedData is left unchanged.
                if (headers.ContainsKey(currentNode.Guid))
                {
                    currentNode.LoadedData = headers[currentNode.Guid];
                }

                NodePreparingVisitor.Run(parent, currentNode, LoadType, builder);

                // Recursion passes the new node as parent, together with its System, so system
                // links flow down through the structure.
                currentNode.Nodes.AddRange(LoadSubNode(node, currentNode, currentNode.System, headers, LoadType).ToArray());

                nodes.Add(currentNode);
            }

            return nodes;
        }
    }
}
