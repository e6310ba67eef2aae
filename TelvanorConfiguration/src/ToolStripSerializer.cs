/*
 * Writes a ToolStrip's layout into XML and restores it. Serialize builds an element named after
 * the strip, with spaces turned into underscores. It holds a Location element with X and Y
 * attributes, a ParentName element, a ToolStripItems element with one Visibility-bearing element
 * per named item, and a Visibility attribute on the strip element itself. Deserialize looks that
 * element up among the children of the given node under the same name, moves the strip, optionally
 * applies the visibility flags and returns the stored parent name.
 */
#region

using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Core.Logger;

#endregion

namespace Telvanor.Configuration
{
    public static class ToolStripSerializer
    {
        public static XmlNode Serialize(ToolStrip toolStrip, XmlDocument xmlConfiguration)
        {
            // For the parent node      
            if (string.IsNullOrEmpty(toolStrip.Name))
            {
                LoggerSingleton.Instance.Logger.Error("[ControlCurForm.c_GT_L.cs, ToolStrip.cs: Trying to serialize " +
                                                      "unnamed ToolStrip, thus it is wiped away");
                return null;
            }

            XmlNode toolStripNode = xmlConfiguration.CreateNode(
                XmlNodeType.Element, toolStrip.Name.Replace(' ', '_'), string.Empty);

            // For Location
            XmlNode locationAttribute = xmlConfiguration.CreateNode(
                XmlNodeType.Element, "Location",
                string.Empty);
            XmlNode xAttribute = xmlConfiguration.CreateNode(
                XmlNodeType.Attribute, "X",
                string.Empty);
            xAttribute.Value = toolStrip.Location.X.ToString();
            locationAttribute.Attributes.SetNamedItem(xAttribute);
            XmlNode yAttribute = xmlConfiguration.CreateNode(
                XmlNodeType.Attribute, "Y",
                string.Empty);
            yAttribute.Value = toolStrip.Location.Y.ToString();
            locationAttribute.Attributes.SetNamedItem(yAttribute);
            toolStripNode.AppendChild(locationAttribute);

            // Now we make some additional attributes

            XmlNode parentNameAttribute = xmlConfiguration.CreateNode(
                XmlNodeType.Element, "ParentName",
                string.Empty);
            XmlNode parentNameAttributeText = xmlConfiguration.CreateNode(
                XmlNodeType.Attribute, "Name",
                string.Empty);
            // The strip must have a parent here, or this dereference throws.
            parentNameAttributeText.Value = toolStrip.Parent.Name;
            parentNameAttribute.Attributes.SetNamedItem(parentNameAttributeText);

            toolStripNode.AppendChild(parentNameAttribute);

            // For items.
            XmlNode toolStripItemsNode = xmlConfiguration.CreateNode(
                XmlNodeType.Element, "ToolStripItems",
                string.Empty);
            foreach (ToolStripItem item in toolStrip.Items)
            {
                // Separators are never written, so on load they have no element and keep their
                // visibility.
                if (item is ToolStripSeparator)
                    continue;
                if (item.Name == null)
                {
                    LoggerSingleton.Instance.Logger.Error("[ControlCurForm.c_GT_L.cs, ToolStrip.cs: Trying to serialize" +
                                                          "unnamed ToolStripItem, thus it is wiped away");
                }
                else
                {
                    // EncodeName escapes characters that are illegal in element names, so a space
                    // in "Save File" becomes "Save_x0020_File"; Deserialize encodes the same way
                    // to find the element. A null or empty result skips the item.
                    string normalizedName = XmlConvert.EncodeName(item.Name);
                    if (!string.IsNullOrEmpty(normalizedName))
                    {
                        XmlNode toolStripItemNode = xmlConfiguration.CreateNode(
                            XmlNodeType.Element, normalizedName, string.Empty);
                        if (toolStripItemNode.Attributes != null)
                        {
                            XmlNode visibleAttribute = xmlConfiguration.CreateNode(
                                XmlNodeType.Attribute, "Visibility",
                                string.Empty);
                            // Stored as bool.ToString, which is "True" or "False", the text
                            // Deserialize compares against.
                            visibleAttribute.Value = item.Visible.ToString();
                            toolStripItemNode.Attributes.SetNamedItem(visibleAttribute);
                            toolStripItemsNode.AppendChild(toolStripItemNode);
                        }
                    }
                }
            }
            toolStripNode.AppendChild(toolStripItemsNode);

            XmlNode toolStripVisibilityNode = xmlConfiguration.CreateNode(
                XmlNodeType.Attribute, "Visibility",
                string.Empty);
            toolStripVisibilityNode.Value = toolStrip.Visible.ToString();
            toolStripNode.Attributes.SetNamedItem(toolStripVisibilityNode);

            return toolStripNode;
        }

        public static string Deserialize(ToolStrip toolStrip, XmlNode node, bool DeserializeVisible)
        {
            if (node == null)
                return string.Empty;

            // Only direct children of node are searched, so the strip element must sit immediately
            // under it.
            XmlElement toolStripNode = node[toolStrip.Name.Replace(' ', '_')];
            if (toolStripNode == null)
                return string.Empty;

            var x = toolStrip.Location.X;
            var y = toolStrip.Location.Y;
            // The Location element is appended before ToolStripItems, so this first descendant
            // match is the strip's own even if an item is named Location.
            XmlNode locationNode = toolStripNode.GetElementsByTagName("Location")[0];
            if (locationNode != null)
            {
                if (locationNode.Attributes["X"] != null)
                    x = System.Convert.ToInt32(locationNode.Attributes["X"].Value);
                if (locationNode.Attributes["Y"] != null)
                    y = System.Convert.ToInt32(locationNode.Attributes["Y"].Value);
            }
            toolStrip.Location = new Point(x, y);
            //Now restore visibility
            if (DeserializeVisible && !(toolStrip is MenuStrip))
            {
                // Only hides: a stored "True" leaves a currently hidden strip hidden.
                if (toolStripNode.Attributes["Visibility"] != null && toolStripNode.Attributes["Visibility"].Value == "False")
                {
                    toolStrip.Visible = false;
                }

                XmlNode toolStripItemsNode = toolStripNode.GetElementsByTagName("ToolStripItems")[0];
                if (toolStripItemsNode != null)
                {
                    foreach (ToolStripItem item in toolStrip.Items)
                    {
                        XmlElement toolStripItemNode = toolStripItemsNode[XmlConvert.EncodeName(item.Name)];
                        if (toolStripItemNode != null && toolStripItemNode.Attributes["Visibility"] != null)
                        {
                            // Any value other than the exact "False", including "false", makes the
                            // item visible.
                            item.Visible = (toolStripItemNode.Attributes["Visibility"].Value == "False") ? false : true;
                        }
                    }
                }
            }

            string s = string.Empty;
            // Returns the stored parent name, or an empty string when the node, strip element or
            // attribute is missing.
            XmlNode parentNameNode = toolStripNode.GetElementsByTagName("ParentName")[0];
            if (parentNameNode != null)
                if (parentNameNode.Attributes["Name"] != null)
                    s = parentNameNode.Attributes["Name"].Value;
            return s;
        }
    }
}
