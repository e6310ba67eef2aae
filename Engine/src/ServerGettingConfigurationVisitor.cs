/*
 * Walks the device tree and writes it as server configuration through an XmlConfigAdder, using
 * double dispatch. AppendChildren asks each child to accept the visitor, and the child calls back
 * into the Visit overload for its own node type. Each overload creates the node's element with its
 * exported device key, custom address and name. It then decides whether to descend into children
 * and which attributes to add. PK attributes carry guids of related elements, and ADDRES carries
 * the node's TableID unless that is -1. Root and LineS1 nodes write no element of their own.
 * RelayOutputNode, BR3RelayNode and StartRelayNode are written only when their parent device has
 * more than one own output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using Core.tree;
using Core.tree.Utils;
using System.Xml;
using Localization;
using Core.DeviceTypes;

namespace Engine
{
	sealed class ServerGettingConfigurationVisitor : IVisitor<XmlConfigAdder>
	{
		/// <summary>
		/// The same adder is passed to every AcceptVisitor call, so all elements go through one
		/// adder.
		/// </summary>
		private readonly XmlConfigAdder _adder;
        /// <summary>
        /// Used to resolve related-element guids back to tree nodes in the relay group, alert zone
        /// and extinguisher zone visits.
        /// </summary>
        private readonly DataController _dataSource;

		public ServerGettingConfigurationVisitor( XmlConfigAdder adder )
		{
			_adder = adder;
            _dataSource = ApplicationManager.Instance.GetDataController();
		}

		private void AppendChildren( CustomTreeNode node )
		{
			foreach ( CustomTreeNode child in node.Nodes )
				child.AcceptVisitor( _adder, this );
		}

        /// <summary>
        /// The element records the device type by the ExportedKey of the description looked up from
        /// Info.Key, not by the tree node's type.
        /// </summary>
        private string GetExportedDescription( CustomTreeNode node )
        {
            return DevFactory.Instance.GetDevicesCollection().GetDeviceDescription( node.Info.Key ).ExportedKey.ToString();
        }

        /// <summary>
        /// The parent is Guid.Empty for a root and the tree parent's guid otherwise. The element is
        /// added before children are visited, so a child's AddNode call always comes after its
        /// parent's.
        /// </summary>
        private XmlNode AppendAndVisit(CustomTreeNode node, bool isRoot, bool stopVisiting, IEnumerable<KeyValuePair<string, string>> attributes)
        {
            var retVal = _adder.AddNode( node.Guid, isRoot ? Guid.Empty : node.ParentGuid, GetExportedDescription( node ),
                node.CustomAddres, node.CustomName, attributes);
            if (!stopVisiting)
                AppendChildren(node);
            return retVal;
        }

        /// <summary>
        /// With createAtt set, each guid from Info.GetRelatedElementsDown becomes one PK attribute;
        /// without it, null is passed as the attribute set.
        /// </summary>
        private XmlNode AppendAndVisit( CustomTreeNode node, bool isRoot, bool stopVisiting, bool createAtt )
        {
            IEnumerable<KeyValuePair<string, string>> attributes = null;
            if (createAtt)
            {
                var newAtt = node.Info.GetRelatedElementsDown()
                    .Select(b => new KeyValuePair<string, string>(XmlConfigAdder.PK, b.ToString()));
                attributes = newAtt;
            }
               
            return AppendAndVisit(node, isRoot, stopVisiting, attributes);
        }

        /// <summary>
        /// Writes a non-root element and exports its subtree too.
        /// </summary>
        private XmlNode AppendAndVisit( CustomTreeNode node, bool createAtt )
        {
            return AppendAndVisit(node, false, false, createAtt);
        }
        /// <summary>
        /// Writes a non-root element without visiting its children, so anything below it in the
        /// tree is left out of the export.
        /// </summary>
        private XmlNode ApendAndVisitWatingAttribute(CustomTreeNode node, bool createAtt)
        {
            return AppendAndVisit(node, false, true, createAtt);
        }

        /// <summary>
        /// The root gets no element; its children become the top of the exported tree.
        /// </summary>
        public void Visit(XmlConfigAdder adder, RootTreeNode node)
        {
            AppendChildren(node);
        }

        /// <summary>
        /// The system node is the one element written as a root, so its parent guid is Guid.Empty;
        /// its whole subtree follows.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, SystemTreeNode systemTreeNode)
        {
            XmlNode system = AppendAndVisit( systemTreeNode, true, false, false );
        }
        

        public void Visit(XmlConfigAdder xmlConfigAdder, SegmentTreeNode segmentTreeNode)
        {
            XmlNode segment = AppendAndVisit( segmentTreeNode, false );
        }

        /// <summary>
        /// The CRC attribute is skipped when Info is not a SegmentController or when GetCRC returns
        /// -1. ADDRES is always set to XmlConfigAdder.TRUE rather than to a table number. Both
        /// attributes are added after the subtree has been visited.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, SegmentControlTreeNode segmentControlTreeNode)
        {
            var segment = AppendAndVisit( segmentControlTreeNode, false );
            var info = segmentControlTreeNode.Info as SegmentController;
            if (info != null)
            {
                var crc = info.GetCRC();
                if (crc != -1)
                    xmlConfigAdder.AddAttributeForNode(segment, XmlConfigAdder.SC_CRC, crc.ToString());
            }
            xmlConfigAdder.AddAttributeForNode( segment, XmlConfigAdder.ADDRES, XmlConfigAdder.TRUE );
        }
        /// <summary>
        /// Follows the addressed-device pattern: TableID 5 gives ADDRES "5", while TableID -1 adds
        /// no ADDRES attribute.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, SegmentDevTreeNode segmentDevTreeNode)
        {
            var seg = AppendAndVisit(segmentDevTreeNode, false);
            var number = segmentDevTreeNode.Info.TableID;
            if (number != -1)
                xmlConfigAdder.AddAttributeForNode(seg, XmlConfigAdder.ADDRES, number.ToString());
        }
        public void Visit( XmlConfigAdder config, StreletcExpanderTreeNode node )
        {
            var expander = AppendAndVisit( node, false );
            var number = node.Info.TableID;
            if ( number != -1 )
                config.AddAttributeForNode( expander, XmlConfigAdder.ADDRES, number.ToString() );
        }

        /// <summary>
        /// Unlike the other trail visits, this one exports its subtree and adds no PK attributes.
        /// </summary>
        public void Visit(XmlConfigAdder config, RropTrailTreeNode node)
        {
            var expander = AppendAndVisit(node, false);
            var number = node.Info.TableID;
            if (number != -1)
                config.AddAttributeForNode(expander, XmlConfigAdder.ADDRES, number.ToString());
        }

        public void Visit(XmlConfigAdder xmlConfigAdder, StreletcRouterTreeNode streletcRouterTreeNode)
        {
            var xmlNode = AppendAndVisit(streletcRouterTreeNode, false);
            var i = streletcRouterTreeNode.Info.TableID;
            if (i != -1)
                xmlConfigAdder.AddAttributeForNode(xmlNode, XmlConfigAdder.ADDRES, i.ToString());
        }

        /// <summary>
        /// A sensor with exactly one own relay output takes its address from that relay, and the
        /// RelayOutputNode visit then writes no element for the relay. For example, outputsCount 1
        /// with relay TableID 7 gives the sensor ADDRES "7" and no relay element. Such a sensor
        /// needs a RelayOutputNode child, since FirstOrDefault returns null otherwise and reading
        /// its Info throws.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, StreletcSensorTreeNode streletcSensorTreeNode)
        {
            var xmlNode = AppendAndVisit(streletcSensorTreeNode, false);
            int outputsCount;
            var tableID = streletcSensorTreeNode.Info.TableID;
            if (streletcSensorTreeNode.Info.HasOwnRelays(out outputsCount))
            {
                if (outputsCount == 1)
                    tableID = streletcSensorTreeNode.Nodes.OfType<RelayOutputNode>().FirstOrDefault().Info.TableID;
            }
            if (tableID != -1)
                xmlConfigAdder.AddAttributeForNode(xmlNode, XmlConfigAdder.ADDRES, tableID.ToString());
        }
        /// <summary>
        /// Trails are written as leaves: related elements go into PK attributes, and children are
        /// not exported.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, StreletcTrailTreeNode streletcTrailTreeNode)
        {
            var segment = ApendAndVisitWatingAttribute(streletcTrailTreeNode,  true);
            var number = streletcTrailTreeNode.Info.TableID;
            if (number != -1)
                xmlConfigAdder.AddAttributeForNode(segment, XmlConfigAdder.ADDRES, number.ToString());
        }

        /// <summary>
        /// Partitions are written as leaves carrying one PK attribute per related element.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, StreletcPartitionTreeNode streletcPartitionTreeNode)
        {
            var node = ApendAndVisitWatingAttribute(streletcPartitionTreeNode, true);
        }

        public void Visit(XmlConfigAdder xmlConfigAdder, LonPartitionTreeNode lonPartitionTreeNode)
        {
            var node = ApendAndVisitWatingAttribute(lonPartitionTreeNode, true);
        }

        /// <summary>
        /// Written only when the parent device has its own relays and more than one output. With a
        /// single output the parent carries the relay's address instead, and with no own relays
        /// nothing is written.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, RelayOutputNode relayOutputNode)
        {
            int outputsCount;
            if (relayOutputNode.ParentNode.Info.HasOwnRelays(out outputsCount))
            {
                if (outputsCount > 1)
                {
                    var xmlNode = ApendAndVisitWatingAttribute(relayOutputNode, false);
                    var number = relayOutputNode.Info.TableID;
                    if (number != -1)
                        xmlConfigAdder.AddAttributeForNode(xmlNode, XmlConfigAdder.ADDRES, number.ToString());
                }
            }
        }

        public void Visit(XmlConfigAdder xmlConfigAdder, LonPartitionGroupTreeNode lonPartitionGroupTreeNode)
        {
            var xmlNode = ApendAndVisitWatingAttribute(lonPartitionGroupTreeNode, true);
        }

        /// <summary>
        /// Partition groups are leaves with PK attributes for their related elements.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, GlobalPartitionGroupTreeNode globalPartitionGroupTreeNode)
        {
            var xmlNode = ApendAndVisitWatingAttribute(globalPartitionGroupTreeNode, true);
        }

        /// <summary>
        /// Builds the PK list from related elements. A related node whose parent has more than one
        /// own output is referenced directly; otherwise its parent is referenced. Guids that no
        /// longer resolve to a node are dropped. For example, a relay under a three-output sensor
        /// adds the relay's guid, while a relay under a single-output sensor adds the sensor's
        /// guid. The group is written without its children.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, RelayGroupTreeNode relayGroupTreeNode)
        {
            int outputs;
            List<Guid> list = new List<Guid>();
            foreach (Guid related in relayGroupTreeNode.Info.GetRelatedElementsDown())
            {
                var node = _dataSource.GetNode(this, related);
                if (node == null)
                    continue;
                if (node.ParentNode.Info.HasOwnRelays(out outputs) && outputs > 1)
                {
                    list.Add(related);
                    continue;
                }
                list.Add(node.ParentGuid);
            }
            AppendAndVisit( relayGroupTreeNode, false, true, list.Select(  b => new KeyValuePair<string, string>(XmlConfigAdder.PK, b.ToString() )) );
        }

        /// <summary>
        /// Uses the same reference rule as the relay group visit, and the zone is written without
        /// its children.
        /// </summary>
        public void Visit( XmlConfigAdder config, AlertZoneTreeNode node )
        {
            int outputs;
            List<Guid> list = new List<Guid>();
            foreach ( Guid related in node.Info.GetRelatedElementsDown() )
            {
                var n = _dataSource.GetNode( this, related );
                if ( n == null )
                    continue;
                if ( n.ParentNode.Info.HasOwnRelays( out outputs ) && outputs > 1 )
                {
                    list.Add( related );
                    continue;
                }
                list.Add( n.ParentGuid );
            }
            AppendAndVisit( node, false, true, list.Select( b => new KeyValuePair<string, string>( XmlConfigAdder.PK, b.ToString() ) ) );
        }
        /// <summary>
        /// User groups keep their subtree, so their users are written under them.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, HWUserGroupTreeNode hwUserGroupTreeNode)
        {
            var xmlNode = AppendAndVisit(hwUserGroupTreeNode, false);
        }

        /// <summary>
        /// Users are written as leaves with no PK attributes.
        /// </summary>
        public void Visit(XmlConfigAdder xmlConfigAdder, HWUserTreeNode hwUserTreeNode)
        {
            var xmlNode = ApendAndVisitWatingAttribute(hwUserTreeNode, false);
        }

        public void Visit(XmlConfigAdder adder, Bshes8PartitionTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute( node, true );
        }

        /// <summary>
        /// Unlike the Streletc trail, this trail gets only its address and no PK attributes.
        /// </summary>
        public void Visit(XmlConfigAdder adder, Bshes8TrailTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute(node, false);
            var number = node.Info.TableID;
            if ( number != -1 )
                adder.AddAttributeForNode( xmlNode, XmlConfigAdder.ADDRES, number.ToString() );
        }

        /// <summary>
        /// Applies the same single-output address rule as the Streletc sensor. Its children are not
        /// visited, so its relays are never written through this visitor.
        /// </summary>
        public void Visit(XmlConfigAdder adder, BSLChildTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute( node, false );
            int outputsCount;
            var tableID = node.Info.TableID;
            if ( node.Info.HasOwnRelays( out outputsCount ) )
            {
                if ( outputsCount == 1 )
                    tableID = node.Nodes.OfType<RelayOutputNode>().FirstOrDefault().Info.TableID;
            }
            if ( tableID != -1 )
                adder.AddAttributeForNode( xmlNode, XmlConfigAdder.ADDRES, tableID.ToString() );
        }

        public void Visit(XmlConfigAdder adder, BSLPartitionTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute( node, true );
        }

        public void Visit(XmlConfigAdder adder, BR3PartitionTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute( node, true );
        }

        public void Visit(XmlConfigAdder adder, BR3TrailTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute(node, false);
            var number = node.Info.TableID;
            if ( number != -1 )
                adder.AddAttributeForNode( xmlNode, XmlConfigAdder.ADDRES, number.ToString() );
        }

        /// <summary>
        /// Follows the RelayOutputNode rule for BR3 devices.
        /// </summary>
        public void Visit(XmlConfigAdder adder, BR3RelayNode node)
        {
            int outputsCount;
            if ( node.ParentNode.Info.HasOwnRelays( out outputsCount ) )
            {
                if ( outputsCount > 1 )
                {
                    var n = ApendAndVisitWatingAttribute(node, false);
                    var number = node.Info.TableID;
                    if ( number != -1 )
                        adder.AddAttributeForNode( n, XmlConfigAdder.ADDRES, number.ToString() );
                }
            }
        }

        public void Visit(XmlConfigAdder adder, StartPartitionTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute( node, true );
        }

        public void Visit(XmlConfigAdder adder, StartTrailTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute(node, false);
            var number = node.Info.TableID;
            if ( number != -1 )
                adder.AddAttributeForNode( xmlNode, XmlConfigAdder.ADDRES, number.ToString() );
        }

        /// <summary>
        /// Written as a leaf with its TableID as ADDRES and no PK attributes.
        /// </summary>
        public void Visit(XmlConfigAdder adder, StartSigLineDevTreeNode node)
        {
            var xmlNode = ApendAndVisitWatingAttribute(node, false);
            var number = node.Info.TableID;
            if ( number != -1 )
                adder.AddAttributeForNode( xmlNode, XmlConfigAdder.ADDRES, number.ToString() );
        }

        /// <summary>
        /// Follows the RelayOutputNode rule for Start devices.
        /// </summary>
        public void Visit(XmlConfigAdder adder, StartRelayNode node)
        {
            int outputsCount;
            if ( node.ParentNode.Info.HasOwnRelays( out outputsCount ) )
            {
                if ( outputsCount > 1 )
                {
                    var n = ApendAndVisitWatingAttribute(node, false);
                    var number = node.Info.TableID;
                    if ( number != -1 )
                        adder.AddAttributeForNode( n, XmlConfigAdder.ADDRES, number.ToString() );
                }
            }
        }

        /// <summary>
        /// Uses the same reference rule as the relay group and alert zone visits.
        /// </summary>
        public void Visit(XmlConfigAdder adder, ExtinguisherZoneTreeNode node)
        {
            int outputs;
            List<Guid> list = new List<Guid>();
            foreach ( Guid related in node.Info.GetRelatedElementsDown() )
            {
                var n = _dataSource.GetNode( this, related );
                if ( n == null )
                    continue;
                if ( n.ParentNode.Info.HasOwnRelays( out outputs ) && outputs > 1 )
                {
                    list.Add( related );
                    continue;
                }
                list.Add( n.ParentGuid );
            }
            AppendAndVisit( node, false, true, list.Select( b => new KeyValuePair<string, string>( XmlConfigAdder.PK, b.ToString() ) ) );
        }

        /// <summary>
        /// System user groups are exported with their subtree.
        /// </summary>
        public void Visit(XmlConfigAdder adder, SYSUserGroupTreeNode sysUserGroupTreeNode)
        {
            var xmlNode = AppendAndVisit(sysUserGroupTreeNode, false);
        }

        /// <summary>
        /// Written as a leaf with no address and no PK attributes, and without any output-count
        /// check.
        /// </summary>
        public void Visit(XmlConfigAdder adder, StrelecRROPAlertRelay node)
        {
            var xmlNode = ApendAndVisitWatingAttribute(node, false);
        }

        /// <summary>
        /// No element is written for the line itself; its children are visited in its place.
        /// </summary>
        public void Visit(XmlConfigAdder adder, LineS1TreeNode node)
        {
            AppendChildren(node);
        }
    }
}
