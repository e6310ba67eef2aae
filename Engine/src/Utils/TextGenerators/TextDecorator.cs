/*
 * Builds the display label of a tree node by visiting it. Run creates a fresh TextDecorator,
 * passes it to the node's AcceptVisitor with an empty context, and returns whatever the matching
 * Visit overload stored in the name field. Each overload reads the node's address, key, number and
 * custom name, often walking up one to three Parent links to take numbers and keys from ancestors,
 * and joins them with String.Format; in most overloads a custom name follows two spaces. Addresses
 * are strings, so overloads that want two-digit zero padding run them through Int32.Parse, which
 * throws on non-numeric text. Only the partition overload looks up child nodes, through the
 * DataController taken when the decorator is built.
 */
using System;
using System.Security.Cryptography;
using Core.tree;
using Core.tree.Utils;
using Core;
using System.ComponentModel;
using Localization;
using System.Resources;

namespace Engine.Utils.TextGenerators
{
    /// <summary>
    /// Run creates a new instance for every call, so a label from an earlier visit never carries
    /// into the next result.
    /// </summary>
    public class TextDecorator :
        IVisitor<string>
    {
        /// <summary>
        /// Last label produced by a Visit overload; stays null when the visited overload sets
        /// nothing, as the RootTreeNode overload does. Protected so derived visitors overriding the
        /// virtual Visit methods can write it.
        /// </summary>
        protected String name = null;

        public String Name
        { get { return this.name; } }


        /// <summary>
        /// Taken from ApplicationManager.Instance when the decorator is constructed; only the
        /// LonPartitionTreeNode overload uses it, to turn child GUIDs into nodes.
        /// </summary>
        readonly DataController dataController = ApplicationManager.Instance.GetDataController();

        /// <summary>
        /// Returns the full label including any custom name. Example: a SegmentTreeNode with
        /// CustomKey "SG", Number 2 and CustomName "Hall" comes back as "SG-2  Hall".
        /// </summary>
        public static string Run(CustomTreeNode customNode)
        {
            TextDecorator writter = new TextDecorator();
            customNode.AcceptVisitor<String>
            (
            String.Empty,
            writter
            );

            return writter.Name;
        }

        /// <summary>
        /// Same as the one-argument Run, but when description is false it removes every occurrence
        /// of two spaces followed by the node's CustomName, so "05-ZN  Hall" becomes "05-ZN".
        /// </summary>
        public static string Run(CustomTreeNode customNode, bool description)
        {
            TextDecorator writter = new TextDecorator();
            customNode.AcceptVisitor<String>
            (
            String.Empty,
            writter
            );

            if (description == true)
            {
                return writter.Name;
            }
            else
            {
                // When CustomName is null or empty the search text is just two spaces, so every
                // double space in the label is removed, such as the one inside an unnamed Streletc
                // sensor label.
                return writter.Name.Replace(String.Format("  {0}" , customNode.CustomName), String.Empty);
            }
        }
       

        #region IVisitor<String> Members

        public virtual void Visit(string context, SegmentControlTreeNode node)
        {
            // Address first, then key: "Address-Key" without a custom name, "Address  Key  Name"
            // with one (see the public FirstAddressDecorator).
            name = FirstAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, SegmentDevTreeNode node)
        {
            name = FirstAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, StreletcSensorTreeNode node)
        {
            // The parent is read as the segment and the grandparent as the sensor; the node must
            // sit at least two levels under CustomTreeNode ancestors, or the property reads below
            // hit a null.
            var segment = node.Parent as CustomTreeNode;
            var sensor = segment.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                // Example: sensor Number 3, key "SN", segment address "1", node address "4", key
                // "K" gives "03-SN-1  04.K"; only the node address is parsed, so only it gets
                // padded.
                name = String.Format("{0:d2}-{1}-{2:d2}  {3:d2}.{4}", sensor.Info.Number, sensor.CustomKey, segment.CustomAddres, Int32.Parse(node.CustomAddres), node.CustomKey);
                return;
            }

            // With a custom name the separator before the node address becomes a dash and the name
            // follows two spaces, e.g. "03-SN-1-04.K  Hall".
            name = String.Format("{0:d2}-{1}-{2:d2}-{3:d2}.{4}  {5}", sensor.Info.Number, sensor.CustomKey, segment.CustomAddres, Int32.Parse(node.CustomAddres), node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, StreletcTrailTreeNode node)
        {
            // Localized word placed between the parent's key and this node's address.
            string s = Localization.LocString.KeyToString("NodeTextGenerator_000023");
            // Three ancestors are read; the great-grandparent supplies the leading number and key,
            // the grandparent and parent their addresses.
            var ptrail = node.Parent as CustomTreeNode;
            var pptrail = ptrail.Parent as CustomTreeNode;
            var pptrails = pptrail.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                // Example: great-grandparent Number 2, key "AA", grandparent address "1", parent
                // address "3" and key "B", node address "5" gives "02-AA-1-03.B.<word>-5".
                name = String.Format("{0:d2}-{1}-{2:d2}-{3:d2}.{4}.{5}-{6}", pptrails.Info.Number, pptrails.CustomKey, pptrail.CustomAddres, Int32.Parse(ptrail.CustomAddres), ptrail.CustomKey, s, node.CustomAddres);
                return;
            }

            name = String.Format("{0:d2}-{1}-{2:d2}-{3:d2}.{4}.{5}-{6} {7}", pptrails.Info.Number, pptrails.CustomKey, pptrail.CustomAddres, Int32.Parse(ptrail.CustomAddres), ptrail.CustomKey, s, node.CustomAddres, node.CustomName);
        }

