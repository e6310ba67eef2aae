/*
 * Builds short display strings for linked partitions, allow/deny node lists and allow/deny IP
 * ranges. Each overload that takes an info object or raw bytes first turns them into nodes or
 * addresses, then hands them to a list-based overload that does the formatting. All formatters
 * share one layout. The first two items go on one line, separated by commas. Of any later items,
 * only the last one is kept, after a line break. If nothing is printed, a localized placeholder is
 * used instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core;
using Core.tree;
using Core.Converters.EthernetCommon;
using Localization;

namespace Engine.Utils.TextGenerators
{
    public class TextEditor
    {


        /// <summary>
        /// Fills in missing Guids in place before formatting. An entry with an empty Guid and a
        /// positive Id gets the Guid that the owner's segment maps that Id to, if that Guid is
        /// non-empty. The caller's IndicatedItem objects are changed. Without an owner, entries are
        /// formatted as they are.
        /// </summary>
        public static string SetControlPartitionLinksText(IDictionary<int, IndicatedItem> lincPartitions, List<CustomTreeNode> allPpartitions, DeviceCustomInfo info)
        {
            if (info.Owner != null)
            {

                SegmentTreeNode segment = info.Owner.Segment;

                foreach (KeyValuePair<int, IndicatedItem> kv in lincPartitions)
                    if (Guid.Empty == kv.Value.Guid && kv.Value.Id > 0)
                    {
                        Guid guid = segment.GetGuidFromID(kv.Value.Id);
                        if (Guid.Empty != guid)
                        {
                            kv.Value.Guid = guid;
                        }

                    }

            }

            return SetControlPartitionLinksText(lincPartitions, allPpartitions);

        }

        public static string SetControlPartitionLinksText(IDictionary<int, IndicatedItem> lincPartitions, List<CustomTreeNode> allPpartitions)
        {
            // The builder starts with a comma and space, so any non-empty result begins with them.
            // The length check below reads a length over 3 as "an item was appended" and trims the
            // final comma and space.
            StringBuilder builder = new StringBuilder(", ");
            int z = 0;
            string third = string.Empty;

            foreach (KeyValuePair<int, IndicatedItem> kv in lincPartitions)
            {
                
                String part = null;
                // Each dictionary entry scans the whole partition list; a match gives the node's
                // key and address joined by a space.
                foreach (CustomTreeNode node in allPpartitions)
                {
                    if (node.Guid == kv.Value.Guid)
                    {
                        part = node.CustomKey + @" " + node.CustomAddres;
                        break;
                    }
                }

                if (!String.IsNullOrEmpty(part))
                {
                    // textOverflow - последний элемент после второго выводим на новую строку
                    if (z < 2)
                    {
                        builder.Append(String.Format("{0}, ", part));
                    }
                    else
                    {
                        // Each later match overwrites this, so with five matches only the fifth is
                        // shown and the third and fourth are dropped.
                        third = String.Format("\n{0}, ", part);
                    }

                }

                // Unmatched entries also advance the counter, so they use up one of the first two
                // slots. Example: entry 1 unmatched and entries 2 and 3 matched gives ", B, \nC ".
                z++;
            }

            // textOverflow - "третий элемент с новой строки"
            if (!string.IsNullOrEmpty(third))
            {
                builder.Append(third);
            }

            // Example: matches A and B give ", A, B ". With no matches only ", " remains, so the
            // empty-partition text is appended, giving ", <text> ".
            if (builder.Length > 3)
            {
                builder.Length = builder.Length - 2;
            }
            else
            {
                builder.Append(LocString.KeyToString("Partition_Empty"));
            }
            
            builder.Append(" ");

            return builder.ToString();
        }

        /// <summary>
        /// Collects allow-list nodes, and deny-list nodes only when the info asks to show them;
        /// unresolved Guids are skipped. A null controller or null info gives an empty list, and so
        /// the bare placeholder.
        /// </summary>
        public static string SetAllowDenyLinksText(IAllowDenyInfo info)
        {
            DataController dataController = ApplicationManager.Instance.GetDataController();
            List<CustomTreeNode> lincs = new List<CustomTreeNode>();
            if (dataController != null)
            {
                if (info != null)
                {
                    foreach (IndicatedItem item in info.GetAllowList())
                    {
                        CustomTreeNode node = dataController.GetNode(null, item.Guid);
                        if (node != null)
                        {
                            lincs.Add(node);
                        }
                    }
                    if (info.IsDenyShow())
                    {
                        foreach (IndicatedItem item2 in info.GetDenyList())
                        {
                            CustomTreeNode node2 = dataController.GetNode(null, item2.Guid);
                            if (node2 != null)
                            {
                                lincs.Add(node2);
                            }
                        }
                    }
                }
            }
            return SetAllowDenyLinksText(lincs);
        }

        /// <summary>
        /// An empty list returns the placeholder with no leading comma. A list of only null nodes
        /// returns it with the comma and the trailing space.
        /// </summary>
        public static string SetAllowDenyLinksText(List<CustomTreeNode> lincs)
        {
            if (lincs.Count == 0)
            {
                return LocString.KeyToString("AllowDeny_Empty");
            }
            StringBuilder builder = new StringBuilder(", ");
            int count = 0;
            string third = string.Empty;
            foreach (CustomTreeNode node in lincs)
            {
                if (node != null)
                {
                    string nodeText = string.Format("{0} {1}", node.CustomKey, node.CustomAddres);
                    
                    // Partition-group nodes are shown with a localized format filled with their
                    // global number, not with key and address.
                    LonPartitionGroupTreeNode _lpgtn = node as LonPartitionGroupTreeNode;
                    if (_lpgtn != null)
                    {
                        nodeText = string.Format(LocString.KeyToString("RelationTask_Step_4_WARN_6"), _lpgtn.PartitionGroupInfo.GlobalNumber);
                    }


                    if (!string.IsNullOrEmpty(nodeText))
                    {
                        // textOverflow - последний элемент после второго выводим на новую строку
                        if (count < 2)
                        {
                            builder.Append(string.Format("{0}, ", nodeText));
                        }
                        else
                        {
                            third = string.Format("\n{0}, ", nodeText);
                        }
                    }
                    // Only non-null nodes advance the counter, so nulls never take one of the
                    // first two slots.
                    count++;
                }
            }

            // textOverflow - "третий элемент с новой строки"
            if (!string.IsNullOrEmpty(third))
            {
                builder.Append(third);
            }


            if (builder.Length > 3)
            {
                builder.Length -= 2;
            }
            else
            {
                builder.Append(LocString.KeyToString("AllowDeny_Empty"));
            }
            builder.Append(" ");
            return builder.ToString();
        }

        /// <summary>
        /// Reads 25 entries of 8 bytes: a start address in bytes 0–3 and an end address in bytes
        /// 4–7. The array therefore needs at least 200 bytes; entry 2, for example, uses bytes
        /// 8–15. The list always holds 50 addresses, each start followed by its end.
        /// </summary>
        public static string SetAllowDenyIPsText(byte[] IPsArray)
        {
            List<EthernetAddress> lincs = new List<EthernetAddress>();
            for (int i = 1; i <= 25; i++)
            {
                System.Windows.Forms.Label AdditionalDescription = new System.Windows.Forms.Label();

                AdditionalDescription.Text = i.ToString();
                EthernetAddress tmpStart = new EthernetAddress(IPsArray[(i - 1) * 8], IPsArray[((i - 1) * 8) + 1], IPsArray[((i - 1) * 8) + 2], IPsArray[((i - 1) * 8) + 3]);
                EthernetAddress tmpEnd = new EthernetAddress(IPsArray[((i - 1) * 8) + 4], IPsArray[((i - 1) * 8) + 5], IPsArray[((i - 1) * 8) + 6], IPsArray[((i - 1) * 8) + 7]);
                lincs.Add(tmpStart); lincs.Add(tmpEnd);
            }
            return SetAllowDenyIPsText(lincs);
        }

        public static string SetAllowDenyIPsText(List<EthernetAddress> ips)
        {
            if (ips.Count == 0)
            {
                return LocString.KeyToString("AllowDeny_Empty");
            }
            StringBuilder builder = new StringBuilder(", ");
            int count = 0;
            string third = String.Empty;
            foreach (EthernetAddress ip in ips)
            {
                // Addresses whose integer value is zero are skipped and do not advance the
                // counter, so unused slots take no room in the text.
                if ((int)ip != 0)
                {
                    // textOverflow - последний элемент после второго выводим на новую строку
                    if (count < 2)
                    {
                        builder.Append(String.Format("{0}, ", ip));
                    }
                    else
                    {
                        third = String.Format("\n{0}, ", ip);
                    }

                    count++;
                }
            }

            // textOverflow - "третий элемент с новой строки"
            if (!String.IsNullOrEmpty(third))
            {
                builder.Append(third);
            }

            if (builder.Length > 3)
            {
                builder.Length -= 2;
            }
            else
            {
                builder.Append(LocString.KeyToString("AllowDeny_Empty"));
            }
            builder.Append(" ");
            return builder.ToString();
        }
        
        
        /// <summary>
        /// Unlike SetAllowDenyLinksText(info), this always includes deny entries, plus the lists of
        /// a related zone.
        /// </summary>
        public static string SetFullAllowDenyListText(IAllowDenyInfo info)
        {
            return SetAllowDenyLinksText(GetFullAllowDenyList(info));
        }

        public static List<CustomTreeNode> GetFullAllowDenyList(IAllowDenyInfo info)
        {
            List<CustomTreeNode> lincs = new List<CustomTreeNode>();

            DataController dataController = ApplicationManager.Instance.GetDataController();
            // GetNode results are added even when null; the formatter skips those later.
            foreach(IndicatedItem item in info.GetAllowList())
                lincs.Add(dataController.GetNode(info, item.Guid));
            foreach(IndicatedItem item in info.GetDenyList())
                lincs.Add(dataController.GetNode(info, item.Guid));

            BaseLinkedInfo blinfo = info as BaseLinkedInfo;
            // Only the first upward-related element is checked, and only if it resolves to an
            // extinguisher zone whose info has allow/deny lists. Its allow and then deny nodes are
            // appended after the element's own, and duplicates are kept.
            if ((blinfo != null) && (blinfo.GetRelatedElementsUp().Any()))
            {
                Guid guid = blinfo.GetRelatedElementsUp().First();
                ExtinguisherZoneTreeNode znode = dataController.GetNode(info, guid) as ExtinguisherZoneTreeNode;
                if (znode != null)
                {
                    IAllowDenyInfo _info = znode.Info as IAllowDenyInfo;
                    if (_info != null)
                    {
                        foreach (IndicatedItem item in _info.GetAllowList())
                            lincs.Add(dataController.GetNode(info, item.Guid));
                        foreach (IndicatedItem item in _info.GetDenyList())
                            lincs.Add(dataController.GetNode(info, item.Guid));

                    }
                }
            }

            return lincs;
        }
    }
}