        public virtual void Visit(string context, LonPartitionTreeNode node)
        {
            // node.Text is the fallback, kept when there are no children, no child resolves, or a
            // Streletc child lacks a parent or grandparent.
            name = node.Text;
            // Polling partitions use only their own address and key, e.g. address "3" and key "PT"
            // give "03-PT".
            if(node.PartitionInfo.PartitionType == PartitionTypes.Polling)
            {
                name = FirstAddressDecorator(String.Format("{0:d2}",Int32.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
                return;
            }
            // The first resolvable child decides the label, since every branch except the Streletc
            // one ends in break; Streletc children use continue, so among consecutive ones the
            // last wins.
            foreach (Guid child in node.GetChildEntities())
            {
                // Children that do not resolve are skipped rather than ending the loop.
                var childNode = dataController.GetNode(this, child);
                if (childNode == null)
                    continue;

                // Each as-cast is null for a non-matching type, so the chain below branches on the
                // child's runtime type in this order.
                var stTtrail = childNode as StreletcPartitionTreeNode;
                var b10Trail = childNode as Bshes8PartitionTreeNode;
                var bslTrail = childNode as BSLPartitionTreeNode;
                var b3Trail = childNode as BR3PartitionTreeNode;
                var sTtrail = childNode as StartPartitionTreeNode;

                if(stTtrail != null)
                {
                    var device = stTtrail.Parent as CustomTreeNode;
                    // Returning here leaves name as node.Text or the label set by an earlier
                    // Streletc child.
                    if(device == null)
                        return;
                    var parent = device.Parent as CustomTreeNode;
                    if (parent == null)
                        return;
                    // Built from this partition's key and padded address plus the device's parent
                    // and the device; PaddedAddressDecorator then puts the Streletc child's own
                    // padded address in front and appends the custom name.
                    String autoAdress = String.Format("{0:d2}-{1}-{2:d2}-{3}-{4:d2}.{5}", node.CustomKey, Int32.Parse(node.CustomAddres), parent.CustomAddres, parent.CustomKey, device.CustomKey, device.CustomAddres, stTtrail.CustomKey);
                    name = this.PaddedAddressDecorator(stTtrail.CustomAddres, autoAdress, node.CustomName);
                    continue;
                }
                else if(b10Trail != null)
                {
                    var device = b10Trail.ParentNode;
                    // Without a parent device the child's key alone is used; otherwise e.g.
                    // partition address "4", device address "2" and key "DV", child key "K" and
                    // address "3" give "04-2-DV.K^3".
                    String autoAdress = device == null? b10Trail.CustomKey: String.Format("{0:d2}-{1}-{2}.{3}^{4}", Int32.Parse(node.CustomAddres), device.CustomAddres, device.CustomKey,b10Trail.CustomKey, Int32.Parse(b10Trail.CustomAddres));
                    name = FirstAddressDecorator(autoAdress, node.CustomName);
                    break;
                }
                else if (bslTrail != null)
                {
                    var device = bslTrail.ParentNode;
                    // Same layout as the Bshes8 case, but a localized word replaces the child's
                    // key; {4:d1} on the parsed address adds no padding.
                    String autoAdress = device == null ? bslTrail.CustomKey : String.Format("{0:d2}-{1}-{2}.{3}^{4:d1}", Int32.Parse(node.CustomAddres), device.CustomAddres, device.CustomKey, Localization.LocString.KeyToString("HTreeNodeCreator_000037"), Int32.Parse(bslTrail.CustomAddres));
                    name = FirstAddressDecorator(autoAdress, node.CustomName);
                    break;
                }
                else if (b3Trail != null)
                {
                    // BR3 and Start children follow the BSL layout exactly.
                    var device = b3Trail.ParentNode;
                    String autoAdress = device == null ? b3Trail.CustomKey : String.Format("{0:d2}-{1}-{2}.{3}^{4:d1}", Int32.Parse(node.CustomAddres), device.CustomAddres, device.CustomKey, Localization.LocString.KeyToString("HTreeNodeCreator_000037"), Int32.Parse(b3Trail.CustomAddres));
                    name = FirstAddressDecorator(autoAdress, node.CustomName);
                    break;
                }
                else if (sTtrail != null)
                {
                    var device = sTtrail.ParentNode;
                    String autoAdress = device == null ? sTtrail.CustomKey : String.Format("{0:d2}-{1}-{2}.{3}^{4:d1}", Int32.Parse(node.CustomAddres), device.CustomAddres, device.CustomKey, Localization.LocString.KeyToString("HTreeNodeCreator_000037"), Int32.Parse(sTtrail.CustomAddres));
                    name = FirstAddressDecorator(autoAdress, node.CustomName);
                    break;
                }
                else if(childNode is StreletcExpanderTreeNode)
                {
                    name = this.FirstAddressDecorator(String.Format("{0:d2}", Int32.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
                }
                else if (childNode is StreletcRouterTreeNode)
                {
                    name = this.FirstAddressDecorator(String.Format("{0:d2}", Int32.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
                }
                else
                {
                    name = this.FirstAddressDecorator(String.Format("{0:d2}", Int32.Parse(node.CustomAddres)), node.CustomKey, node.CustomName);
                }
                break;
            }
        }

        public virtual void Visit(string context, LonPartitionGroupTreeNode node)
        {
            name = node.Text;

            int number = node.PartitionGroupInfo.GlobalNumber;
            // The group's global number, not its CustomAddres, becomes the padded prefix, e.g. 7
            // with key "GR" gives "07-GR".
            name = PaddedAddressDecorator(number.ToString(), node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, GlobalPartitionGroupTreeNode node)
        {
            name = node.Text;
            // Uses a localized type title in place of the node's key.
            name = PaddedAddressDecorator(node.CustomAddres, LocString.KeyToString("GlobalPartitionGridControl_000002"), node.CustomName);
        }

        public virtual void Visit(string context, Bshes8TrailTreeNode node)
        {
            // Example: parent Number 1 and key "B8", node address "2" and key "IN" give
            // "01-B8-2.IN"; the BSL child and BR3 trail overloads use the same layout.
            var trail = node.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}-{2:d2}.{3}", trail.Info.Number, trail.CustomKey, node.CustomAddres, node.CustomKey);
                return;
            }

            name = String.Format("{0:d2}-{1}-{2:d2}.{3}  {4}", trail.Info.Number, trail.CustomKey, node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, BSLChildTreeNode node)
        {
            var trail = node.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}-{2:d2}.{3}", trail.Info.Number, trail.CustomKey, node.CustomAddres, node.CustomKey);
                return;
            }
            name = String.Format("{0:d2}-{1}-{2:d2}.{3}  {4}", trail.Info.Number, trail.CustomKey, node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, BSLPartitionTreeNode node)
        {
            // The node's own Text is used as is, with no address or custom name added.
            name = node.Text;
        }

        public virtual void Visit(string context, BR3PartitionTreeNode node)
        {
            name = node.Text;
        }

        public virtual void Visit(string context, BR3TrailTreeNode node)
        {
            var trail = node.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}-{2:d2}.{3}", trail.Info.Number, trail.CustomKey, node.CustomAddres, node.CustomKey);
                return;
            }

            name = String.Format("{0:d2}-{1}-{2:d2}.{3}  {4}", trail.Info.Number, trail.CustomKey, node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, BR3RelayNode node)
        {
            name = node.Text;
        }

        public virtual void Visit(string context, StartPartitionTreeNode node)
        {
            // ParentNode is cast directly, so a parent of another type throws
            // InvalidCastException.
            var device = (SegmentDevTreeNode)node.ParentNode;
            // Numbers up to 10 get a sub-index of Number minus 8, e.g. Number 9 with device key
            // "D" and key "P" gives "D-P.1", Number 10 gives "D-P.2".
            if (node.Info.Number <= 10)
            {
                name = String.Format("{0:d2}-{1:d2}.{2}", device.CustomKey, node.CustomKey, (node.Info.Number - 8));
                return;
            }

            name = String.Format("{0:d2}-{1}", device.CustomKey, node.CustomKey);
        }      

        public virtual void Visit(string context, StartTrailTreeNode node)
        {
            var trail = node.Parent as CustomTreeNode;
            if (trail == null)
            {
                name = node.Text;
                return;
            }

            // Numbers 9 and 10 prefix the key with 1 or 2, so key "T" becomes "1.T" for 9; other
            // numbers keep the plain key. The last label part is the trail's segment number.
            var customKey = node.Info.Number == 9 || node.Info.Number == 10 ? String.Format("{0}.{1}", node.Info.Number - 8, node.CustomKey) : node.CustomKey;
            
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}-{2}-{3:d2}", trail.Info.Number, trail.CustomKey, customKey, trail.Segment.Info.Number);
                return;
            }

            name = String.Format("{0:d2}-{1}-{2}-{3:d2}  {4}", trail.Info.Number, trail.CustomKey, customKey, trail.Segment.Info.Number, node.CustomName);
        }

        public virtual void Visit(string context, StartSigLineDevTreeNode node)
        {
            // Formatting is delegated to NodeTextGenerator.
            name = NodeTextGenerator.FirstAddress(node).Text();
        }

        public virtual void Visit(string context, StartRelayNode node)
        {
            name = node.Text;
        }

        public virtual void Visit(string context, ExtinguisherZoneTreeNode node)
        {
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = node.Text;
                return;
            }

            name = String.Format("{0}  {1}", node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, SYSUserGroupTreeNode node)
        {
            // Text followed by the group number, e.g. "Group" and 4 give "Group-4", then two
            // spaces and the name if set.
            name = String.Format("{0}-{1}", node.Text, node.Info.Number); 
            if (!String.IsNullOrEmpty(node.CustomName))
                name = String.Format("{0}  {1}", name, node.CustomName);
        }

        public virtual void Visit(string context, StrelecRROPAlertRelay node)
        {
            name = node.Text;
            // E.g. address "3", key "RL", name "Exit" give "03-RL  Exit"; CustomAddres must parse
            // as an Int32.
            name = PaddedAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public void Visit(string context, LineS1TreeNode node)
        {
            // Fixed localized label; this overload is not virtual, so derived visitors cannot
            // override it.
            name = Localization.LocString.KeyToString("LineS1TreeNode_000000");
        }

        public virtual void Visit(string context, StreletcExpanderTreeNode node)
        {
            // The parent segment supplies number and key; unnamed labels end with the address
            // after two spaces, named ones join it with a dot and then add the name. The router
            // overload uses the same layout.
            var segment = node.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1:d2}  {2}", segment.Info.Number, segment.CustomKey, node.CustomAddres, node.CustomKey);
                return;
            }

            name = String.Format("{0:d2}-{1:d2}.{2}  {4}", segment.Info.Number, segment.CustomKey, node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, RropTrailTreeNode node)
        {
            // Example: grandparent Number 2 and key "RR", parent address "1", node address "3"
            // give "02-RR.1:3".
            var ptrail = node.Parent as CustomTreeNode;
            var pptrail = ptrail.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1:d2}.{2}:{3}", pptrail.Info.Number, pptrail.CustomKey, ptrail.CustomAddres, Int32.Parse(node.CustomAddres), node.CustomKey);
                return;
            }

            name = String.Format("{0:d2}-{1:d2}.{2}:{3}  {5}", pptrail.Info.Number, pptrail.CustomKey, ptrail.CustomAddres, Int32.Parse(node.CustomAddres), node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, StreletcRouterTreeNode node)
        {
            var segment = node.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1:d2}  {2}", segment.Info.Number, segment.CustomKey, node.CustomAddres, node.CustomKey);
                return;
            }

            name = String.Format("{0:d2}-{1:d2}.{2}  {4}", segment.Info.Number, segment.CustomKey, node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, RelayGroupTreeNode node)
        {
            name = node.Text;
            name = PaddedAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, AlertZoneTreeNode node)
        {
            name = node.Text;
            name = PaddedAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        
        /// <summary>
        /// Number is written as given, then the description after two spaces if there is one.
        /// </summary>
        private String FirstAddressDecorator(String Number, String Description)
        {
            if (!String.IsNullOrEmpty(Description))
                return String.Format("{0:d2}  {1}", Number, Description);
            return String.Format("{0:d2}", Number);
        }

        /// <summary>
        /// The number is argument {1}, parsed so it pads to two digits: ("5", "ZN", "Hall") gives
        /// "05-ZN  Hall", ("12", "ZN", null) gives "12-ZN".
        /// </summary>
        private String PaddedAddressDecorator(String Number, String TypeTitle, String Description)
        {
            if (!String.IsNullOrEmpty(Description))
                return String.Format("{1:d2}-{0}  {2}", TypeTitle, Int32.Parse(Number), Description);
            return String.Format("{1:d2}-{0}", TypeTitle, Int32.Parse(Number));
        }
        
        /// <summary>
        /// With a description the parts are joined by two spaces and no dash, e.g. "07  DV  Hall";
        /// without one it is "07-DV". Run with description false turns "07  DV  Hall" into "07
        /// DV".
        /// </summary>
        public String FirstAddressDecorator(String Number, String TypeTitle, String Description)
        {
            if (!String.IsNullOrEmpty(Description))
                return String.Format("{0:d2}  {1}  {2}", Number, TypeTitle, Description);
            return String.Format("{0:d2}-{1}", Number, TypeTitle);
        }

        /// <summary>
        /// Roots set no label, so a fresh decorator returns null for them.
        /// </summary>
        public virtual void Visit(string context, RootTreeNode node)
        {

        }

        public virtual void Visit(string context, SystemTreeNode node)
        {
            // Key, then node number, e.g. key "SY" and Number 1 give "SY-1"; the segment overload
            // is identical.
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}", node.CustomKey, node.Info.Number);
                return;
            }
            name = String.Format("{0:d2}-{1}  {2}", node.CustomKey, node.Info.Number, node.CustomName);
        }

        public virtual void Visit(string context, SegmentTreeNode node)
        {
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}", node.CustomKey, node.Info.Number);
                return;
            }
            name = String.Format("{0:d2}-{1}  {2}", node.CustomKey, node.Info.Number, node.CustomName);
        }

        public virtual void Visit(string context, RelayOutputNode node)
        {
            // Relay outputs directly under a device show only the padded own address and key, e.g.
            // "05.RO".
            if(node.Parent is SegmentDevTreeNode)
            {
                if (String.IsNullOrEmpty(node.CustomName))
                {
                    name = String.Format("{0:d2}.{1}", Int32.Parse(node.CustomAddres), node.CustomKey);
                    return;
                }
                name = String.Format("{0:d2}.{1}  {2}", Int32.Parse(node.CustomAddres), node.CustomKey, node.CustomName);
                return;
            }
            // Otherwise the grandparent and great-grandparent give the prefix, e.g. "01-SE-2-03.R"
            // for Number 1, key "SE", grandparent address "2", parent address "3", key "R".
            var trail = node.Parent.Parent as CustomTreeNode;
            var ptrail = trail.Parent as CustomTreeNode;
            if (String.IsNullOrEmpty(node.CustomName))
            {
                name = String.Format("{0:d2}-{1}-{2}-{3:d2}.{4}", ptrail.Info.Number, ptrail.CustomKey, trail.CustomAddres, Int32.Parse(node.ParentNode.CustomAddres), node.CustomKey);
                return;
            }

            name = String.Format("{0:d2}-{1}-{2}-{3:d2}.{4}  {5}", ptrail.Info.Number, ptrail.CustomKey, trail.CustomAddres, Int32.Parse(node.ParentNode.CustomAddres), node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, StreletcPartitionTreeNode node)
        {
            name = node.Text;
            name = PaddedAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, HWUserGroupTreeNode node)
        {
            name = String.Format("{0}-{1}", node.Text, node.Info.Number); 
            if (!String.IsNullOrEmpty(node.CustomName))
                name = String.Format("{0}  {1}", name, node.CustomName);

        }

        public virtual void Visit(string context, HWUserTreeNode node)
        {
            // Users inside a system user group get a localized type title instead of their own
            // key.
            if (node.ParentNode is SYSUserGroupTreeNode)
            {
                name = PaddedAddressDecorator(node.CustomAddres, LocString.KeyToString("HWUserTreeNode_000029"), node.CustomName);
                return;
            }

            name = node.Text;
            name = PaddedAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }

        public virtual void Visit(string context, Bshes8PartitionTreeNode node)
        {
            name = node.Text;    
            name = PaddedAddressDecorator(node.CustomAddres, node.CustomKey, node.CustomName);
        }      

        #endregion
    }
}
